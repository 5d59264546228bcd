/*
 * Fills the XR procedure lobby page when the lobby event arrives. It switches to the page and sets
 * the top bar and title. It shows the 2D and 3D start buttons according to the data and builds the
 * connected digital twin and language dropdowns. The chosen twin and language are written into
 * shared scriptable variables. Button and dropdown handlers are reset on every open, so handlers
 * capturing an earlier procedure's data are replaced.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;

public class XRProcedureLobbyViewer : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField] private FrontlineText procedureNameText;
    [SerializeField] private FrontlineButton start3DProcedureButton;
    [SerializeField] private FrontlineButton start2DProcedureButton;
    [SerializeField] private FrontlineDropdown languageDropdown;
    [SerializeField] private FrontlineDropdown connectedDigitalTwinsDropdown;


    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<string> connectedDigitalTwin;
    [SerializeField] private ScriptableVariable<MultiLanguage.Language> procedureSelectedLanguage;
    [SerializeField] private ScriptableVariable<Project> activeProject;
    [SerializeField] private ScriptableVariable<Dictionary<string, Procedure>> activeProjectItems;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventListener<OpenProcedureLobbyData> openProcedureLobbyEvent;
    [SerializeField] private ScriptableEventInvoker<Procedure> openProcedureEvent;
    [SerializeField] private ScriptableEventInvoker<XRTopBarData> drawXRTopBarEvent;

    [SerializeField] private Page procedureLobbyPage;

    private void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so the viewer reacts only while it exists.
        openProcedureLobbyEvent += OnOpenProcedureLobby;
    }

    private void OnDestroy()
    {
        openProcedureLobbyEvent -= OnOpenProcedureLobby;
    }

    private void OnOpenProcedureLobby(OpenProcedureLobbyData data)
    {
        Frontline.PagesSystem.PagesService.SwitchPage(procedureLobbyPage);

        DrawTopBar(activeProject.Value.ProjectName);
        procedureNameText.text = data.Procedure.ProcedureName;
        Draw2DProcedure(data);
        Draw3DProcedure(data);
        DrawConnectedDigitalTwins(data);
        DrawLanguageDropdown(data);
    }

    private void Draw2DProcedure(OpenProcedureLobbyData data)
    {
        start2DProcedureButton.gameObject.SetActive(data.CanOpenIn2D);
        // Handlers are reset before adding the new one, so repeated lobby opens bind the click to
        // the current procedure.
        start2DProcedureButton.ResetEvents();
        start2DProcedureButton.clicked += () =>
        {
            // A 2D start clears the connected twin before opening.
            connectedDigitalTwin.Value = string.Empty;
            openProcedureEvent.Invoke(data.Procedure);
        };
    }

    private void Draw3DProcedure(OpenProcedureLobbyData data)
    {
        start3DProcedureButton.gameObject.SetActive(data.CanOpenIn3D);
        start3DProcedureButton.ResetEvents();
        start3DProcedureButton.clicked += () =>
        {
                // A 3D start keeps connectedDigitalTwin as set by the dropdown or
                // GetFirstValidConnection.
                openProcedureEvent.Invoke(data.Procedure);
        };
    }

    private void DrawConnectedDigitalTwins(OpenProcedureLobbyData data)
    {
        // The dropdown is shown only with more than one twin and 3D allowed. A null list gives
        // null from ?. and null > 1 is false, so it is hidden.
        connectedDigitalTwinsDropdown.gameObject.SetActive(
            data.ConnectedDigitalTwins?.Count > 1 &&
            data.CanOpenIn3D);

        connectedDigitalTwinsDropdown.ClearOptions();
        // A fresh event object replaces any listener added on an earlier open.
        connectedDigitalTwinsDropdown.onValueChanged = new TMP_Dropdown.DropdownEvent();
        
        if (data.ConnectedDigitalTwins != null && data.ConnectedDigitalTwins.Count > 1)
        {
            // connectedItems holds the procedures resolved from the ids through
            // activeProjectItems, and dropdown index i maps to connectedItems[i].
            var connectedItems = data.ConnectedDigitalTwins
                .Bind(GetItem)
                .ToList();

            connectedDigitalTwinsDropdown.AddOptions(
                connectedItems.Select(item => item.ProcedureName).ToList());

            connectedDigitalTwinsDropdown.onValueChanged.AddListener((index) =>
            {
                connectedDigitalTwin.Value = connectedItems[index].ProcedureIdentifier;
            });

        }
        
        // Runs whether or not the dropdown is shown, so a single connected twin is still picked up
        // here.
        GetFirstValidConnection(data);
    }

    private void GetFirstValidConnection(OpenProcedureLobbyData data)
    {
        // Returns for a null or empty list, because !(null > 0) is true.
        if(!(data.ConnectedDigitalTwins?.Count > 0))
            return;

        // Picks the first id present in activeProjectItems. For example, with ids [a, b] where
        // only b is loaded, the twin becomes b's identifier. If no id matches, the value set
        // earlier stays.
        var firstElementId = data.ConnectedDigitalTwins
            .FirstOrDefault(key => activeProjectItems.Value.ContainsKey(key));

        if (!string.IsNullOrEmpty(firstElementId))
        {
            connectedDigitalTwin.Value = activeProjectItems.Value[firstElementId].ProcedureIdentifier;
        }
    }

    private Option<Procedure> GetItem(string id)
    {
        return activeProjectItems.Value.LookUp(id);
    }

    private void DrawLanguageDropdown(OpenProcedureLobbyData data)
    {
        // A dropdown is offered only for two or more languages. Otherwise the default language is
        // applied directly below.
        if (data.AvailableLanguages.Count > 1)
        {
            languageDropdown.gameObject.SetActive(true);
            languageDropdown.ClearOptions();
        
            var dropdownOptions = data.AvailableLanguages
                .Select(option => new TMP_Dropdown.OptionData(option.ToString()))
                .ToList();
        
            languageDropdown.AddOptions(dropdownOptions);
            languageDropdown.onValueChanged = new TMP_Dropdown.DropdownEvent();
        
            languageDropdown.onValueChanged.AddListener((index) =>
            {
                procedureSelectedLanguage.Value = data.AvailableLanguages[index];
            });
        }
        else
        {
            GameObject disableGameobject = languageDropdown.gameObject;
            disableGameobject.SetActive(false);
            languageDropdown.onValueChanged = new TMP_Dropdown.DropdownEvent();
            procedureSelectedLanguage.Value = MultiLanguage.KeyToLanguage[data.DefaultLanguage];
        }
        
        if (data.AvailableLanguages.Count > 0)
        {
            // The selection is set to the default language's index. IndexOf gives -1 when the
            // default is not in the list, and the guard below then leaves
            // procedureSelectedLanguage unchanged.
            languageDropdown.value =
                data.AvailableLanguages.IndexOf(MultiLanguage.KeyToLanguage[data.DefaultLanguage]);
            if (data.AvailableLanguages.Count > 1 && languageDropdown.value >= 0)
                procedureSelectedLanguage.Value = data.AvailableLanguages[languageDropdown.value];
        }
        else
        {
            // Reached only for an empty language list. In that case the earlier branch has already
            // set the default language.
            Debug.LogError("No languages available");
        }
    }

    private void DrawTopBar(string name)
    {
        drawXRTopBarEvent.Invoke(new XRTopBarData()
        {
            Title = name,
            ShowPin = true,
            ShowDeviceInfo = true,
            ShowUserIcon = true,
            ShowBack = true,
            OnReturnClicked = () =>
            {
                // Back goes to the previous page in the WR group and restores the last workspace.
                Frontline.PagesSystem.PagesService.GoBack(PageGroup.WR);
                Functions.RestoreLastWorkspace();
            },
        });
    }
}
