/*
 * Themed image whose sprite, fill, border and corner radius are looked up in UIThemeManager from
 * its enum fields. It restyles itself each time it is enabled and registers with the theme manager
 * between Start and OnDestroy. Controls such as the scrollbar set its Color and Radius and then
 * call ApplyStyle.
 */
using TMPro;
using UnityEngine;
using Collections = SELVEVIK.FunctionalPatterns.CollectionsOperations;
using Option = SELVEVIK.FunctionalPatterns.Option;

public class FrontlineImage : FrontlineCustomImage, IUIPrefab
{
    public AppIcons.Type Icon;
    public ColorPalette.Type Color;
    public bool dontUpdateColors = false;

    protected override void OnEnable()
    {
        base.OnEnable();
        ApplyStyle();
    }

    // We can't call this in Awake, because we access the UIThemeManager
    protected override void Start()
    {
        useThemedRadius = false;
        themeUsage = ThemedColorType.Custom;
        UIThemeManager.AddThemeableItem(this);
        base.Start();
    }

    protected override void OnDestroy()
    {
        UIThemeManager.RemoveThemeableItem(this);
        base.OnDestroy();
    }

    [ContextMenu("Apply Style")]
    public void ApplyStyle()
    {
        // Guards against being called on an object whose transform is already gone.
        if (transform == null)
        {
            return;
        }
        // Keeps x and y and resets the local depth to 0.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        if (!dontUpdateColors)
        {
            ColorPaletteItem colorPaletteItem = UIThemeManager.GetColorPaletteItem(Color);
            // A missing palette entry leaves the current fill and border untouched. With
            // dontUpdateColors set, the state colors written by a control are kept as well.
            if (colorPaletteItem != null)
            {
                color = colorPaletteItem.Normal.Color;
                enableBorder = colorPaletteItem.Normal.EnableBorder;
                borderColor = colorPaletteItem.Normal.BorderColor;
            }
        }
        // Sprite, radius and border thickness are still refreshed even when colors are locked.
        sprite = UIThemeManager.GetIcon(Icon);
        roundedValue = UIThemeManager.GetRadius(Radius);
        borderThickness = UIThemeManager.GetRadiusWidth();
        SetVerticesDirty();
    }
}
