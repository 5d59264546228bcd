/*
 * Drives the page shown before a procedure starts, in one of three modes chosen by Draw. The modes
 * are a loading view with only the slider, an auto-skip that starts the 3D procedure without user
 * input, and a preparation page with start buttons plus model and language dropdowns. On the
 * auto-skip and preparation paths, the defaults (model index 0 and the default language) are
 * reported through the events, so listeners hold a choice even if the user never touches a
 * dropdown. A start click disables both start buttons until the preparation page is drawn again.
 */
using System.Collections.Generic;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Tools;
using static MultiLanguage;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class ItemLoadingPageData
{
    public bool IsLoadingDigitalTwin;
    public bool IsRunInWeb;
    public string ItemName;
    public bool ShowStart3DProcedureButton;
    public bool ShowStart2DProcedureButton;
    public List<Language> Languages;
    public List<TMP_Dropdown.OptionData> AvailableModels;

    public Language DefaultLanguage;
    public string DefaultLanguageString;
}

public class ItemLoadingPageEvents
{
    public System.Action OnReturn;
    public System.Action OnStart3DProcedure;
    public System.Action OnStart2DProcedure;
    public System.Action<int> On3DModelChosen;
    public System.Action<Language> OnLanguageChosen;
}
public class ItemLoadingPageViewer : Viewer<ItemLoadingPageData,ItemLoadingPageEvents>
{
    
    [SerializeField] private FrontlineText itemName;
    
    [SerializeField] private FrontlineButton backButton;
    [SerializeField] private FrontlineButton start3DProcedureButton;
    [SerializeField] private FrontlineButton start2DProcedureButton;
    
    [SerializeField] private LanguageDropdownFlagController languageDropdown;
    [SerializeField] private FrontlineDropdown modelsDropdown;
    
    [SerializeField] private GameObject loadingSlider;
    
    [SerializeField] private ScriptableEventListener<OpenProcedureLobbyData> openProcedureLobbyEvent;

    [SerializeField] private ScriptableVariable<List<Node>> activeProcedureDefaultNodes;
    
    public override void Draw(ItemLoadingPageData data)
    {
        if (data.IsLoadingDigitalTwin)
        {
            DrawLoadingPage(data);
            return;
        } 
        
        // Auto-skip needs the 3D option alone and exactly one model. A null AvailableModels makes
        // the ?.Count comparison false, so that case falls through to the preparation page.
        if (data.ShowStart3DProcedureButton && !data.ShowStart2DProcedureButton)
        {
            if (data.AvailableModels?.Count == 1)
            {
                AutoSkipPage(data);
                return;
            }
        }
        DrawProcedurePreparationPage(data);
    }

    private void AutoSkipPage(ItemLoadingPageData data)
    {
        SetDefaultConnectedModel(data);
        SetDefaultLanguage(data);
        start2DProcedureButton.gameObject.SetActive(false);
        start3DProcedureButton.gameObject.SetActive(false);
        languageDropdown.gameObject.SetActive(false);
        modelsDropdown.gameObject.SetActive(false);
        loadingSlider.SetActive(false);
        itemName.text = data.ItemName;
        
        // Starting is deferred by one frame instead of being called here; the default model and
        // language events above have already been raised by then.
        Functions.Instance.CallInXFrames(OnStart3DProcedureClicked, 1);
    }

    private void DrawProcedurePreparationPage(ItemLoadingPageData data)
    {
        start2DProcedureButton.gameObject.SetActive(data.ShowStart2DProcedureButton);
        start3DProcedureButton.gameObject.SetActive(data.ShowStart3DProcedureButton);
        ToggleStartProcedureButtonsInteract(true);
        
        start2DProcedureButton.textRef.text = "Run 2D Procedure";
        start3DProcedureButton.textRef.text = data.IsRunInWeb ? "Run in Web" :"Run 3D Procedure";
        
        // The model picker is shown only when there are two or more models and 3D is available.
        // With null models the lifted comparison is false, so the picker stays hidden.
        modelsDropdown.gameObject.SetActive(data.AvailableModels?.Count > 1 && data.ShowStart3DProcedureButton);
        if (data.AvailableModels != null)
        {
            modelsDropdown.ClearOptions();
            modelsDropdown.AddOptions(data.AvailableModels);
        }

        SetDefaultConnectedModel(data);
        
        // Languages is read here without a null check, so it must be non-null on this path. The
        // picker is shown only with the 2D option and more than one language.
        languageDropdown.gameObject.SetActive(data.ShowStart2DProcedureButton && data.Languages.Count > 1);
        languageDropdown.AddItemsToDropdown(data.Languages,data.DefaultLanguageString);
        languageDropdown.SetVal(data.DefaultLanguage);

        SetDefaultLanguage(data);

        loadingSlider.SetActive(false);
        itemName.text = data.ItemName;
    }

    private void SetDefaultLanguage(ItemLoadingPageData data)
    {
        // Languages must be non-null here as well; an empty list raises no language event.
        if(data.Languages.Count > 0) {
            events?.OnLanguageChosen?.Invoke(data.DefaultLanguage);
        }
    }

    private void SetDefaultConnectedModel(ItemLoadingPageData data)
    {
        // Selects the first model, index 0, which matches the first dropdown option added in
        // DrawProcedurePreparationPage.
        if (data.AvailableModels?.Count > 0)
        {
            events?.On3DModelChosen?.Invoke(0);
        }
    }

    private void DrawLoadingPage(ItemLoadingPageData data)
    {
        start2DProcedureButton.gameObject.SetActive(false);
        start3DProcedureButton.gameObject.SetActive(false);
        languageDropdown.gameObject.SetActive(false);
        modelsDropdown.gameObject.SetActive(false);
        
        loadingSlider.SetActive(true);
        itemName.text = data.ItemName;
    }

    protected override void InitEvents()
    {
        backButton.clicked += () => events.OnReturn?.Invoke();
        start3DProcedureButton.clicked += OnStart3DProcedureClicked;
        start2DProcedureButton.clicked += OnStart2DProcedureClicked;

        // Dropdown changes pass the chosen index straight through, so index 0 matches the default
        // sent by SetDefaultConnectedModel.
        modelsDropdown.onValueChanged.AddListener((i) => events.On3DModelChosen?.Invoke(i));
        languageDropdown.OnLanguageChosen += (language) => events.OnLanguageChosen?.Invoke(language);

        openProcedureLobbyEvent += OnOpenProcedureLobby;
    }

    private void OnStart2DProcedureClicked()
    {
        events.OnStart2DProcedure?.Invoke();
        // Either start click disables both start buttons; only DrawProcedurePreparationPage
        // enables them again.
        ToggleStartProcedureButtonsInteract(false);
    }

    private void OnStart3DProcedureClicked()
    {
        events.OnStart3DProcedure?.Invoke();
        ToggleStartProcedureButtonsInteract(false);
    }

    private void ToggleStartProcedureButtonsInteract(bool state)
    {
        start3DProcedureButton.interactable = state;
        start2DProcedureButton.interactable = state;
    }

    private void OnOpenProcedureLobby(OpenProcedureLobbyData data)
    {
    }
}
