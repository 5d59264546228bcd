/*
 * Binds the 3D settings panel's controls to shared scriptable variables in both directions.
 * Control events write the variables. Variable change events push values back into the controls
 * through the WithoutNotify setters, so a change does not bounce between control and variable.
 * Awake subscribes first and then applies the current values once. A selection color equal to
 * Color.clear counts as unset and is replaced by a color from the theme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using MaterialUI;
using RuntimeInspectorNamespace;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsThreeDContentViewer : SettingsCategory
{
	[Header("3D Environment")]
	[SerializeField]
	private GameObject qualityPanel;
	[SerializeField]
	private GameObject inputPanel;
	[SerializeField]
	private FrontlineDropdown resolutionDropdown;
	[SerializeField]
	private FrontlineButton highQualityButton;
	[SerializeField]
	private FrontlineButton mediumQualityButton;
	[SerializeField]
	private FrontlineButton lowQualityButton;
	[SerializeField]
	private FrontlineButton enableTooltipsToggle;
	[SerializeField]
	private FrontlineButton resetSettingsButton;
	[SerializeField]
	private FrontlineButton resetSelectionSettingsButton;
    [SerializeField]
    private FrontlineButton editSelectionColorButton;
    [SerializeField]
    private FrontlineCustomImage colorPreviewImage;
    [SerializeField]
    private FrontlineIcon editColorIcon;


    [Header("Sliders")]
	[SerializeField]
	private Slider zoomSensitivityScrollbar;
	[SerializeField]
	private Slider rotationSensitivityScrollbar;
	[SerializeField]
	private Slider panSensitivityScrollbar;

	[Header("Scriptable Variables")]
	[SerializeField]
	private ScriptableVariable<Resolution> screenResolutionScriptableVariable;
	[SerializeField]
	private ScriptableVariable<ScriptableQualityEnumVariable.Quality> qualityScriptableVariable;
	[SerializeField]
	private ScriptableVariable<float> zoomSensitivityScriptableVariable;
	[SerializeField]
	private ScriptableVariable<float> rotationSensitivityScriptableVariable;
	[SerializeField]
	private ScriptableVariable<float> panSensitivityScriptableVariable;
	[SerializeField]
	private ScriptableVariable<bool> isTooltipActive;
	[SerializeField]
	private ScriptableVariable<SELVEVIK.Data.Procedure> activeDigitalTwin;
	[SerializeField ]
	private ScriptableVariable<Color> selectionColor;

	/// <summary>
	/// Cached in OnEnable. The dropdown listener deduplicates this array and indexes into it, so
	/// its sizes must appear in the same order as in the list SetResolutionsList built the options
	/// from.
	/// </summary>
	private UnityEngine.Resolution[] resolutions;

	protected override void Awake()
	{
		base.Awake();
		InitEvents();
		InitButtons();
		// Pushes the current variable values into the controls once, because subscribing to the
		// change events does not invoke them.
		UpdateView();
		// Applies the tooltip toggle's interactable state for the current twin directly, in
		// addition to the Connect subscription made in InitEvents.
		OnActiveDigitalTwinChanged(activeDigitalTwin.Value);
	}

	private void OnEnable()
	{
		// Re-read on each enable so the listener's indexes follow the current Screen.resolutions
		// list.
		resolutions = UnityEngine.Screen.resolutions;
        // Calls SetPreviewImageColor directly, so a Color.clear value is shown as-is here rather
        // than replaced by the theme default.
        SetPreviewImageColor(selectionColor.Value);
    }

    private void InitEvents()
	{
		resolutionDropdown.onValueChanged.AddListener(val =>
			{
				// -1 is the index SetResolutionsList assigns when the current screen size is not
				// in the list; it is ignored so no resolution is written.
				if (val == -1)
				{
					return;
				}

				// Indexes the deduplicated list because the options were built from it. With modes
				// 1280x720@60, 1920x1080@60 and 1920x1080@144 there are two options, and index 1
				// maps to 1920x1080@60, the first mode of that size.
				screenResolutionScriptableVariable.Value = GetDistinctResolutions(resolutions)[val];
			});
		SetResolutionsList();
		enableTooltipsToggle.onValueChanged += ToggleTooltips;
		zoomSensitivityScriptableVariable.OnValueChanged += SetZoomSensitivityScrollbar;
		rotationSensitivityScriptableVariable.OnValueChanged += SetRotationSensitivity;
		panSensitivityScriptableVariable.OnValueChanged += SetPanSensitivity;
		qualityScriptableVariable.OnValueChanged += SetQuality;
        selectionColor.OnValueChanged += OnSelectionColorChanged;
        activeDigitalTwin.Connect(this, OnActiveDigitalTwinChanged);
		InitHeaderSettingsEvents();
		InitQualitySettingsEvents();
		InitInputSettingsEvents();
	}

	private void OnDestroy()
	{
		// Removes the method-group handlers added in InitEvents. Handlers added as lambdas cannot
		// be removed this way because no reference to them is kept.
		enableTooltipsToggle.onValueChanged -= ToggleTooltips;
		qualityScriptableVariable.OnValueChanged -= SetQuality;
		zoomSensitivityScriptableVariable.OnValueChanged -= SetZoomSensitivityScrollbar;
		rotationSensitivityScriptableVariable.OnValueChanged -= SetRotationSensitivity;
		panSensitivityScriptableVariable.OnValueChanged -= SetPanSensitivity;
        selectionColor.OnValueChanged -= OnSelectionColorChanged;

    }

    private void UpdateView()
	{
		UpdateMobileView();
		// Writes isTooltipActive from the active twin's ShowToolTip, falling back to false when no
		// twin is set.
		ToggleTooltips(activeDigitalTwin.Value != null && activeDigitalTwin.Value.ShowToolTip);
		SetZoomSensitivityScrollbar(zoomSensitivityScriptableVariable.Value);
		SetRotationSensitivity(rotationSensitivityScriptableVariable.Value);
		SetPanSensitivity(panSensitivityScriptableVariable.Value);
		OnSelectionColorChanged(selectionColor.Value);
	}

	private void InitInputSettingsEvents()
	{
		// Each slider writes its variable. The variable's OnValueChanged then calls back into the
		// slider with SetValueWithoutNotify, which sets the same value without firing this
		// listener again.
		zoomSensitivityScrollbar.onValueChanged.AddListener(val => { zoomSensitivityScriptableVariable.Value = val; });
		rotationSensitivityScrollbar.onValueChanged.AddListener(val => { rotationSensitivityScriptableVariable.Value = val; });
		panSensitivityScrollbar.onValueChanged.AddListener(val => { panSensitivityScriptableVariable.Value = val; });
	}

    private void OnActiveDigitalTwinChanged(Procedure data)
    {
        // Interactable only when a twin is set and its id is neither null nor empty; a twin with
        // id "" leaves the toggle disabled.
        enableTooltipsToggle.interactable = data?.id is not null and not "";
	}

	private void UpdateMobileView()
	{
		enableTooltipsToggle.isOn = activeDigitalTwin.Value != null && activeDigitalTwin.Value.ShowToolTip;
		SetQuality(qualityScriptableVariable.Value);
		SetResolutionsList();

		// On mobile the quality panel is hidden, but SetQuality above has still synced the buttons
		// to the stored level.
		if (ApplicationConfig.IsMobile())
		{
			qualityPanel.gameObject.SetActive(false);
		}

		// Runs last so the toggle shows isTooltipActive without firing its handlers.
		SetButtonsState();
	}

	private void ToggleTooltips(bool val)
	{
		isTooltipActive.Value = val;
	}

	private void InitButtons()
	{
		editSelectionColorButton.clicked += OnEditSelectionColorsClicked;

	}

    /// <summary>
    /// Color at the moment the picker opened. It is stored as Color32, so a cancel restores it at 8
    /// bits per channel.
    /// </summary>
    private Color32 lastColor;

    private void OnEditSelectionColorsClicked()
    {
        lastColor = selectionColor.Value;
		// lastColor is captured before the picker opens so OnColorCanceled can put it back after
		// any OnColorSelected writes.
		ColorPicker.Instance.Show(OnColorSelected, selectionColor.Value, transform.GetRootCanvas(), null, OnColorCanceled, true);
    }

    private void OnColorSelected(Color32 color)
    {
        selectionColor.Value = color;
    }

    private void OnColorCanceled(Color32 color)
    {
        selectionColor.Value = lastColor;
    }

    private void OnSelectionColorChanged(Color color)
    {
	    // Color.clear (all channels zero) is treated as no color chosen and is replaced by the
	    // theme default; the preview is not updated in this call.
	    if (color == Color.clear)
	    {
		    SetSelectionColor();
		    return;
	    }
        SetPreviewImageColor(color);
    }

    private void SetPreviewImageColor(Color color)
    {
        colorPreviewImage.color = color;

		// Perceived brightness using Rec. 601 luma weights, with alpha ignored. Pure red (1,0,0)
		// gives 0.299, which is not above 0.5, so the low content color is chosen; white gives 1.0
		// and the high one.
		float val = 0.299f * color.r + 0.587f * color.g + 0.114f * color.b;
		editColorIcon.color = UIThemeManager.GetContentColor(val > 0.5f ? ContentColor.High : ContentColor.Low);
    }

	private void InitHeaderSettingsEvents()
	{
		enableTooltipsToggle.onValueChanged += val =>
		{
			isTooltipActive.Value = val;
		};
		resetSettingsButton.clicked += () =>
		{
			// All three sensitivities go to 0.5. Each write reaches its slider through the
			// variable's change event, not directly.
			zoomSensitivityScriptableVariable.Value = 0.5f;
			rotationSensitivityScriptableVariable.Value = 0.5f;
			panSensitivityScriptableVariable.Value = 0.5f;
		};
		resetSelectionSettingsButton.clicked += SetSelectionColor;
	}

	private void SetSelectionColor()
	{
		// Takes the RGB of the theme's active palette color and fixes alpha at 0.2, so the result
		// is never Color.clear and cannot trigger this reset again from OnSelectionColorChanged.
		var color = new Color(UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Active).Normal.Color.r, UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Active).Normal.Color.g, UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Active).Normal.Color.b, 0.2f);
		selectionColor.Value = color;
	}

	private void InitQualitySettingsEvents()
	{
		// Each quality button acts only when turned on. A button being switched off writes
		// nothing, so only the newly selected level is stored.
		lowQualityButton.onValueChanged += val =>
		{
			if (!val)
			{
				return;
			}

			qualityScriptableVariable.Value = ScriptableQualityEnumVariable.Quality.LOW;
		};
		mediumQualityButton.onValueChanged += val =>
		{
			if (!val)
			{
				return;
			}

			qualityScriptableVariable.Value = ScriptableQualityEnumVariable.Quality.MEDIUM;
		};
		highQualityButton.onValueChanged += val =>
		{
			if (!val)
			{
				return;
			}

			qualityScriptableVariable.Value = ScriptableQualityEnumVariable.Quality.HIGH;
		};
	}

	private void SetButtonsState()
	{
		enableTooltipsToggle.SetIsOnWithoutNotify(isTooltipActive.Value);
	}

	private void SetZoomSensitivityScrollbar(float val)
	{
		zoomSensitivityScrollbar.SetValueWithoutNotify(val);
	}

	private void SetRotationSensitivity(float val)
	{
		rotationSensitivityScrollbar.SetValueWithoutNotify(val);
	}

	private void SetPanSensitivity(float val)
	{
		panSensitivityScrollbar.SetValueWithoutNotify(val);
	}

	private void SetResolutionsList()
	{
		// Builds the options from a fresh read of Screen.resolutions rather than the cached field,
		// deduplicated the same way the listener does.
		List<UnityEngine.Resolution> resolutions = UnityEngine.Screen.resolutions.ToList();
		int currentResIndex = -1;

		List<TMP_Dropdown.OptionData> dataLists = new List<TMP_Dropdown.OptionData>();
		resolutionDropdown.ClearOptions();
		foreach (UnityEngine.Resolution res in GetDistinctResolutions(resolutions))
		{
			// Marks the option matching the current window size. currentResIndex stays -1 when
			// none matches, for example in a windowed size that is not a display mode.
			if (res.width == Screen.width && res.height == Screen.height)
			{
				currentResIndex = dataLists.Count;
			}

			dataLists.Add(new TMP_Dropdown.OptionData(res.width + "x" + res.height));
		}

		resolutionDropdown.AddOptions(dataLists);
		// -1 when no option matches; the dropdown listener ignores that index.
		resolutionDropdown.value = currentResIndex;
	}

	/// <summary>
	/// Keeps the first resolution of each width and height pair in input order, dropping entries
	/// that differ only in refresh rate. Empty input gives an empty list, and the pairwise check
	/// makes this quadratic in the number of modes.
	/// </summary>
	private List<UnityEngine.Resolution> GetDistinctResolutions(IList<UnityEngine.Resolution> all)
	{
		List<UnityEngine.Resolution> distinct = new List<UnityEngine.Resolution>();
		foreach (UnityEngine.Resolution res in all)
		{
			if (!CheckIfResExist(res, distinct))
			{
				distinct.Add(res);
			}
		}

		return distinct;
	}

	private bool CheckIfResExist(UnityEngine.Resolution res, List<UnityEngine.Resolution> resolutions)
	{
		return resolutions.Any(r => r.width == res.width && r.height == res.height);
	}

	private void SetQuality(ScriptableQualityEnumVariable.Quality val)
	{
		switch (val)
		{
			case ScriptableQualityEnumVariable.Quality.HIGH:
				highQualityButton.SetIsOnWithoutNotify(true);
				break;
			case ScriptableQualityEnumVariable.Quality.MEDIUM:
				mediumQualityButton.SetIsOnWithoutNotify(true);
				break;
			case ScriptableQualityEnumVariable.Quality.LOW:
				lowQualityButton.SetIsOnWithoutNotify(true);
				break;
			default:
				// Any value other than the three levels throws, so a new quality level needs a
				// button and a case here.
				throw new ArgumentOutOfRangeException();
		}
	}
}
