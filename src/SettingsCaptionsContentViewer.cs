/*
 * Fills the caption language dropdown with one option per Language enum value, each labelled with
 * a title-cased name and a matching flag sprite. It keeps the dropdown and the shared
 * selectedLanguage index in step in both directions. Awake subscribes, builds the options, then
 * shows the stored selection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Frontline.ScriptableData.Variables;
using static MultiLanguage;
using TMPro;
using UnityEngine;

public class SettingsCaptionsContentViewer : SettingsCategory
{
    [SerializeField] private List<Sprite> flags = new List<Sprite>();

    [Header("Captions")]
    [SerializeField] private FrontlineDropdown selectCaptionLanguageDropdown;
    [SerializeField] private ScriptableVariable<int> selectedLanguage;

    protected override void Awake()
    {
        base.Awake();
        InitEvents();
        InitButtons();
        GenerateDropDownOptions();
        // The options must already exist here, or the stored index would point past the list.
        SelectDropDownOption(selectedLanguage.Value);
    }

    private void InitButtons()
    {
        
    }

    private void InitEvents()
    {
        selectCaptionLanguageDropdown.onValueChanged.AddListener(OnSelectCaptionLanguageDropdownValueChanged);
        selectedLanguage.OnValueChanged += SelectDropDownOption;
    }

    private void OnDestroy()
    {
        selectedLanguage.OnValueChanged -= SelectDropDownOption;
    }

    private void GenerateDropDownOptions()
    {
        selectCaptionLanguageDropdown.ClearOptions();

        // Option positions follow Enum.GetValues order, which is sorted by underlying value. That
        // position, not the enum value itself, is what selectedLanguage holds.
        foreach (Language languageValue in Enum.GetValues(typeof(Language)))
        {
            string languageKey = LanguageToKey[languageValue].ToLower();
            // Sprite names are matched to the LanguageToKey entry without regard to case. With no
            // match, Find returns null and the option has no image.
            Sprite flag = flags.Find(sprite => sprite.name.ToLower() == languageKey);
            TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData(FormatLanguageName(languageValue.ToString()), flag);
            selectCaptionLanguageDropdown.options.Add(option);
        }
    }

    private string FormatLanguageName(string languageName)
    {
        // Example: "SOUTH_AFRICAN" becomes "south african" and then "South African".
        return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(languageName.ToLower().Replace("_", " "));
    }

    private void SelectDropDownOption(int index)
    {
        // SetValueWithoutNotify keeps an outside change from firing the dropdown listener and
        // writing the same index straight back.
        selectCaptionLanguageDropdown.SetValueWithoutNotify(index);
    }

    private void OnSelectCaptionLanguageDropdownValueChanged(int index)
    {
        selectedLanguage.Value = index;

        // Re-syncs the dropdown without notifying, in case it shows something else after the
        // variable update.
        if (selectCaptionLanguageDropdown.value != index)
        {
            selectCaptionLanguageDropdown.SetValueWithoutNotify(index);
        }
    }
}
