using System;
using SELVEVIK.ContextMenu;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UI = UnityEngine.UI;
using TMPro;
using SELVEVIK.FunctionalPatterns;

/// <summary>
/// Needs a FrontlineImage and FrontlineText because ApplyStyle and DoStateTransition cast
/// targetGraphic and the text parts to these types.
/// </summary>
[
    RequireComponent(typeof(FrontlineImage)),
    RequireComponent(typeof(FrontlineText)),
    ExecuteInEditMode
]
public class FrontlineInputField : TMP_InputField, IUIPrefab
{
    public TextStyles.Type TextStyle;
    public ColorPalette.Type BackgroundColor;
    public ContentColor FontColor;
    public UIRadiuses.Type Radius;
    private bool isHovered = false;
    private CanvasGroup scrollbarCanvasGroup;
    private bool isTextChanging = false;
    public int LineCount => this.textComponent.textInfo.lineCount;
    /// <summary>
    /// Hides the base onValueChanged. Listeners here are fired at most once per frame while active;
    /// the base event is wired only to OnTextChanged.
    /// </summary>
    public event Action<string> onValueChanged;

    /// <summary>
    /// This function is meant to fix a bug that TMP has, that causes a text change to call the onValueChanged at lease 2 times.
    /// The proper way to fix this is to manually subscribe and unsubscribe to the text chagne on enable and disable.
    /// But, since we change the base class TMP field to have more functionality, we need to override the OnEnable and Disable events to call other things.
    /// Instead of manually subscibing and unsubscribing on from events, it's easier to subscibe in the Awake, and just set a flag that we don't invoke the event when the game object is not active.
    /// </summary>
    private void OnTextChanged(string text)
    {
        // Inactive objects cannot run coroutines, so the change is forwarded right away.
        if (!gameObject.activeInHierarchy)
        {
            isTextChanging = false;
            onValueChanged?.Invoke(text);
            return;
        }

        // Block the normal subscription to the onValueChanged, because if the game object is active, we will invoke it at a later time.
        if (isTextChanging)
        {
            // If we are already changing the value, we don't need to do anything.
            return;
        }

        // Pass the function to check things in the next frame
        StartCoroutine(InvokeOnNextFrame());
    }

    public void ClearEvents()
    {
        onValueChanged = null;
    }

    IEnumerator InvokeOnNextFrame()
    {
        // The flag stays set for one frame, so every change in that frame merges into one invoke
        // carrying the final text.
        isTextChanging = true;
        yield return null;
        isTextChanging = false;
        onValueChanged?.Invoke(text);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        ApplyStyle();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // A disable mid-frame stops the coroutine, so the flag is reset here or later changes
        // would be dropped.
        isTextChanging = false;
        // Hotkeys are turned back on because a disabled field never gets OnDeselect.
        HotkeyManager.EnableHotkeys();
    }


    protected override void Awake()
    {
        base.Awake();
        base.onValueChanged.AddListener(OnTextChanged);
    }

    protected override void Start()
    {
        UIThemeManager.AddThemeableItem(this);
        base.Start();
        // Allowing the scrollbar to fade in and out
        if (m_VerticalScrollbar != null)
        {
            scrollbarCanvasGroup = m_VerticalScrollbar.gameObject.AddOrGetComponent<CanvasGroup>();
            // Adding listeners
            m_VerticalScrollbar.onValueChanged.AddListener(OnScrollbarChanged);
        }

        // Sets the starting scrollbar visibility even when the value never changes.
        OnScrollbarChanged(0);
    }

    protected override void OnDestroy()
    {
        UIThemeManager.RemoveThemeableItem(this);
        base.onValueChanged.RemoveListener(OnTextChanged);
        base.OnDestroy();
    }

    // Allowing the scrollbar to fade in and out
    private void OnScrollbarChanged(float value = 0)
    {
        if (m_VerticalScrollbar != null)
        {
            // Fading in and out the scrollbar
            scrollbarCanvasGroup.alpha = m_VerticalScrollbar.size < 1 ? 1 : 0;
        }
    }

    protected override void DoStateTransition(Selectable.SelectionState state, bool instant)
    {
        // Throws InvalidCastException if targetGraphic is some other Graphic type.
        FrontlineImage targetGraph = (FrontlineImage)targetGraphic;
        if (!targetGraph)
        {
            return;
        }
        // Stops FrontlineImage.ApplyStyle from resetting the state colors chosen below.
        targetGraph.dontUpdateColors = true;
        var paletteItem = UIThemeManager.GetColorPaletteItem(BackgroundColor);
        if (paletteItem == null)
        {
            return;
        }

        switch (state)
        {
            case Selectable.SelectionState.Normal:
                targetGraph.enableBorder = paletteItem.Normal.EnableBorder;
                targetGraph.borderColor = paletteItem.Normal.BorderColor;
                targetGraph.color = paletteItem.Normal.Color;
                break;
            case Selectable.SelectionState.Highlighted:
                targetGraph.enableBorder = paletteItem.Hovered.EnableBorder;
                targetGraph.borderColor = paletteItem.Hovered.BorderColor;
                targetGraph.color = paletteItem.Hovered.Color;
                break;
            case Selectable.SelectionState.Pressed:
                targetGraph.enableBorder = paletteItem.Pressed.EnableBorder;
                targetGraph.borderColor = paletteItem.Pressed.BorderColor;
                targetGraph.color = paletteItem.Pressed.Color;
                break;
            case Selectable.SelectionState.Selected:
                targetGraph.enableBorder = paletteItem.Selected.EnableBorder;
                targetGraph.borderColor = paletteItem.Selected.BorderColor;
                targetGraph.color = paletteItem.Selected.Color;
                break;
            case Selectable.SelectionState.Disabled:
                targetGraph.enableBorder = paletteItem.Disabled.EnableBorder;
                targetGraph.borderColor = paletteItem.Disabled.BorderColor;
                targetGraph.color = paletteItem.Disabled.Color;
                break;
        }
    }

