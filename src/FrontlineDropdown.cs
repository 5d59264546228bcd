/*
 * TMP_Dropdown subclass whose look comes from the app theme. ApplyStyle hands its palette type and
 * radius to a FrontlineImage background, and DoStateTransition paints per-state palette colours
 * instead of the base tint. It also takes MRTK input: a pointer click opens or hides the list,
 * focus enter and exit switch the highlight, and touch events go to FrontlineUIXRUtils. Helpers
 * shrink the template and the open list so they fit vertically on screen. The dropdown registers
 * with UIThemeManager in Start and unregisters in OnDestroy.
 */
using Microsoft.MixedReality.Toolkit.Input;
using UnityEngine;
using UnityEngine.UI;

public class FrontlineDropdown : TMPro.TMP_Dropdown, IUIPrefab, IMixedRealityPointerHandler, IMixedRealityFocusHandler, IMixedRealityTouchHandler
{
    public TextStyles.Type TextStyle;
    public ColorPalette.Type BackgroundColor;
    public UIRadiuses.Type Radius;

    /// <summary>
    /// Template height taken at the first adjustment. Zero means it has not been captured yet.
    /// </summary>
    private float templateTargetSize;

    private bool isOpen = false;

    /// <summary>
    /// The explicit cast throws if itemText is some other text type; a null itemText stays null.
    /// </summary>
    public FrontlineText textRef => (FrontlineText)itemText;

