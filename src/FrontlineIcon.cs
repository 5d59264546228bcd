/*
 * Themed icon image that takes its sprite and tint from UIThemeManager by enum. It registers with
 * the theme manager in Start and unregisters in OnDestroy. ApplyStyle always turns off borders and
 * rounding.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FrontlineIcon : FrontlineCustomImage, IUIPrefab
{
    private static readonly Color transparent = new Color(0, 0, 0, 0);
    public AppIcons.Type Icon;
    public ContentColor Color;
    public bool dontUpdateColor = false;

    public void ApplyStyle()
    {
        enableBorder = false;
        roundedValue = 0;
        sprite = UIThemeManager.GetIcon(Icon);
        if (dontUpdateColor)
        {
            return;
        }
        // When Icon is None the image is fully transparent rather than tinted, so an empty icon
        // slot draws nothing.
        color = (Icon != AppIcons.Type.None) ? UIThemeManager.GetContentColor(Color) : FrontlineIcon.transparent;
        SetVerticesDirty();
    }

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
}
