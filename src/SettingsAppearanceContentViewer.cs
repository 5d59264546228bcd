/*
 * Appearance page of the settings panel. Plus and minus buttons change the shared uiScale variable
 * in steps of 0.1. The page shows the scale as a percentage and enables each button only while the
 * value is strictly inside the minimum and maximum. The page also subscribes to uiScale, so a
 * change made elsewhere refreshes the display. A dark mode toggle switches the UI theme and stores
 * the flag. On mobile the whole scale panel is hidden.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;

public class SettingsAppearanceContentViewer : SettingsCategory
{
    [Header("Appearance")]
    [SerializeField] private TeldazoButton darkModeButton;

    [SerializeField] private TeldazoButton uiScalePlus;
    [SerializeField] private TeldazoButton uiScaleMinus;
    [SerializeField] private TeldazoText uiScalePercentsText;
    [SerializeField] private GameObject uiScalePanel;

    [SerializeField] private ScriptableVariable<float> uiScale;
    [SerializeField] private ScriptableVariable<float> maximumUiScale;
    [SerializeField] private ScriptableVariable<float> minimumUiScale;

    [SerializeField] private ScriptableVariable<bool> isDarkModeEnabled;

    protected override void Awake()
    {
        base.Awake();

        InitEvents();
        SetMobileView();
    }

    private void OnEnable()
    {
        // The uiScale subscription lasts from Awake until OnDestroy, so this call sets the display
        // correctly when the page opens.
        SetUIScale(uiScale.Value);

        // Setting the toggle without notification keeps ToggleDarkMode from re-applying the theme
        // each time the page is enabled.
        darkModeButton.SetIsOnWithoutNotify(isDarkModeEnabled.Value);
    }

    private void OnDestroy()
    {
        uiScale.OnValueChanged -= SetUIScale;
    }

    private void SetMobileView()
    {
        if (!ApplicationConfig.IsMobile())
        {
            return;
        }

        uiScalePanel.gameObject.SetActive(false);
    }

    private void InitEvents()
    {
        uiScaleMinus.clicked += SetUIScaleLower;
        uiScalePlus.clicked += SetUIScaleHigher;

        uiScale.OnValueChanged += SetUIScale;

        darkModeButton.onValueChanged += ToggleDarkMode;
    }

    private void ToggleDarkMode(bool state)
    {
        // The theme is applied before the flag is stored.
        UIThemeManager.SetTheme(state
            ? UIThemeManager.DarkThemeName
            : UIThemeManager.LightThemeName);
        isDarkModeEnabled.Value = state;
    }

    private void SetDarkModeButtonVisibility(bool val)
    {
        darkModeButton.gameObject.SetActive(val);

        if (!val)
        {
            darkModeButton.isOn = false;
        }
    }

    /// <summary>
    /// Button state uses the argument, but the text reads uiScale.Value directly; for example, 1.2
    /// is shown as "120%".
    /// </summary>
    private void SetUIScale(float val)
    {
        // The comparisons are strict: with a minimum of 0.5, a value of exactly 0.5 disables
        // minus. This is the only limit, because the step methods do not clamp.
        uiScaleMinus.interactable = val > minimumUiScale.Value;
        uiScalePlus.interactable = val < maximumUiScale.Value;
        uiScalePercentsText.text = $"{uiScale.Value * 100}%";
    }

    private void SetUIScaleLower()
    {
        // The value is rounded to one decimal so repeated steps do not drift; for example, 1.0
        // becomes round(9.0) / 10 = 0.9. The display is then refreshed explicitly.
        uiScale.Value = (Mathf.Round((uiScale.Value - 0.1f) * 10) / 10);
        SetUIScale(uiScale.Value);
    }

    private void SetUIScaleHigher()
    {
        // This mirrors SetUIScaleLower: 1.0 becomes 1.1 after rounding to one decimal.
        uiScale.Value = (Mathf.Round((uiScale.Value + 0.1f) * 10) / 10);
        SetUIScale(uiScale.Value);
    }
}
