/*
 * Shows and hides a settings panel whose open state lives in a shared scriptable bool, and keeps a
 * language dropdown in step with a shared selected-language index. Awake wires the close button
 * and dropdown listener, subscribes to the shared variables, builds one dropdown option per
 * Language enum value, then applies the current language and open state. Opening the participants
 * panel or the chat closes this panel, and so does remote support turning false. Dropdown changes
 * write the index back, while outside index changes update the dropdown without notify, so the
 * update does not call back into the listener.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using static MultiLanguage;
using TMPro;

namespace Frontline.Modules.XR
{
    public class XRSettingsPanelViewer : MonoBehaviour
    {
        [SerializeField] private List<Sprite> flags = new List<Sprite>();

        [Header("UI Elements")]
        [SerializeField] private GameObject settingsPanelHolder;
        [SerializeField] private FrontlineButton closeButton;
        [SerializeField] private FrontlineDropdown languageButton;

        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<bool> isSettingsPanelOpen;
        [SerializeField] private ScriptableVariable<bool> isParticipantsPanelOpen;
        [SerializeField] private ScriptableVariable<bool> isChatOpen;

        [SerializeField] private ScriptableVariable<int> selectedLanguage;
        [SerializeField] private ScriptableVariable<bool> isRemoteSupportOpen;

        private void Awake()
        {
            InitButtons();
            InitEvents();
            GenerateDropDownOptions();
            // Applies the stored language before any change event arrives; the index is a position
            // in enum value order, which matches the option order built just above.
            SelectDropDownOption(selectedLanguage.Value);

            TogglePanelVisibility(isSettingsPanelOpen.Value);
        }

        private void InitButtons()
        {
            languageButton.onValueChanged.AddListener(OnSelectCaptionLanguageDropdownValueChanged);

            closeButton.clicked += () =>
            {
                isSettingsPanelOpen.Value = false;
            };
        }

        private void InitEvents()
        {
            isSettingsPanelOpen.Connect(this, TogglePanelVisibility);
            selectedLanguage.Connect(this, SelectDropDownOption);
            // SetPanelVisibilityOff is called once here to create the handler, which closes
            // settings when remote support becomes false.
            isRemoteSupportOpen.Connect(this, SetPanelVisibilityOff());
            isParticipantsPanelOpen.Connect(this, CloseOnOtherPanelOpen);
            isChatOpen.Connect(this, CloseOnOtherPanelOpen);
        }

        private System.Action<bool> SetPanelVisibilityOff()
        {
            return state =>
            {
                if (!state) isSettingsPanelOpen.Value = false;
            };
        }

        private void CloseOnOtherPanelOpen(bool state)
        {
            if (state) isSettingsPanelOpen.Value = false;
        }

        private void TogglePanelVisibility(bool isOpen)
        {
            settingsPanelHolder.SetActive(isOpen);
        }

        private void GenerateDropDownOptions()
        {
            languageButton.ClearOptions();

            foreach (var language in System.Enum.GetValues(typeof(Language)))
            {
                // LanguageToKey comes from the static MultiLanguage import; the flag is the sprite
                // whose lowercased name equals the lowercased key, and Find yields null when none
                // matches, giving an option with no image.
                var languageKey = LanguageToKey[(Language)language].ToLower();
                var flagSprite = flags.Find(sprite => sprite.name.ToLower() == languageKey);

                var option = new TMP_Dropdown.OptionData(FormatLanguageName(language.ToString()), flagSprite);
                languageButton.options.Add(option);
            }
        }
        
        private string FormatLanguageName(string languageName)
        {
            // Example: "ENGLISH_UK" becomes "english uk", then "English Uk" after title casing.
            return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(languageName.ToLower().Replace("_", " "));
        }

        private void SelectDropDownOption(int index)
        {
            languageButton.SetValueWithoutNotify(index);
        }

        private void OnSelectCaptionLanguageDropdownValueChanged(int index)
        {
            // Writing the shared index also reaches SelectDropDownOption through Connect, which
            // sets the dropdown without notify.
            selectedLanguage.Value = index;
            
            // Re-syncs the dropdown only if its shown value differs from the written index.
            if(languageButton.value != index) languageButton.SetValueWithoutNotify(index);

        }
    }
}