    public void SetCharacterLimit(int limit)
    {
        // 0 is accepted; in TMP it means no limit.
        if (limit < 0)
        {
            throw new ArgumentException("Character limit can't be less than 0");
        }

        characterLimit = limit;
    }

    public void ApplyStyle()
    {
        if (targetGraphic)
        {
            ((FrontlineImage)targetGraphic).Color = BackgroundColor;
            ((FrontlineImage)targetGraphic).Color = BackgroundColor;
            ((FrontlineImage)targetGraphic).Radius = Radius;
            ((FrontlineImage)targetGraphic).ApplyStyle();
        }

        if (m_TextComponent)
        {
            ((FrontlineText)m_TextComponent).Style = TextStyle;
            ((FrontlineText)m_TextComponent).FontColor = FontColor;
            ((FrontlineText)m_TextComponent).ApplyStyle();
        }

        if (m_Placeholder)
        {
            ((FrontlineText)m_Placeholder).Style = TextStyle;
            ((FrontlineText)m_Placeholder).FontColor = FontColor;
            ((FrontlineText)m_Placeholder).ApplyStyle();
        }

        // As in DoStateTransition, a missing palette entry leaves the state colors as they are.
        var paletteItem = UIThemeManager.GetColorPaletteItem(BackgroundColor);
        if (paletteItem == null)
        {
            return;
        }

        colors = new ColorBlock
        {
            colorMultiplier = colors.colorMultiplier,
            fadeDuration = colors.fadeDuration,
            normalColor = paletteItem.Normal.Color,
            highlightedColor = paletteItem.Hovered.Color,
            pressedColor = paletteItem.Pressed.Color,
            selectedColor = paletteItem.Selected.Color,
            disabledColor = paletteItem.Disabled.Color
        };
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        if (!interactable)
        {
            return;
        }

        // Cursor reset on leave is done in OnPointerExit, which runs even when the field is not
        // interactable.
        isHovered = true;
        // We only want to just when on input, we have a specific dispatcher for when leaving input so we don't need to do it on exit
        CursorUtils.SetCursorToInput();
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        isHovered = false;
        base.OnPointerExit(eventData);
        CursorUtils.SetCursorToNormal();
    }

    IEnumerator PlaceCursor()
    {
        // Select() starts the caret on a later frame; moving to the end after one frame keeps the
        // move from being undone.
        Select();
        yield return null;
        MoveTextEnd(false);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (eventData.button != PointerEventData.InputButton.Right)
        {
            return;
        }
        if (!isFocused)
        {
            Select();
        }
        // Right click selects all the text, so Copy acts on what the user sees highlighted.
        MoveTextEnd(true);

        ContextMenuItemData copyAction = new ContextMenuItemData
        {
            Text = () => "Copy",
            Icon = AppIcons.Type.None,
            Callback = () => GUIUtility.systemCopyBuffer = text
        };

        ContextMenuItemData pasteAction = new ContextMenuItemData
        {
            Text = () => "Paste",
            Icon = AppIcons.Type.None,
            Callback = () =>
            {
                string pastedText =
                GUIUtility.systemCopyBuffer
                .Replace("\b", "")
                .Replace('\n', ' ');
                // Pasted text has backspaces removed and newlines turned into spaces; it replaces
                // the whole field and is cut to 70 characters.
                text = pastedText.Length < 70 ? pastedText : pastedText.Substring(0, 70);
                StartCoroutine(PlaceCursor());
            },
        };

        // Paste is only offered when the clipboard has text.
        if (!string.IsNullOrEmpty(GUIUtility.systemCopyBuffer))
        {
            FrontlineContextMenuManager.OpenContextMenu(copyAction, pasteAction);
            return;
        }

        FrontlineContextMenuManager.OpenContextMenu(copyAction);
    }

    public override void OnSelect(BaseEventData eventData)
    {
        // Disabling hotkeys while focusing on input field, to enable navigating using them
        HotkeyManager.DisableHotkeys();
        base.OnSelect(eventData);
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        // Enabling hotkeys after focus
        HotkeyManager.EnableHotkeys();

        base.OnDeselect(eventData);
    }
}
