using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds a domain's own theme from the JSON the server sends and fetches its logo. The download and
/// the sprite making are handed in by the host (UICoreIntegrationLayer).
/// </summary>
public static class UIThemeLoader
{
    /// <summary>
    /// Downloads the file at the address and hands its bytes to the callback.
    /// </summary>
    public static Action<string, Action<byte[]>> LoadFileFromServerHttpRequest;

    /// <summary>
    /// Makes a sprite of image bytes, no side longer than the size given.
    /// </summary>
    public static Func<byte[], int, Sprite> CreateSprite;

    private const int logoMaxSize = 512;

    /// <summary>
    /// A ThemeServerScheme named after the domain: the base theme's values, overwritten by those the
    /// JSON holds.
    /// </summary>
    public static ThemeServerScheme LoadTheme(string themeJson, Theme baseTheme, string domain)
    {
        var scheme = ScriptableObject.CreateInstance<ThemeServerScheme>();
        scheme.name = domain;
        if (baseTheme != null)
        {
            scheme.ApplicationName = baseTheme.ApplicationName;
            scheme.AppFont = baseTheme.AppFont;
            scheme.ContentColors = baseTheme.ContentColors;
            scheme.TextStyles = baseTheme.TextStyles;
            scheme.ColorPalette = baseTheme.ColorPalette;
            scheme.Radiuses = baseTheme.Radiuses;
            scheme.AppIcons = baseTheme.AppIcons;
        }

        JsonUtility.FromJsonOverwrite(themeJson, scheme);
        return scheme;
    }

    /// <summary>
    /// Downloads the scheme's logo into its logo icon, then calls back. A scheme without a logo
    /// address keeps the base theme's logo and calls back at once.
    /// </summary>
    public static void LoadLogo(ThemeServerScheme scheme, Action onLoaded)
    {
        if (string.IsNullOrEmpty(scheme.LogoUrl))
        {
            onLoaded?.Invoke();
            return;
        }

        LoadFileFromServerHttpRequest(scheme.LogoUrl, data =>
        {
            if (data == null || data.Length == 0)
            {
                Debug.LogError($"The logo of the theme {scheme.name} could not be loaded from {scheme.LogoUrl}.");
                return;
            }

            // The logo slot is the scheme's own, so the base theme keeps its logo.
            var icons = new AppIcons();
            if (scheme.AppIcons != null)
            {
                foreach (FieldInfo field in typeof(AppIcons).GetFields())
                {
                    field.SetValue(icons, field.GetValue(scheme.AppIcons));
                }
            }
            icons.logo = new IconPrefab { Name = scheme.LogoUrl, Image = CreateSprite(data, logoMaxSize) };
            scheme.AppIcons = icons;
            onLoaded?.Invoke();
        });
    }
}
