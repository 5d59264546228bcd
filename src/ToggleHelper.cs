/*
 * Restyles a Toggle's background, icon and label for disabled, hovered, on and off states. On
 * first use it captures the referenced graphics' current sprites, colors and text as the off look.
 * UpdateUI then picks disabled settings first, hover second and the on/off value last, writing
 * each through one shared applier. Redraws come from the toggle's value listener, pointer
 * enter/exit, a per-frame interactable check and the public setters.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleHelper : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Settings")]
    [Header("On")]
    public Sprite onBg;
    public Color onBgColor;

    public Sprite onIcon;
    public Image img_onIcon;
    public Color onIconColor;

    [SerializeField] string onText;
    public Color onTextColor;

    [Header("Hover")] public Settings hoverSettings;
    
    [Header("Disabled")] public Settings disabledSettings;
    
    [Header("Refs")]
    [SerializeField] Image bg;
    [SerializeField] Image icon;
    [SerializeField] TextMeshProUGUI text;

    Toggle toggle;
    private Toggle Toggle
    {
        get
        {
            if (toggle == null) {
                TryGetComponent(out toggle); 
            }
            return toggle;
        }
    }

    string origText;
    public Color offTextColor;
    public Sprite origIconSprite;
    public Color origIconColor;
    public Sprite origBgSprite;
    public Color offBgColor;

    public UnityEvent OnToggleOn, OnToggleOff;

    private bool isHovered;
    private bool isInteractive;

    /// <summary>
    /// Once true, InitColors skips its capture, so whatever the public off-color fields already
    /// hold is used as the off look.
    /// </summary>
    public bool isInitColors;
    private bool isInitSpries;

    /// <summary>
    /// Both capture steps run at most once, so after the first InitIfNeeded call origText is never
    /// read again from the label.
    /// </summary>
    private bool isInit => isInitColors && isInitSpries;

    public bool DoChangeTextValue = true;

    [Serializable]
    public class Settings
    {
        public bool enabled;

        public Sprite onBg;
        public Color onBgColor;

        public Sprite onIcon;
        public Image onIconImage;
        public Color onIconColor;

        public string onText;
        public Color onTextColor;

        public void UpdateColors(Color bgColor, Color txtColor)
        {
            this.onBgColor = bgColor;
            this.onTextColor = txtColor;
        }
    }

    public bool isOn
    {
        get => Toggle.isOn;
        set => Toggle.isOn = value;
    }

    private void InitColors()
    {
        if (isInitColors) {
            return;
        }

        isInitColors = true;

        if (bg != null) {
            offBgColor = bg.color;
        }

        if (icon != null) {
            origIconColor = icon.color;
        }

        if (text != null) {
            offTextColor = text.color;
        }
    }

    private void InitSprites()
    {
        if (isInitSpries) {
            
            return;
        }

        isInitSpries = true;

        if (bg != null) {
            origBgSprite = bg.sprite;
        }

        if (icon != null) {
            origIconSprite = icon.sprite;
        }
    }

    private void InitIfNeeded()
    {
        if (isInit) {
            
            return;
        }

        InitColors();
        InitSprites();

        if (text != null && DoChangeTextValue) {
            origText = text.text;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (Toggle.interactable) SetHoverState(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (Toggle.interactable) SetHoverState(false);
    }

    void OnDisable()
    {
        // Clearing hover stops a re-enabled toggle from returning in the hover look. Removing the
        // listener pairs with OnEnable's AddListener so listeners do not pile up across enable
        // cycles.
        SetHoverState(false);
        Toggle.onValueChanged.RemoveListener(OnToggleChange);
    }

    void SetHoverState(bool state)
    {
        // With hover settings missing or off, isHovered never becomes true and the hover branch of
        // UpdateUI cannot run.
        if (hoverSettings == null || !hoverSettings.enabled) return;
        isHovered = state;
        UpdateUI();
    }

    public void UpdateUI()
    {
        InitIfNeeded();
        
        // Enabled disabled settings take the place of the hover or on/off pass below.
        if (!Toggle.interactable && disabledSettings != null && disabledSettings.enabled)
        {
            ApplySettings(disabledSettings);
        }
        else if (isHovered) {
            ApplySettings(hoverSettings);
        }
        else {
            // OnToggleOn/OnToggleOff fire on every redraw that reaches this branch, not only on
            // value changes; a pointer exit or an interactable change fires them too.
            if (Toggle.isOn) {
                ApplySettings(true);
            }
            else {
                ApplySettings(false);
            }
        }
    }

    /// <summary>
    /// The off settings are built from the captured originals and passed with isOffSettings, so
    /// even a clear color or null sprite is written back.
    /// </summary>
    void ApplySettings(bool onSettings)
    {
        if (onSettings)
        {
            var settings = new Settings()
            {
                enabled = true,
                onBg = onBg,
                onIcon = onIcon,
                onIconImage = this.img_onIcon,
                onText = onText,
                onBgColor = onBgColor,
                onIconColor = onIconColor,
                onTextColor = onTextColor,
            };
            
            this.ApplySettings(settings);
            OnToggleOn.Invoke();
        }
        else
        {
            var settings = new Settings()
            {
                enabled = true,
                onBg = origBgSprite,
                onIcon = origIconSprite,
                onIconImage = this.icon,
                onText = origText,
                onBgColor = offBgColor,
                onIconColor = origIconColor,
                onTextColor = offTextColor,
            };
            this.ApplySettings(settings, isOffSettings: true);
            OnToggleOff.Invoke();
        }
    }
    
    /// <summary>
    /// Settings fields are optional overrides: a clear color, null sprite or empty text keeps what
    /// the previous pass drew, unless isOffSettings forces the write. For example, hover settings
    /// with a clear onBgColor and a white onTextColor change only the text color.
    /// </summary>
    void ApplySettings(Settings settings, bool isOffSettings = false)
    {
        if (bg != null)
        {
            if (settings.onBgColor != Color.clear || isOffSettings) {
                bg.color = settings.onBgColor;
            }
            if (settings.onBg != null || isOffSettings) {
                bg.sprite = settings.onBg;
            }
        }

        if (icon != null)
        {
            if (settings.onIconColor != Color.clear || isOffSettings) {
                icon.color = settings.onIconColor;
            }

            // Only onIcon changes the visible sprite; onIconImage just replaces the img_onIcon
            // reference. A null sprite is never written, even in the off pass.
            if ((settings.onIcon != null || settings.onIconImage != null) || isOffSettings) {
                if (settings.onIcon != null) {
                    icon.sprite = settings.onIcon;
                }

                if (settings.onIconImage != null) {
                    this.img_onIcon = settings.onIconImage;
                }
            }
        }

        if (text != null) {
            if (DoChangeTextValue) {
                // Without text in the settings, an on toggle falls back to the inspector onText
                // and anything else to origText, so hover or disabled settings keep the on/off
                // label.
                if (!string.IsNullOrEmpty(settings.onText) || isOffSettings) {
                    text.text = settings.onText;
                }
                else if (Toggle.isOn && !string.IsNullOrEmpty(this.onText)) {
                    text.text = this.onText;
                }
                else {
                    text.text = origText;
                }
            }

            if (settings.onTextColor != Color.clear || isOffSettings) {
                text.color = settings.onTextColor;
            }
        }
    }

    void OnEnable()
    {
        InitIfNeeded();
        // The listener is added on every enable and removed again in OnDisable.
        Toggle.onValueChanged.AddListener(OnToggleChange);
        // Enabling raises no value change, so the current value is drawn here; the on/off event
        // fires from this call and again from UpdateUI.
        OnToggleChange(Toggle.isOn);
        UpdateUI();
    }

    void OnToggleChange(bool val)
    {
        UpdateUI();
    }

    /// <summary>
    /// Sets the toggle state without notifying listeners.
    /// </summary>
    public void SetIsOnWithoutNotify(bool isOn)
    {
        Toggle.SetIsOnWithoutNotify(isOn);
        UpdateUI();
    }

    /// <summary>
    /// Add an event listener for the onValueChanged event.
    /// </summary>
    public void AddOnValueChangedListener(Action<bool> onValueChanged)
    {
        Toggle.onValueChanged.AddListener(val => onValueChanged(val));
    }

    void Update()
    {
        // Reads the cached field, so checking starts only once the property has fetched the
        // toggle. isInteractive starts false, so the first frame with an interactable toggle also
        // redraws.
        if (toggle != null && toggle.interactable != isInteractive)
        {
            isInteractive = toggle.interactable;
            UpdateUI();
        }
    }

    /// <summary>
    /// Writes the label whether or not DoChangeTextValue is set; with changeOrigText the new text
    /// is also what the off state restores.
    /// </summary>
    public void SetText(string inoutText,bool changeOrigText)
    {
        text.text = inoutText;
        if (changeOrigText)
        {
            origText = inoutText;
        }
    }
}
