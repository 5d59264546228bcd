/*
 * Shows a welcome panel for the active procedure while the isProcedureWelcomePanelOpen flag is
 * true. On open, if there is no mode, language or description to present, it skips straight to
 * starting. Otherwise it locks mobile to portrait and fills in the name, the description and the
 * language and mode dropdowns. Start raises onModeSelectedEvent with the mode at selectedModeIndex
 * and closes the panel. Cancel closes it and raises the cancel-loading event. Awake wires the
 * buttons and the flag handler before hiding the panel.
 */
using System;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using JetBrains.Annotations;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using static MultiLanguage;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProcedureWelcomePanelViewer : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField] private GameObject contentHolder;
    [SerializeField] private GameObject darkenedBackground;
    [SerializeField] private FrontlineText procedureNameText;
    [SerializeField] private FrontlineText procedureDescriptionText;
    [SerializeField] private FrontlineButton startProcedureButton;
    [SerializeField] private FrontlineButton cancelButton;
    [SerializeField] private LanguageDropdownFlagController languageDropdown;
    [SerializeField] private FrontlineDropdown modesDropdown;
    [SerializeField] private GameObject modesSectionHolder;
    [SerializeField] private GameObject languageSectionHolder;

    [Header("Scriptable Data")]
    [SerializeField] private ScriptableVariable<bool> isProcedureWelcomePanelOpen;
    [SerializeField] private ScriptableVariable<Procedure> activeProcedure;
    [SerializeField] private ScriptableEventInvoker<ThreeDProceduresMod> onModeSelectedEvent;
    [SerializeField] private ScriptableVariable<Language> procedureSelectedLanguage;
    [SerializeField] private ScriptableEventInvoker cancel3DProcedureLoadingEvent;
    
    /// <summary>
    /// Index into AvailableProceduresMods. The dropdown updates it, Draw resets it to 0, and
    /// SetModesDropdown replaces it with OverrideModeIndex when an override is set.
    /// </summary>
    private int selectedModeIndex;

    private void Awake()
    {
        InitButtons();
        InitEvents();
        SetMobileView();
        // Hides the panel at startup. On mobile this also allows landscape through
        // ForcePortraitOnMobile.
        TogglePanelVisibility(false);
    }

    private void InitEvents()
    {
        isProcedureWelcomePanelOpen.Connect(this, TogglePanelVisibility);
    }

    private void InitButtons()
    {
        startProcedureButton.clicked += OnStartProcedureButtonClicked;
        cancelButton.clicked += OnCancelButtonClicked;
        modesDropdown.onValueChanged.AddListener(index => selectedModeIndex = index);
        languageDropdown.OnLanguageChosen += OnLanguageSelected;
    }

    private void Draw(Procedure data)
    {
        procedureNameText.text = data.ProcedureName;
        procedureDescriptionText.text = data.ProcedureDescription;
        selectedModeIndex = 0;
        languageSectionHolder.SetActive(data.GetPossibleLanguages().Count > 1);
        // An OverrideModeIndex of -1 means no override. For example, 3 modes with -1 shows the
        // section, while 3 modes with an override of 1 hides it.
        modesSectionHolder.SetActive(ProcedureModsManager.AvailableProceduresMods.Length > 1 && ApplicationConfig.OverrideModeIndex == -1);
        SetLanguagesDropdown(data);
        SetModesDropdown();
        // Applies the default language to the shared variable and to the dropdown without raising
        // OnLanguageChosen.
        OnLanguageSelected(data.GetDefaultProcedureLanguage());
    }

    private void SetModesDropdown()
    {
        if (ProcedureModsManager.AvailableProceduresMods.Length != 0)
        {
            modesDropdown.options.Clear();
            // With no override every mode becomes an option. With an override the list holds only
            // the overridden mode.
            if (ApplicationConfig.OverrideModeIndex == -1)
            {
                foreach (var mode in ProcedureModsManager.AvailableProceduresMods)
                    modesDropdown.options.Add(new TMP_Dropdown.OptionData(mode.Name));
            }
            else
            {
                modesDropdown.options.Add(
                    new TMP_Dropdown.OptionData(
                        ProcedureModsManager.AvailableProceduresMods[ApplicationConfig.OverrideModeIndex].Name));
            }
        }

        // With an override the dropdown shows one option at position 0, but the start button
        // indexes the full array. For example, an override of 2 gives dropdown value 0 and
        // selectedModeIndex 2.
        if (ApplicationConfig.OverrideModeIndex != -1)
            selectedModeIndex = ApplicationConfig.OverrideModeIndex;

        
        // Without an override, selecting the first option matches the 0 that Draw already set.
        modesDropdown.value = 0;
    }

    private void SetLanguagesDropdown(Procedure data)
    {
        languageDropdown.AddItemsToDropdown(data.GetPossibleLanguages(), data.DefaultLanguage);
    }

    private void OnLanguageSelected(Language language)
    {
        procedureSelectedLanguage.Value = language;
        languageDropdown.SetValueWithoutNotify(language);
    }

    private void OnCancelButtonClicked()
    {
        isProcedureWelcomePanelOpen.Value = false;
        cancel3DProcedureLoadingEvent.Invoke();
    }

    private void OnStartProcedureButtonClicked()
    {
        // Passes the mode found at selectedModeIndex to the mode-selected event through Do, then
        // closes the panel.
        CollectionsOperations
            .LookUp(ProcedureModsManager.AvailableProceduresMods, selectedModeIndex)
            .Do(onModeSelectedEvent.Invoke);
        isProcedureWelcomePanelOpen.Value = false;
    }


    private void TogglePanelVisibility(bool state)
    {
        // When opening with nothing to choose or read, the panel is never shown and the start
        // action runs at once. For example, one mode, one language and an empty description skip
        // straight to starting.
        if (state && !ShouldShowWelcomePanel())
        {
            OnStartProcedureButtonClicked();
            return;
        }
        // While the panel is open mobile is held in portrait, and landscape is allowed again when
        // it closes.
        ForcePortraitOnMobile(state);
        contentHolder.SetActive(state);
        darkenedBackground.SetActive(state);
        // Content is drawn only on open, so it reflects activeProcedure at that moment.
        if(state)
            Draw(activeProcedure.Value);
    }

    private bool ShouldShowWelcomePanel()
    {
        // Any one of these is enough to show the panel: more than one mode, more than one
        // language, or a non-empty description.
        return ProcedureModsManager.AvailableProceduresMods.Length > 1 || activeProcedure.Value.GetPossibleLanguages().Count > 1 || !activeProcedure.Value.ProcedureDescription.IsNullOrEmpty();
    }

    private static void ForcePortraitOnMobile(bool state)
    {
        if (!ApplicationConfig.IsMobile())
            return;

        if (!state)
        {
            MainSceneLayoutController.AllowLandscapeMode();
            return;
        }
        MainSceneLayoutController.ForcePortraitMode();
    }

    private void SetMobileView()
    {
        if (!ApplicationConfig.IsMobile())
            return;
        // ContentSizeFitter drives the RectTransform size, so it is disabled to stop it resizing
        // the holder after the expansion below.
        if(contentHolder.GetComponent<ContentSizeFitter>())
            contentHolder.GetComponent<ContentSizeFitter>().enabled = false;
        Functions.ExpandRectTransform(contentHolder.GetComponent<RectTransform>(), false);
        contentHolder.GetComponent<FrontlineImage>().Radius = UIRadiuses.Type.None;
    }
}
