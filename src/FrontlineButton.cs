/*
 * Toggle subclass that works either as a one-shot button or as a two-state toggle, selected by
 * isToggle. SetEvents routes the base Toggle's value changes into clicked in button mode, or into
 * this class's onValueChanged in toggle mode, and these in turn fire the onToggleOn and
 * onToggleOff UnityEvents. Painting is done in DoStateTransition instead of the base tinting. It
 * picks the on, off or disabled Style and a theme palette, then colours the background graphic,
 * text and icon. Pointer hover shows the style's tooltip and a hand cursor. The button registers
 * with UIThemeManager in Start and unregisters in OnDestroy. SetToggle and SetButton switch mode
 * at runtime, rewiring events and repainting.
 */
using System;
using Microsoft.MixedReality.Toolkit.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FrontlineButton : Toggle, IUIPrefab
{
    /// <summary>
    /// Separate from the base Toggle.onValueChanged, which stays reachable as base.onValueChanged.
    /// It is raised by that base event only in toggle mode, or directly by
    /// InvokeFrontlineToggleEvent.
    /// </summary>
    public event Action<bool> onValueChanged;
    /// <summary>
    /// In button mode it is raised on every base value change, whether true or false. Click raises
    /// it directly.
    /// </summary>
    public event Action clicked;

    [Serializable]
    public class Style
    {
        public bool HasData => !string.IsNullOrEmpty(Text) || Icon != null;

        /// <summary>
        /// The field initializers set these flags to true; [DefaultValue] itself assigns nothing.
        /// </summary>
        [DefaultValue(true)] public bool HasBackgroundColor = true;
        [DefaultValue(true)] public bool ChangeBackgroundRadius = true;
        /// <summary>
        /// Each Change flag decides whether its paired field overrides the palette or theme
        /// default. When the flag is off, the paired field is ignored.
        /// </summary>
        public bool ChangeText;
        public string Text;
        public bool ChangeTextStyle;
        public TextStyles.Type TextStyle;
        public bool ChangeTextColor;
        public ContentColor contentColor;
        public bool ChangeIcon;
        public AppIcons.Type Icon;
        public bool ChangeIconColor;
        public ContentColor IconColor;
        public bool EnableIconBorder;
        public ColorPalette.Type BackgroundColor;
        public UIRadiuses.Type BackgroundRadius;
        [Multiline] public string Tooltip;
        [Range(0, 3)] public float TooltipDelay;
        public ToolTipData.Direction TooltipDirection;
    }

    /// <summary>
    /// Requests for the off style are dropped in button mode, where GetMainStyle never returns
    /// offStyle.
    /// </summary>
    public void SetTooltip(string text, bool offStyle = false, float delay = 0f, ToolTipData.Direction direction = ToolTipData.Direction.Auto)
    {
        if (offStyle)
        {
            if (isToggle)
            {
                this.offStyle.Tooltip = text;
                this.offStyle.TooltipDelay = delay;
                this.offStyle.TooltipDirection = direction;
            }
        }
        else
        {
            onStyle.Tooltip = text;
            onStyle.TooltipDelay = delay;
            onStyle.TooltipDirection = direction;
        }
    }

    /// <summary>
    /// In button mode only onStyle is updated, because SetTooltip drops the off-style call.
    /// </summary>
    public void SetTooltipOnAndOff(string text, float delay = 0f, ToolTipData.Direction direction = ToolTipData.Direction.Auto)
    {
        SetTooltip(text, offStyle: false, delay, direction);
        SetTooltip(text, offStyle: true, delay, direction);
    }

    [HideInInspector]
    public int id;

    public bool isToggle;
    public FrontlineIcon iconRef;
    public FrontlineText textRef;
    public Style onStyle;
    public Style offStyle;
    public Style disabledStyle;
    public UnityEvent onToggleOn;
    public UnityEvent onToggleOff;
    public UnityEvent onHoverOn;
    public UnityEvent onHoverOff;

    /// <summary>
    /// Written as the fill or border colour whenever a background or border should not show.
    /// </summary>
    private static readonly Color transparent = Color.clear;

    ColorPaletteItem onColorPalette;
    ColorPaletteItem offColorPalette;

    FrontlineImage backgroundImage;
    FrontlineText backgroundText;

    /// <summary>
    /// Shared by every button. It is true from an interactable button's pointer enter until its
    /// pointer exit, and while true a newly entered button shows its tooltip with no delay.
    /// </summary>
    private static bool wasHoveringBefore = false;
    bool isHovered;
    bool targetGraphicIsImage;

    UIBoxColliderHelper boxColliderHelper;
    AudioSource audioSource;
    static AudioClip clickAudioClip;
    const string clickClipName = "MRTK_ButtonPress";

    protected override void Awake()
    {
        base.Awake();
        SetEvents();

        // A FrontlineImage background gets fill and border colours from SetStyle, and a
        // FrontlineText background gets only its colour. If the graphic is neither,
        // backgroundImage and backgroundText both stay null and SetStyle paints no background.
        if (targetGraphic is FrontlineImage frontlineImageGraphic)
        {
            backgroundImage = frontlineImageGraphic;
            targetGraphicIsImage = true;

            backgroundImage.dontUpdateColors = true;
        }

        if (targetGraphic is FrontlineText frontlineTextGraphic)
        {
            backgroundText = frontlineTextGraphic;
            backgroundText.forceColor = true;
            targetGraphicIsImage = false;
        }

        var isPointerInsideProperty = GetType().GetProperty("isPointerInside", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
    }

    /// <summary>
    /// The exact delegates are kept so RemoveModeEvents can detach what was attached earlier.
    /// Removing a null delegate from an event has no effect.
    /// </summary>
    UnityAction<bool> buttonValueListener;
    UnityAction<bool> toggleValueListener;
    Action buttonClickedHandler;
    Action<bool> toggleValueHandler;

    /// <summary>
    /// Runs in Awake and on each mode switch. Clearing first stops a switch from leaving both modes
    /// wired or adding duplicate handlers.
    /// </summary>
    void SetEvents()
    {
        RemoveModeEvents();
        if (isToggle)
        {
            InitToggleEvents();
        }
        else
        {
            InitButtonEvents();
        }
    }

    void RemoveModeEvents()
    {
        if (buttonValueListener != null) base.onValueChanged.RemoveListener(buttonValueListener);
        if (toggleValueListener != null) base.onValueChanged.RemoveListener(toggleValueListener);
        clicked -= buttonClickedHandler;
        onValueChanged -= toggleValueHandler;
    }

    /// <summary>
    /// The base Toggle still flips isOn on each click, but the value is ignored. Every change
    /// yields clicked and then onToggleOn, and onToggleOff never fires in button mode.
    /// </summary>
    void InitButtonEvents()
    {
        buttonValueListener = (value) => clicked?.Invoke();
        base.onValueChanged.AddListener(buttonValueListener);
        buttonClickedHandler = () => onToggleOn?.Invoke();
        clicked += buttonClickedHandler;
    }

    void InitToggleEvents()
    {
        // SetEvents removes the previous mode's listeners before these are added.
        toggleValueListener = (value) => onValueChanged?.Invoke(value);
        base.onValueChanged.AddListener(toggleValueListener);
        // The on and off styles depend on isOn through GetMainStyle and GetColorPalette, which the
        // base transition does not see. So the state is repainted right after the UnityEvent.
        toggleValueHandler = (value) =>
        {
            if (value)
            {
                onToggleOn?.Invoke();
            }
            else
            {
                onToggleOff?.Invoke();
            }

            DoStateTransition(currentSelectionState, false);
        };
        onValueChanged += toggleValueHandler;
    }

    protected override void Start()
    {
        UIThemeManager.AddThemeableItem(this);

        // Registration happens before base.Start, so the group already knows this toggle when the
        // base start logic runs.
        if (group != null)
        {
            group.RegisterToggle(this);
        }

        base.Start();

        // Painted after base.Start so the first look matches the initial isOn and selection state.
        ApplyStyle();
    }

    protected override void OnDestroy()
    {
        UIThemeManager.RemoveThemeableItem(this);
        base.OnDestroy();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Undoes the cursor and tooltip side effects of OnPointerEnter when the button is disabled
        // while hovered.
        CursorUtils.SetCursorToNormal();

        if (isHovered)
        {
            isHovered = false;
            FrontlineToolTipManager.Hide();
        }
    }

    /// <summary>
    /// Sets isOn without firing the base value event, but still invokes onToggleOn or onToggleOff
    /// directly; in button mode it always invokes onToggleOn. The early return catches a destroyed
    /// object through Unity's overloaded == check.
    /// </summary>
    public void SetIsOnWithoutNotify(bool value)
    {
        if (gameObject == null)
        {
            return;
        }

        //hack to work in Start()
        if (gameObject.activeInHierarchy)
        {
            // An inactive object cannot run a coroutine, so the else branch does the same work
            // inline, without the delayed repaint.
            StartCoroutine(SetIsOnWithoutNotifyEnumerator(value));
        }
        else
        {
            base.SetIsOnWithoutNotify(value);
            if (isToggle && !value)
            {
                onToggleOff?.Invoke();
            }
            else
            {
                onToggleOn?.Invoke();
            }
        }
    }

    /// <summary>
    /// Code before the first yield runs as StartCoroutine is called, so isOn and the UnityEvent
    /// change at once. Only the repaint waits one frame.
    /// </summary>
    IEnumerator SetIsOnWithoutNotifyEnumerator(bool value)
    {
        base.SetIsOnWithoutNotify(value);
        if (isToggle && !value)
        {
            onToggleOff?.Invoke();
        }
        else
        {
            onToggleOn?.Invoke();
        }
        // Wait a single frame.
        yield return null;

        DoStateTransition(currentSelectionState, false);
    }

    /// <summary>
    /// Palettes load lazily on first use, and ApplyStyle reloads them every time. The off palette
    /// is returned only for a toggle that is currently off.
    /// </summary>
    ColorPaletteItem GetColorPalette()
    {
        if (onColorPalette == null || offColorPalette == null)
        {
            InitColorPalettes();
        }

        if (isToggle && !isOn)
        {
            return offColorPalette;
        }

        return onColorPalette;
    }

    void InitColorPalettes()
    {
        onColorPalette = UIThemeManager.GetColorPaletteItem(onStyle.BackgroundColor);
        offColorPalette = UIThemeManager.GetColorPaletteItem(offStyle.BackgroundColor);
    }

    Style GetMainStyle()
    {
        if (isToggle && !isOn)
        {
            return offStyle;
        }

        return onStyle;
    }

    /// <summary>
    /// Gives subclasses the stock Selectable transition, which the override below never calls.
    /// </summary>
    protected void DoStateTransitionBase(SelectionState state, bool instant)
    {
        base.DoStateTransition(state, instant);
    }

    /// <summary>
    /// Replaces the base transition, so Selectable's own tint or sprite swap never runs. The radius
    /// is applied before the per-state colours, whatever the state. In each state the text colour
    /// comes from the style when ChangeTextColor is set and from the palette otherwise. Only Normal
    /// and Disabled respect HasBackgroundColor. Disabled uses disabledStyle with the current on or
    /// off palette.
    /// </summary>
    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        var colorItem = GetColorPalette();
        var mainStyle = GetMainStyle();

        if (backgroundImage != null && mainStyle.ChangeBackgroundRadius)
        {
            backgroundImage.roundedValue = UIThemeManager.GetRadius(mainStyle.BackgroundRadius);
            backgroundImage.Radius = mainStyle.BackgroundRadius;
        }

        switch (state)
        {
            case SelectionState.Normal:
                {
                    var contentColor = mainStyle.ChangeTextColor ? mainStyle.contentColor : colorItem.Normal.contentColor;
                    SetStyle(mainStyle, contentColor, colorItem.Normal, mainStyle.HasBackgroundColor);
                    break;
                }
            case SelectionState.Highlighted:
                {
                    var contentColor = mainStyle.ChangeTextColor ? mainStyle.contentColor : colorItem.Hovered.contentColor;
                    SetStyle(mainStyle, contentColor, colorItem.Hovered, true);
                    break;
                }
            case SelectionState.Pressed:
                {
                    var contentColor = mainStyle.ChangeTextColor ? mainStyle.contentColor : colorItem.Pressed.contentColor;
                    SetStyle(mainStyle, contentColor, colorItem.Pressed, true);
                    break;
                }
            case SelectionState.Selected:
                {
                    // A selected button still under the pointer keeps its hovered colours instead
                    // of the selected ones.
                    if (isHovered)
                    {
                        var contentColor = mainStyle.ChangeTextColor ? mainStyle.contentColor : colorItem.Hovered.contentColor;
                        SetStyle(mainStyle, contentColor, colorItem.Hovered, true);
                    }
                    else
                    {
                        var contentColor = mainStyle.ChangeTextColor ? mainStyle.contentColor : colorItem.Selected.contentColor;
                        SetStyle(mainStyle, contentColor, colorItem.Selected, true);
                    }
                    break;
                }
            case SelectionState.Disabled:
                {
                    var contentColor = disabledStyle.ChangeTextColor ? disabledStyle.contentColor : colorItem.Disabled.contentColor;
                    SetStyle(disabledStyle, contentColor, colorItem.Disabled, disabledStyle.HasBackgroundColor);
                    break;
                }
        }
    }

    /// <summary>
    /// The internal handlers added by SetEvents are subscribers of these events too. After a reset,
    /// onToggleOn and onToggleOff stop firing until SetEvents runs again.
    /// </summary>
    public void ResetEvents()
    {
        if (isToggle)
        {
            onValueChanged = null;
        }
        else
        {
            clicked = null;
        }
    }

    /// <summary>
    /// The fill turns transparent when hasBackground is false. The border is written only when the
    /// palette enables it, and it is transparent when the style has no background colour.
    /// SetVerticesDirty makes the image rebuild with the new colours. The text takes defaultColor,
    /// which may be the style's override, while the icon's default is the palette's content colour.
    /// </summary>
    void SetStyle(Style style, ContentColor defaultColor, ItemColor itemColor, bool hasBackground)
    {
        if (targetGraphicIsImage)
        {
            if (backgroundImage != null)
            {
                backgroundImage.fillColor = hasBackground ? itemColor.Color : transparent;

                backgroundImage.enableBorder = itemColor.EnableBorder;
                if (itemColor.EnableBorder)
                {
                    backgroundImage.borderColor = style.HasBackgroundColor ? itemColor.BorderColor : transparent;
                }

                backgroundImage.SetVerticesDirty();
            }
        }
        else
        {
            if (backgroundText != null)
            {
                backgroundText.color = itemColor.Color;
            }
        }

        SetTextStyle(style, defaultColor);
        SetIconStyle(style, itemColor.contentColor);
    }

    void SetIconStyle(Style style, ContentColor defaultColor)
    {
        if (iconRef == null)
        {
            return;
        }

        // Without ChangeIcon the icon is left as it was, so it keeps whatever an earlier style
        // set.
        if (style.ChangeIcon)
        {
            iconRef.Icon = style.Icon;
            iconRef.sprite = UIThemeManager.GetIcon(style.Icon);
        }

        if (style.ChangeIconColor)
        {
            iconRef.Color = style.IconColor;
        }
        else
        {
            iconRef.Color = defaultColor;
        }

        iconRef.ApplyStyle();
    }

    /// <summary>
    /// Text and font style come from style when its flags are set, then from mainStyle when one is
    /// passed, and otherwise stay unchanged. The font colour is always written.
    /// </summary>
    void SetTextStyle(Style style, ContentColor contentColor, Style mainStyle = null)
    {
        if (textRef == null)
        {
            return;
        }

        if (style.ChangeText)
        {
            textRef.text = style.Text;
        }
        else if (mainStyle != null && mainStyle.ChangeText)
        {
            textRef.text = mainStyle.Text;
        }

        if (style.ChangeTextStyle)
        {
            textRef.Style = style.TextStyle;
        }
        else if (mainStyle != null && mainStyle.ChangeTextStyle)
        {
            textRef.Style = mainStyle.TextStyle;
        }

        textRef.FontColor = contentColor;
        textRef.ApplyStyle();
    }

    /// <summary>
    /// The tooltip comes from the main style when interactable and from disabledStyle otherwise.
    /// The cursor and hover flags change only when interactable. base.OnPointerEnter runs last,
    /// because it triggers DoStateTransition, and the Selected branch there reads isHovered.
    /// </summary>
    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (interactable)
        {
            var mainStyle = GetMainStyle();
            if (!string.IsNullOrEmpty(mainStyle.Tooltip))
            {
                FrontlineToolTipManager.Show(mainStyle.Tooltip, GetComponent<RectTransform>(), wasHoveringBefore ? 0f : mainStyle.TooltipDelay, mainStyle.TooltipDirection);
            }
            CursorUtils.SetCursorToSelection();

            wasHoveringBefore = true;
            isHovered = true;
            onHoverOn?.Invoke();
        }
        else
        {
            if (!string.IsNullOrEmpty(disabledStyle.Tooltip))
            {
                FrontlineToolTipManager.Show(disabledStyle.Tooltip, GetComponent<RectTransform>(), wasHoveringBefore ? 0f : disabledStyle.TooltipDelay, disabledStyle.TooltipDirection);
            }
        }

        base.OnPointerEnter(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        // The cursor is reset on every exit, even for a non-interactable button.
        CursorUtils.SetCursorToNormal();

        if (interactable)
        {
            isHovered = false;
            onHoverOff?.Invoke();
            wasHoveringBefore = false;
        }

        base.OnPointerExit(eventData);
    }

    /// <summary>
    /// Left empty so Selectable's pointer-down handling, which would enter the Pressed state, does
    /// not run. Clicks still arrive through the Toggle's pointer-click handler.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        ShowChangedToolTip();
    }

    /// <summary>
    /// The tooltip is hidden, then re-shown with no delay after the wait set up by In(1f).Frames().
    /// The event system delivers the click after pointer up, so by then isOn may have changed and
    /// the tooltip of the new style is shown.
    /// </summary>
    void ShowChangedToolTip()
    {
        if (!interactable)
        {
            return;
        }

        FrontlineToolTipManager.Hide();

        this.In(1f).Frames().Call(() =>
        {
            var mainStyle = GetMainStyle();
            if (!string.IsNullOrEmpty(mainStyle.Tooltip))
            {
                FrontlineToolTipManager.Show(mainStyle.Tooltip, GetComponent<RectTransform>(), 0, mainStyle.TooltipDirection);
            }
        });
    }

    /// <summary>
    /// Re-reads both palettes every time, so it picks up a changed theme, and then repaints the
    /// current state.
    /// </summary>
    public virtual void ApplyStyle()
    {
        InitColorPalettes();

        DoStateTransition(currentSelectionState, false);
    }

    /// <summary>
    /// Re-registers with the toggle group, then rewires events for toggle mode and repaints.
    /// </summary>
    public void SetToggle()
    {
        if (group != null)
        {
            group.UnregisterToggle(this);
            group.RegisterToggle(this);
        }

        isToggle = true;
        SetEvents();
        ApplyStyle();
    }

    /// <summary>
    /// Same sequence as SetToggle, but switches to button mode.
    /// </summary>
    public void SetButton()
    {
        if (group != null)
        {
            group.UnregisterToggle(this);
            group.RegisterToggle(this);
        }

        isToggle = false;
        SetEvents();
        ApplyStyle();
    }

    /// <summary>
    /// Fires the base event with true without changing isOn. In button mode this raises clicked and
    /// onToggleOn. In toggle mode it raises onValueChanged(true) and onToggleOn even while the
    /// toggle is off.
    /// </summary>
    public void InvokeFrontlineClickedEvent()
    {
        base.onValueChanged?.Invoke(true);
    }

    /// <summary>
    /// Only this class's event is raised. In button mode nothing internal listens to it, so only
    /// outside subscribers react.
    /// </summary>
    public void InvokeFrontlineToggleEvent(bool isOn)
    {
        onValueChanged?.Invoke(isOn);
    }

    /// <summary>
    /// In toggle mode, setting isOn goes through the Toggle setter and its notification and group
    /// rules. In button mode, clicked is raised without touching isOn or the base event.
    /// </summary>
    public void Click()
    {
        if (isToggle)
        {
            isOn = !isOn;
        }
        else
        {
            clicked?.Invoke();
        }
    }
}
