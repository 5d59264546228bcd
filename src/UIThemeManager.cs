using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Holds the active theme and answers the themed widgets' questions about it (palette colours,
/// content colours, text styles, fonts, radii, icons). Widgets register in Start; switching the
/// theme restyles every registered widget.
/// </summary>
public class UIThemeManager : SingletonMonoBehavior<UIThemeManager>, IApplicationExistenceLifeCycle
{
    public const string LightThemeName = "Light";
    public const string DarkThemeName = "Dark";

    /// <summary>
    /// The built-in themes, found by their asset name.
    /// </summary>
    [Header("Themes")]
    [SerializeField] private List<Theme> themes = new List<Theme>();
    [SerializeField] private string defaultThemeName = LightThemeName;

    private Theme activeTheme;

    /// <summary>
    /// Static, so widgets that start before the manager still register.
    /// </summary>
    private static readonly List<IUIPrefab> themeableItems = new List<IUIPrefab>();

    /// <summary>
    /// The theme chosen last, else the default one.
    /// </summary>
    public Theme ActiveTheme
    {
        get
        {
            if (activeTheme == null)
            {
                activeTheme = FindTheme(defaultThemeName) ?? themes.FirstOrDefault();
            }

            return activeTheme;
        }
    }

    #region Themeable items
    public static void AddThemeableItem(IUIPrefab item)
    {
        if (!themeableItems.Contains(item))
        {
            themeableItems.Add(item);
        }
    }

    public static void RemoveThemeableItem(IUIPrefab item)
    {
        themeableItems.Remove(item);
    }

    /// <summary>
    /// Restyles every registered widget from the active theme.
    /// </summary>
    public static void UpdateThemeableItems()
    {
        foreach (IUIPrefab item in themeableItems.ToList())
        {
            // A widget destroyed without OnDestroy (never started) is skipped.
            if (item is Object unityObject && unityObject == null)
            {
                themeableItems.Remove(item);
                continue;
            }

            item.ApplyStyle();
        }
    }
    #endregion

    #region Switching themes
    /// <summary>
    /// Makes the built-in theme of that name the active one and restyles the widgets.
    /// </summary>
    public static void SetTheme(string themeName)
    {
        Theme theme = Instance.FindTheme(themeName);
        if (theme == null)
        {
            Debug.LogError($"There is no theme named {themeName}.");
            return;
        }

        Instance.ApplyTheme(theme);
    }

    /// <summary>
    /// Applies the domain's own theme (the JSON of a ThemeServerScheme, over the default theme) and
    /// loads its logo; a domain without one (null) gets the default theme back.
    /// </summary>
    public void ApplyAndUpdateCustomTheme(string themeJson, string domain)
    {
        Theme defaultTheme = FindTheme(defaultThemeName) ?? themes.FirstOrDefault();
        if (string.IsNullOrEmpty(themeJson))
        {
            ApplyTheme(defaultTheme);
            return;
        }

        ThemeServerScheme scheme = UIThemeLoader.LoadTheme(themeJson, defaultTheme, domain);
        ApplyTheme(scheme);
        UIThemeLoader.LoadLogo(scheme, () =>
        {
            // A later theme may have replaced this one while the logo downloaded.
            if (activeTheme == scheme)
            {
                UpdateThemeableItems();
            }
        });
    }

    private void ApplyTheme(Theme theme)
    {
        activeTheme = theme;
        UpdateThemeableItems();
    }

    private Theme FindTheme(string themeName)
    {
        return themes.FirstOrDefault(theme => theme != null && theme.name == themeName);
    }
    #endregion

    #region Theme values
    public static ColorPaletteItem GetColorPaletteItem(ColorPalette.Type type)
    {
        return Instance.ActiveTheme.ColorPalette.Get(type);
    }

    public static Color GetContentColor(ContentColor contentColor)
    {
        return Instance.ActiveTheme.ContentColors.Get(contentColor);
    }

    /// <summary>
    /// The content colour as a TextMesh Pro colour tag's inside, e.g. "#0000FFFF".
    /// </summary>
    public static string GetContentHtmlColor(ContentColor contentColor)
    {
        return "#" + ColorUtility.ToHtmlStringRGBA(GetContentColor(contentColor));
    }

    public static TextStyle GetTextStyle(TextStyles.Type style)
    {
        return Instance.ActiveTheme.TextStyles.Get(style);
    }

    /// <summary>
    /// The bold or regular font, as the style asks; regular for a style the theme lacks.
    /// </summary>
    public static TMP_FontAsset GetAppFont(TextStyles.Type style)
    {
        AppFont appFont = Instance.ActiveTheme.AppFont;
        TextStyle textStyle = GetTextStyle(style);
        return textStyle == null ? appFont.Regular : appFont.Get(textStyle);
    }

    public static int GetCharacterSpacing()
    {
        return Instance.ActiveTheme.AppFont.characterSpacing;
    }

    public static float GetRadius(UIRadiuses.Type type)
    {
        return Instance.ActiveTheme.Radiuses.Get(type);
    }

    /// <summary>
    /// The border width of rounded images.
    /// </summary>
    public static float GetRadiusWidth()
    {
        return Instance.ActiveTheme.Radiuses.Width;
    }

    /// <summary>
    /// The icon's sprite; null for None or an empty slot.
    /// </summary>
    public static Sprite GetIcon(AppIcons.Type type)
    {
        return Instance.ActiveTheme.AppIcons.Get(type)?.Image;
    }

    public static string GetApplicationName()
    {
        return Instance.ActiveTheme.ApplicationName;
    }
    #endregion
}
