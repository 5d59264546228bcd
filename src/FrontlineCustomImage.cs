using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Image with rounded corners and an optional border, the base of FrontlineImage and FrontlineIcon.
/// Left to itself it takes its fill from the palette (themeUsage) and its corner radius
/// (useThemedRadius) from the theme; FrontlineImage and FrontlineIcon switch both off and style
/// themselves.
/// </summary>
public class FrontlineCustomImage : Image
{
    /// <summary>
    /// Where the fill colour comes from. Custom leaves it to whoever sets it; BackgroundColor takes
    /// the palette entry backgroundColorType.
    /// </summary>
    public enum ThemedColorType
    {
        Custom,
        BackgroundColor
    }

    /// <summary>
    /// Set by the host (UICoreIntegrationLayer): registers the image as a UI element over which the
    /// scene camera does not move.
    /// </summary>
    public static Action<GameObject> AddUIElementToIgnore;

    [Header("Theme")]
    public ThemedColorType themeUsage = ThemedColorType.Custom;
    public ColorPalette.Type backgroundColorType;
    public bool useThemedRadius = true;
    public UIRadiuses.Type Radius;

    [Header("Shape")]
    public float roundedValue;
    public float borderThickness;
    public bool enableBorder;
    public Color borderColor = Color.white;
    /// <summary>
    /// Whether the image casts its drop shadow; list items raise it while hovered.
    /// </summary>
    public bool enableShadow;

    [Header("Camera")]
    [SerializeField] private bool blockCameraRaycasting = true;

    /// <summary>
    /// The colour inside the border: the Graphic's own colour.
    /// </summary>
    public Color fillColor
    {
        get => color;
        set => color = value;
    }

    /// <summary>
    /// Whether the scene camera ignores the pointer over this image; turning it on registers the
    /// image with the host.
    /// </summary>
    public bool BlockCameraRaycasting
    {
        get => blockCameraRaycasting;
        set
        {
            blockCameraRaycasting = value;
            if (value)
            {
                AddUIElementToIgnore?.Invoke(gameObject);
            }
        }
    }

    protected override void Start()
    {
        base.Start();

        if (blockCameraRaycasting)
        {
            AddUIElementToIgnore?.Invoke(gameObject);
        }

        ApplyStyle();
    }

    /// <summary>
    /// Takes the themed fill and radius, where the image uses them, and redraws.
    /// </summary>
    public void ApplyStyle()
    {
        if (themeUsage == ThemedColorType.BackgroundColor)
        {
            ItemColor itemColor = UIThemeManager.GetColorPaletteItem(backgroundColorType).Normal;
            color = itemColor.Color;
            enableBorder = itemColor.EnableBorder;
            borderColor = itemColor.BorderColor;
        }

        if (useThemedRadius)
        {
            roundedValue = UIThemeManager.GetRadius(Radius);
        }

        SetVerticesDirty();
    }
}
