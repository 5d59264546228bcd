/*
 * Themed scrollbar that styles two FrontlineImages: the handle, which is the Selectable's target
 * graphic, and a separate background track. ApplyStyle sets their palette and radius enums and has
 * each image restyle itself. It also rebuilds the transition ColorBlock from the handle's palette
 * entry. DoStateTransition then writes the palette border and color straight onto the handle for
 * each interaction state. The scrollbar re-applies its style on every enable and registers with
 * the theme manager between Start and OnDestroy.
 */
using UI = UnityEngine.UI;
using UnityEngine;
public class FrontlineScrollbar : UI.Scrollbar, IUIPrefab
{
    public ColorPalette.Type BackgroundColor;
    public ColorPalette.Type HandleColor;
    public UIRadiuses.Type BackgroundRadius;
    public UIRadiuses.Type HandleRadius;
    /// <summary>
    /// Track image behind the handle; it is styled independently with BackgroundColor and
    /// BackgroundRadius.
    /// </summary>
    [SerializeField] private FrontlineImage background;

    protected override void OnEnable()
    {
        base.OnEnable();
        ApplyStyle();
    }

    protected override void Start()
    {
        UIThemeManager.AddThemeableItem(this);
        base.Start();
    }

    protected override void OnDestroy()
    {
        UIThemeManager.RemoveThemeableItem(this);
        base.OnDestroy();
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        // The base transition runs first, so the palette values written below take effect over it
        // for this state change.
        base.DoStateTransition(state, instant);
        FrontlineImage targetGraph = (FrontlineImage)targetGraphic;
        if (targetGraph == null)
        {
            return;
        }
        // Every state reads from the handle's palette entry. Hovered maps to Highlighted, and each
        // case copies border enable, border color and fill.
        var paletteItem = UIThemeManager.GetColorPaletteItem(HandleColor);
        switch (state)
        {
            case SelectionState.Normal:
                targetGraph.enableBorder = paletteItem.Normal.EnableBorder;
                targetGraph.borderColor = paletteItem.Normal.BorderColor;
                targetGraph.color = paletteItem.Normal.Color;
                break;
            case SelectionState.Highlighted:
                targetGraph.enableBorder = paletteItem.Hovered.EnableBorder;
                targetGraph.borderColor = paletteItem.Hovered.BorderColor;
                targetGraph.color = paletteItem.Hovered.Color;
                break;
            case SelectionState.Pressed:
                targetGraph.enableBorder = paletteItem.Pressed.EnableBorder;
                targetGraph.borderColor = paletteItem.Pressed.BorderColor;
                targetGraph.color = paletteItem.Pressed.Color;
                break;
            case SelectionState.Selected:
                targetGraph.enableBorder = paletteItem.Selected.EnableBorder;
                targetGraph.borderColor = paletteItem.Selected.BorderColor;
                targetGraph.color = paletteItem.Selected.Color;
                break;
            case SelectionState.Disabled:
                targetGraph.enableBorder = paletteItem.Disabled.EnableBorder;
                targetGraph.borderColor = paletteItem.Disabled.BorderColor;
                targetGraph.color = paletteItem.Disabled.Color;
                break;
        }
    }

    public void ApplyStyle()
    {
        // Flattens local depth to 0 while keeping the x and y position.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        if (targetGraphic)
        {
            ((FrontlineImage)targetGraphic).Color = HandleColor;
            ((FrontlineImage)targetGraphic).Radius = HandleRadius;
            ((FrontlineImage)targetGraphic).ApplyStyle();
        }

        if (background)
        {
            background.Color = BackgroundColor;
            background.Radius = BackgroundRadius;
            background.ApplyStyle();
        }

        // The ColorBlock is replaced as a whole. It keeps the current multiplier and fade duration
        // and takes the five state colors from the handle palette.
        var paletteItem = UIThemeManager.GetColorPaletteItem(HandleColor);
        this.colors = new UI.ColorBlock
        {
            colorMultiplier = base.colors.colorMultiplier,
            fadeDuration = colors.fadeDuration,
            normalColor = paletteItem.Normal.Color,
            highlightedColor = paletteItem.Hovered.Color,
            pressedColor = paletteItem.Pressed.Color,
            selectedColor = paletteItem.Selected.Color,
            disabledColor = paletteItem.Disabled.Color
        };
    }
}