    /// <summary>
    /// Restyled on every enable so a re-enabled dropdown shows the current theme values.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        ApplyStyle();
    }

    protected override void Awake()
    {
        // Turns off keyboard and controller navigation between selectables for this dropdown.
        navigation = new Navigation { mode = Navigation.Mode.None };

        base.Awake();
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

    /// <summary>
    /// The height fit is deferred through In(2f).Frames() instead of running at once.
    /// </summary>
    void HandleMobileLayout()
    {
        this.In(2f).Frames().Call(HandleHeights);
    }

    void HandleHeights()
    {
        HandleTemplateHeight();
        HandleContentHeight();
    }

    /// <summary>
    /// The height is captured only once because the adjustment changes the template's own size.
    /// Re-reading it each time would shrink the target on every call.
    /// </summary>
    void HandleTemplateHeight()
    {
        if (templateTargetSize == 0)
        {
            templateTargetSize = template.rect.height;
        }

        HandleRectTransformHeight(template);
    }

    /// <summary>
    /// m_Dropdown is the list instance that exists only while open. When it is null, only the
    /// template is adjusted.
    /// </summary>
    void HandleContentHeight()
    {
        if (m_Dropdown == null)
        {
            return;
        }

        HandleRectTransformHeight(m_Dropdown.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Takes the rect's screen position and works out its top and bottom from the pivot, the target
    /// height and the canvas scale. Overflow below zero and above Screen.currentResolution.height
    /// is summed and converted back to canvas units. That amount is then cut from the height.
    /// Example: target 400, pivot 1, scale 2, screen y 300 gives a bottom of -500, so the overflow
    /// is 500, or 250 canvas units, and the height becomes 150.
    /// </summary>
    void HandleRectTransformHeight(RectTransform rectTransform)
    {
        var canvas = rectTransform.GetComponentInParent<Canvas>();

        var anchoredPosition = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, rectTransform.position);

        var pivot = rectTransform.pivot.y;
        var maxHeight = anchoredPosition.y + (1 - pivot) * templateTargetSize * canvas.scaleFactor;
        var minHeight = anchoredPosition.y - pivot * templateTargetSize * canvas.scaleFactor;
        var heightDifference = 0f;

        if (minHeight < 0)
        {
            heightDifference += -minHeight;
        }

        if (maxHeight > Screen.currentResolution.height)
        {
            heightDifference += maxHeight - Screen.currentResolution.height;
        }

        heightDifference /= canvas.scaleFactor;

        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, templateTargetSize - heightDifference);
    }

    /// <summary>
    /// Replaces the base transition and never calls it. A null graphic returns early, while a
    /// graphic of another type makes the cast throw. The palette is looked up on each transition,
    /// so a new BackgroundColor shows at the next one.
    /// </summary>
    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        var image = (FrontlineImage)targetGraphic;

        if (image == null)
        {
            return;
        }

        var colorItem = UIThemeManager.GetColorPaletteItem(BackgroundColor);

        switch (state)
        {
            case SelectionState.Normal:
                image.borderColor = colorItem.Normal.BorderColor;
                image.color = colorItem.Normal.Color;
                break;
            case SelectionState.Highlighted:
                image.borderColor = colorItem.Hovered.BorderColor;
                image.color = colorItem.Hovered.Color;
                break;
            case SelectionState.Pressed:
                image.borderColor = colorItem.Pressed.BorderColor;
                image.color = colorItem.Pressed.Color;
                break;
            case SelectionState.Selected:
                image.borderColor = colorItem.Selected.BorderColor;
                image.color = colorItem.Selected.Color;
                break;
            case SelectionState.Disabled:
                image.borderColor = colorItem.Disabled.BorderColor;
                image.color = colorItem.Disabled.Color;
                break;
        }
    }

    /// <summary>
    /// Swaps the palette type between the enabled and disabled input-field backgrounds, then
    /// reapplies the style.
    /// </summary>
    public void SetInteractable(bool interactable)
    {
        this.interactable = interactable;

        BackgroundColor = interactable ? ColorPalette.Type.InputFieldEnableBackground : ColorPalette.Type.InputFieldDisableBackground;

        ApplyStyle();
    }

    /// <summary>
    /// Passes the palette type and radius to the background image, whose own ApplyStyle resolves
    /// them.
    /// </summary>
    public void ApplyStyle()
    {
        if (targetGraphic)
        {
            ((FrontlineImage)targetGraphic).Color = BackgroundColor;
            ((FrontlineImage)targetGraphic).Color = BackgroundColor;
            ((FrontlineImage)targetGraphic).Radius = Radius;
            ((FrontlineImage)targetGraphic).ApplyStyle();
        }
    }

    /// <summary>
    /// Pointer down, drag and up do nothing here; only the MRTK click acts.
    /// </summary>
    public void OnPointerDown(MixedRealityPointerEventData eventData)
    {
    }

    public void OnPointerDragged(MixedRealityPointerEventData eventData)
    {
    }

    public void OnPointerUp(MixedRealityPointerEventData eventData)
    {
    }

    /// <summary>
    /// Hides the list while isOpen is set, and shows it otherwise.
    /// </summary>
    public void OnPointerClicked(MixedRealityPointerEventData eventData)
    {
        if (isOpen)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    /// <summary>
    /// Focus enter and exit paint the highlighted or normal colours directly, without changing
    /// Selectable's current selection state.
    /// </summary>
    public void OnFocusEnter(FocusEventData eventData)
    {
        DoStateTransition(SelectionState.Highlighted, false);
    }

    public void OnFocusExit(FocusEventData eventData)
    {
        DoStateTransition(SelectionState.Normal, false);
    }

    /// <summary>
    /// Touch events are passed on with this dropdown's object as the target.
    /// </summary>
    public void OnTouchStarted(HandTrackingInputEventData eventData)
    {
        FrontlineUIXRUtils.HandleTouchStartedEvent(eventData, gameObject);
    }

    public void OnTouchCompleted(HandTrackingInputEventData eventData)
    {
        FrontlineUIXRUtils.HandleTouchCompletedEvent(eventData, gameObject);
    }

    public void OnTouchUpdated(HandTrackingInputEventData eventData)
    {
        FrontlineUIXRUtils.HandleTouchUpdatedEvent(eventData, gameObject);
    }
}
