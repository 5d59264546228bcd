using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029, procedures: ProcedureRuntimeManager opens a procedure from the open event, walks its
/// steps on the next/back requests (the chosen option, nested procedures), keeps history and
/// statistics, and records the run as a session (ProcedureSessionRuntimeManager) on the backend.
/// </summary>
public class Part029ProceduresTests
{
    private static ConnectionData To(string node, string name = "Next", bool isDefault = false) =>
        new ConnectionData { ConnectedTo = node, ConnectionName = name, IsDefault = isDefault };

    private static Node Step(string id, string header, int type, params ConnectionData[] connections)
    {
        var node = new Node { Identifier = id, NodeType = type, ConnectionsData = connections.ToList() };
        node.StepHeader = header;
        return node;
    }

    /// <summary>Check the seal; if it is worn replace it; done.</summary>
    private static Procedure SealProcedure() => new Procedure
    {
        id = "seal", ProcedureIdentifier = "i-seal", ProcedureName = "Replace the pump seal", ProjectRef = "p-pumps",
        ProcedureType = ProcedureTypeEnum.REGULAR,
        NestedNodes = new List<Node>
        {
            Step("n-start", "Start", 0, To("n-check")),
            Step("n-check", "Check the seal", 1, To("n-replace", "Worn"), To("n-done", "Fine", true)),
            Step("n-replace", "Replace the seal", 1, To("n-done")),
            Step("n-done", "Done", 1)
        }
    };

    /// <summary>
    /// The 2D procedure scene's managers: the runtime manager and the session manager, sharing the
    /// scene's variables and events (the globals the data classes read among them).
    /// </summary>
    private static Part029Assets NewScene()
    {
        var assets = new Part029Assets();
        assets.ByName["activeProcedure"] = GlobalScriptableData.GetScriptableVariable<Procedure>("Active Procedure").Reduce(() => null);
        assets.ByName["activeProcedureSession"] = GlobalScriptableData.GetScriptableVariable<ProcedureSession>("Active Procedure Session").Reduce(() => null);
        assets.ByName["procedureSelectedLanguage"] = GlobalScriptableData.GetScriptableVariable<MultiLanguage.Language>("Procedure Selected Language").Reduce(() => null);
        assets.ByName["isProcedureOpen"] = GlobalScriptableData.GetScriptableVariable<bool>("Is Procedure Open Variable").Reduce(() => null);

        GameObject managers = new GameObject("Procedure Managers");
        managers.SetActive(false);
        assets.Wire(managers.AddComponent<ProcedureSessionRuntimeManager>());
        ProcedureRuntimeManager runtime = assets.Wire(managers.AddComponent<ProcedureRuntimeManager>());
        SetField(runtime, "procedure2DPage", ScriptableObject.CreateInstance<Page>());
        SetField(runtime, "knowledgeBasePage", ScriptableObject.CreateInstance<Page>());
        SetField(runtime, "mediaItemPage", ScriptableObject.CreateInstance<Page>());
        managers.SetActive(true);
        Player.Step();
        return assets;
    }

    private static string ActiveStep(Part029Assets assets) => assets.Variable<Node>("activeProcedureNode").Value?.StepHeader;

    [Fact]
    public void ProcedureRuntimeManager_RunsAProcedureStepByStepAndRecordsItsSession()
    {
        using var session = new SignedInSession();
        ApplicationConfig.ActiveProject = new Project { ProjectIdentifier = "p-pumps" };
        Part029Assets assets = NewScene();

        // Each step's record is sent as it is taken; a user's next click comes after it has landed.
        bool Recorded(int steps) => Player.RunUntil(() => session.Find("procedureSessions", "ProcedureRef", "i-seal")?["DebrifNodeEntries"]?.Count() == steps, 3000);
        Raise(assets.ByName["openProcedureEvent"], SealProcedure());
        Assert.True(Player.RunUntil(() => ActiveStep(assets) == "Check the seal", 3000));
        Assert.True(assets.Variable<bool>("isProcedureOpen").Value);

        assets.Variable<string>("nextProcedureNodeId").Value = "n-replace";
        // The new session and its first step go out at once, so those two may land in either
        // order: the click waits for them, and the records from the click on are checked.
        Recorded(2);
        Raise(assets.ByName["requestNextProcedureNodeEvent"]);
        Assert.Equal("Replace the seal", ActiveStep(assets));
        Assert.True(Recorded(3));
        Raise(assets.ByName["requestPreviousProcedureNodeEvent"]);
        Assert.Equal("Check the seal", ActiveStep(assets));

        assets.Variable<string>("nextProcedureNodeId").Value = "n-done";
        Assert.True(Recorded(4));
        Raise(assets.ByName["requestNextProcedureNodeEvent"]);
        Assert.Equal("Done", ActiveStep(assets));
        Assert.True(Recorded(5));
        Raise(assets.ByName["requestNextProcedureNodeEvent"]);

        Assert.True(assets.Variable<bool>("isProcedureSummaryVisible").Value);
        Assert.Equal(4, assets.Variable<ProcedureRunStatistics>("activeProcedureStatistics").Value.stepsViewed);
        Assert.True(Player.RunUntil(() => (string)session.Find("procedureSessions", "ProcedureRef", "i-seal")?["AbandonedNode"] == "completed", 3000));
        Assert.Equal(new[] { "n-start", "n-check", "n-replace", "n-check", "n-done" },
            session.Find("procedureSessions", "ProcedureRef", "i-seal")["DebrifNodeEntries"].Select(entry => (string)entry["NodeRef"]["Identifier"]));

        // A restart runs the procedure again from its first step.
        Raise(assets.ByName["restartProcedureEvent"]);
        Assert.Equal("Check the seal", ActiveStep(assets));
    }

    [Fact]
    public void ProcedureRuntimeManager_ANestedProcedureIsWalkedInsideItsStepAndBackedOutOf()
    {
        using var session = new SignedInSession();
        ApplicationConfig.ActiveProject = new Project { ProjectIdentifier = "p-pumps" };
        var inner = new Procedure
        {
            id = "bolts", ProcedureIdentifier = "i-bolts", ProcedureName = "Loosen the bolts", ProjectRef = "p-pumps",
            NestedNodes = new List<Node> { Step("b-start", "Start", 0, To("b-loosen")), Step("b-loosen", "Loosen the bolts", 1) }
        };
        var outer = new Procedure
        {
            id = "pump", ProcedureIdentifier = "i-pump", ProcedureName = "Open the pump", ProjectRef = "p-pumps",
            NestedNodes = new List<Node>
            {
                Step("p-start", "Start", 0, To("p-check")),
                Step("p-check", "Check the pump", 1, To("p-inner")),
                new Node { Identifier = "p-inner", NodeType = 7, InnerProcedureRef = "i-bolts", ConnectionsData = new List<ConnectionData> { To("p-valve") } },
                Step("p-valve", "Close the valve", 1)
            }
        };
        ApplicationConfig.ProjectProcedures = new List<Procedure> { outer, inner };
        Part029Assets assets = NewScene();

        Raise(assets.ByName["openProcedureEvent"], outer);
        Assert.True(Player.RunUntil(() => ActiveStep(assets) == "Check the pump", 3000));
        Raise(assets.ByName["requestNextProcedureNodeEvent"]);
        Assert.Equal("Loosen the bolts", ActiveStep(assets));
        Assert.Equal("i-bolts", ApplicationConfig.ActiveProcedure.ProcedureIdentifier);
        Raise(assets.ByName["requestNextProcedureNodeEvent"]);
        Assert.Equal("Close the valve", ActiveStep(assets));
        Assert.Equal("i-pump", ApplicationConfig.ActiveProcedure.ProcedureIdentifier);

        Raise(assets.ByName["requestPreviousProcedureNodeEvent"]);
        Assert.Equal("Loosen the bolts", ActiveStep(assets));
        Assert.Equal("i-bolts", ApplicationConfig.ActiveProcedure.ProcedureIdentifier);
    }

    [Fact]
    public void ProcedureRuntimeManager_KeepsTheProjectsProceduresFromTheBackendForOfflineStarts()
    {
        using var session = new SignedInSession();
        ApplicationConfig.ActiveProject = new Project { ProjectIdentifier = "p-pumps" };
        ApplicationConfig.ProjectProcedures = new List<Procedure>();
        NewScene();
        bool updated = false;
        ProcedureRuntimeManager.Instance.OnProcedureListUpdate.AddListener(() => updated = true);

        ProcedureRuntimeManager.Instance.UpdateProcedureLisFromCloud();
        Assert.True(Player.RunUntil(() => updated, 3000));
        Assert.Equal(session.Backend.Store.All("published").Where(p => (string)p["ProjectRef"] == "p-pumps").Select(p => (string)p["ProcedureIdentifier"]).OrderBy(id => id),
            ApplicationConfig.ProjectProcedures.Select(p => p.ProcedureIdentifier).OrderBy(id => id));
        int listed = ApplicationConfig.ProjectProcedures.Count;

        ApplicationConfig.ProjectProcedures = new List<Procedure>();
        NewScene();
        Assert.Equal(listed, ApplicationConfig.ProjectProcedures.Count);
    }

    [Fact]
    public void ProcedureRuntimeManager_ALinkItemOpensItsAddressAsMedia()
    {
        using var session = new SignedInSession();
        Part029Assets assets = NewScene();
        string loaded = null;
        ((Frontline.ScriptableData.Events.ScriptableEvent<string>)assets.ByName["loadMediaUrlEvent"]).Event += url => loaded = url;
        bool mediaOpened = false;
        ProcedureRuntimeManager.Instance.OnMediaProcedureOpened.AddListener(() => mediaOpened = true);

        Raise(assets.ByName["openProcedureEvent"], new Procedure { id = "link", ProcedureIdentifier = "i-link", ProcedureType = ProcedureTypeEnum.LINK, ProcedureLink = "https://plant.example/pump-manual" });

        Assert.True(Player.RunUntil(() => loaded != null, 3000));
        Assert.Equal("https://plant.example/pump-manual", loaded);
        Assert.True(mediaOpened);
    }

    /// <summary>The base node viewer's texts and buttons under the viewer.</summary>
    private static void WireNodeViewer(BaseProcedureNodeViewer viewer)
    {
        Transform t = viewer.transform;
        SetField(viewer, "headerText", Part029Ui.Widget<FrontlineText>("Header", t));
        SetField(viewer, "descriptionText", Part029Ui.Widget<FrontlineText>("Description", t));
        SetField(viewer, "panelImage", Part029Ui.Widget<FrontlineCustomImage>("Panel", t));
        SetField(viewer, "mediaButton", Part029Ui.Button("Media", t));
        SetField(viewer, "textToSpeechPlayButton", Part029Ui.Button("Speak", t));
    }

    /// <summary>
    /// The 2D procedure page: the step panel, its options, its warning popup and the page's name,
    /// on the runtime manager's variables.
    /// </summary>
    [Fact]
    public void ProcedureViews_DrawTheStepItsOptionsAndItsWarningUntilConfirmed()
    {
        using var session = new SignedInSession();
        ApplicationConfig.ActiveProject = new Project { ProjectIdentifier = "p-pumps" };
        Procedure seal = SealProcedure();
        Node check = seal.NestedNodes[1];
        check.StepText = "Look for cracks";
        check.WarningPopupIdentifiers.Add("n-warn");
        Node warning = Step("n-warn", "Pressure", 1);
        warning.ConfirmationText = "Pressure released";
        seal.NestedNodes.Add(warning);
        Part029Assets assets = NewScene();
        Transform canvas = Part029Ui.NewCanvas();
        GameObject page = Part029Ui.Widget<RectTransform>("Procedure Page", canvas).gameObject;
        page.SetActive(false);

        var pageViewer = assets.Wire(page.AddComponent<ProcedurePageViewer>());
        SetField(pageViewer, "backgroundHolder", Part029Ui.Widget<RectTransform>("Background", page.transform).gameObject);
        SetField(pageViewer, "topBarHolder", Part029Ui.Widget<RectTransform>("Top Bar", page.transform).gameObject);
        SetField(pageViewer, "procedureNameText", Part029Ui.Widget<FrontlineText>("Procedure Name", page.transform));

        var nodeViewer = assets.Wire(Part029Ui.Widget<ProcedureNodeViewer>("Step", page.transform));
        WireNodeViewer(nodeViewer);
        SetField(nodeViewer, "userInputField", Part029Ui.Widget<FrontlineInputField>("Input", nodeViewer.transform));
        SetField(nodeViewer, "pictureTaker", Part029Ui.Widget<PictureTaker>("Picture", nodeViewer.transform));
        SetField(nodeViewer, "openWarningPopupButton", Part029Ui.Button("Warning", nodeViewer.transform));
        SetField(nodeViewer, "contentHolder", Part029Ui.Widget<RectTransform>("Content", nodeViewer.transform).gameObject);
        SetField(nodeViewer, "procedureScoreText", Part029Ui.Widget<FrontlineText>("Score", nodeViewer.transform));
        SetField(nodeViewer, "inputPanelHolder", Part029Ui.Widget<RectTransform>("Input Panel", nodeViewer.transform).gameObject);

        var options = Part029Ui.Widget<ProcedureNodeOptionsViewer>("Options", page.transform);
        options.areOptionsVertical = true;
        assets.Wire(options);
        SetField(options, "contentHolder", Part029Ui.Widget<RectTransform>("Options Content", options.transform).gameObject);
        SetField(options, "optionsParent", Part029Ui.Widget<RectTransform>("Options List", options.transform));
        FrontlineButton option = Part029Ui.Button("Option", null);
        option.iconRef = Part029Ui.Widget<FrontlineIcon>("Icon", option.transform);
        SetField(options, "optionPrefab", Player.AsPrefab(option.gameObject).GetComponent<FrontlineButton>());

        var popup = assets.Wire(Part029Ui.Widget<ProcedureNodePopupViewer>("Warning Popup", page.transform));
        WireNodeViewer(popup);
        SetField(popup, "contentHolder", Part029Ui.Widget<RectTransform>("Popup Content", popup.transform).gameObject);
        SetField(popup, "confirmButton", Part029Ui.Button("Confirm", popup.transform));
        SetField(popup, "darkBackground", Part029Ui.Button("Dark Background", popup.transform));
        page.SetActive(true);
        var chosen = new List<string>();
        ((Frontline.ScriptableData.Events.ScriptableEvent<string>)assets.ByName["nextProcedureNodeSelectedEvent"]).Event += chosen.Add;

        Raise(assets.ByName["openProcedureEvent"], seal);
        Assert.True(Player.RunUntil(() => ActiveStep(assets) == "Check the seal", 3000));
        Player.Step();

        Assert.Equal("Replace the pump seal", page.transform.Find("Procedure Name").GetComponent<FrontlineText>().text);
        Assert.Equal(("Check the seal", "Look for cracks"), (nodeViewer.transform.Find("Header").GetComponent<FrontlineText>().text,
            nodeViewer.transform.Find("Description").GetComponent<FrontlineText>().text));
        Assert.True(popup.transform.Find("Popup Content").gameObject.activeSelf);
        Assert.Equal("Pressure released", popup.transform.Find("Confirm/Label").GetComponent<FrontlineText>().text);

        Part029Ui.Click(popup.transform.Find("Confirm"));
        Assert.False(assets.Variable<bool>("isProcedureNodePopupOpen").Value);
        Assert.True(options.transform.Find("Options Content").gameObject.activeSelf);
        FrontlineButton[] drawn = options.transform.Find("Options List").GetComponentsInChildren<FrontlineButton>();
        Assert.Equal(new[] { "Worn", "Fine" }, drawn.Select(button => button.textRef.text));
        drawn[0].isOn = true;
        Assert.Equal(new[] { "n-replace" }, chosen);
    }

    private static CustomInteractionData UsesTool(string step, string tool, params string[] guids)
    {
        var data = new InteractionCompoundData();
        data.customInteractionTools.Add(new CustomInteractionToolsData(tool) { toolInstanceGUIDs = guids.ToList() });
        return new CustomInteractionData { InteractiveStepID = step, InteractionData = data.Serialize() };
    }

    [Fact]
    public void ProcedureToolInteractionController_PlacesEnoughToolsForEveryInteractionAndConnectsTheirGuids()
    {
        Player.Reset();
        UnityEngine.AddressableAssets.Addressables.Register("Tools/Wrench", Player.AsPrefab(new GameObject("Wrench")));
        var assets = new Part029Assets();
        GameObject controllerObject = new GameObject("Procedure Tools");
        controllerObject.SetActive(false);
        assets.Wire(controllerObject.AddComponent<ProcedureToolInteractionController>());
        Transform twinRoot = new GameObject("Digital Twin Root").transform;
        assets.Variable<Transform>("digitalTwinRootTransform").Value = twinRoot;
        controllerObject.SetActive(true);
        Player.Step();
        bool finished = false;
        ((Frontline.ScriptableData.Events.ScriptableEvent)assets.ByName["finishedInitiatingToolsEvent"]).Event += () => finished = true;

        Raise(assets.ByName["instantiateToolObjectsEvent"], new List<CustomInteractionData>
        {
            UsesTool("loosen", "Tools/Wrench", "g-loosen-1", "g-loosen-2"),
            UsesTool("tighten", "Tools/Wrench", "g-tighten-1")
        });

        Assert.True(Player.RunUntil(() => finished, 3000));
        Assert.Equal(2, twinRoot.childCount);
        SELVEVIK.Tools.InteractableObject first = twinRoot.GetChild(0).GetComponent<SELVEVIK.Tools.InteractableObject>();
        Assert.Same(first, SELVEVIK.Tools.InteractableObject.Get("g-loosen-1"));
        Assert.Same(first, SELVEVIK.Tools.InteractableObject.Get("g-tighten-1"));
        Assert.Same(twinRoot.GetChild(1).GetComponent<SELVEVIK.Tools.InteractableObject>(), SELVEVIK.Tools.InteractableObject.Get("g-loosen-2"));
    }

    /// <summary>The popup dialog of the 2D scene, each of its parts a widget of its field's type.</summary>
    private static PopupDialog NewPopupDialog()
    {
        GameObject dialogObject = new GameObject("Popup Dialog", typeof(RectTransform));
        dialogObject.SetActive(false);
        var dialog = dialogObject.AddComponent<PopupDialog>();
        foreach (System.Reflection.FieldInfo field in typeof(PopupDialog).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                     .Where(f => f.IsDefined(typeof(SerializeField), false)))
        {
            Component part = field.FieldType == typeof(GameObject)
                ? Part029Ui.Widget<RectTransform>(field.Name, dialogObject.transform)
                : field.FieldType == typeof(FrontlineButton) ? Part029Ui.Button(field.Name, dialogObject.transform)
                : (Component)new GameObject(field.Name, typeof(RectTransform)).AddComponent(field.FieldType);
            part.transform.SetParent(dialogObject.transform, false);
            field.SetValue(dialog, field.FieldType == typeof(GameObject) ? part.gameObject : (object)part);
        }
        dialogObject.SetActive(true);
        return dialog;
    }

    [Fact]
    public void ProcedureHelper_OpensAProcedureByItsIdInPlaceOfTheOneRunningOnceConfirmed()
    {
        using var session = new SignedInSession();
        Part029Ui.NewCanvas();
        PopupDialogManager.IsPopupOpen = false;
        PopupDialog dialog = NewPopupDialog();
        var assets = new Part029Assets();
        GameObject helperObject = new GameObject("Procedure Helper");
        helperObject.SetActive(false);
        var helper = assets.Wire(helperObject.AddComponent<ProcedureHelper>());
        helperObject.SetActive(true);
        ApplicationConfig.ActiveProcedure = new Procedure { id = "running", ProcedureIdentifier = "i-running" };
        Player.Step();
        var opened = new List<Procedure>();
        ((Frontline.ScriptableData.Events.ScriptableEvent<Procedure>)assets.ByName["openProcedureEvent"]).Event += opened.Add;
        bool closed = false;
        ((Frontline.ScriptableData.Events.ScriptableEvent)assets.ByName["closeProcedureEvent"]).Event += () => closed = true;

        helper.GetAndOpenProcedureByIdAndDomain("i-seal", "acme");
        Assert.True(Player.RunUntil(() => dialog.transform.Find("mainText").GetComponent<FrontlineText>().text == "Run new item?", 3000));
        Part029Ui.Click(dialog.transform.Find("okBtn"));

        Assert.True(closed);
        Assert.Equal("i-seal", opened.Single().ProcedureIdentifier);
        Assert.True(Player.RunUntil(() => ApplicationConfig.ActiveProject?.ProjectIdentifier == "p-pumps", 3000));
    }

    [Fact]
    public void ProcedureListPanel_ListsTheProjectsProceduresAndOpensTheOnePicked()
    {
        Player.Reset();
        Transform canvas = Part029Ui.NewCanvas();
        SELVEVIK.Static.ApplicationConfig.ProjectProcedures = new List<Procedure>
        {
            new Procedure { ProcedureIdentifier = "i-seal", ProcedureName = "Replace the pump seal", ProcedureTags = "pump,seal" },
            new Procedure { ProcedureIdentifier = "i-valve", ProcedureName = "Valve check", ProcedureTags = "valve" }
        };
        var assets = new Part029Assets();
        GameObject panelObject = Part029Ui.Widget<RectTransform>("Procedure List", canvas).gameObject;
        panelObject.SetActive(false);
        var panel = assets.Wire(panelObject.AddComponent<ProcedureListPanel>());
        panel.SearchInputField = Part029Ui.Widget<UnityEngine.UI.InputField>("Search", panelObject.transform);
        var item = Part029Ui.Widget<RuntimeProcedureItem>("Item", Part029Ui.Widget<RectTransform>("Items", panelObject.transform));
        item.ProNameHolder = Part029Ui.Widget<UnityEngine.UI.Text>("Name", item.transform);
        item.ProTagsHolder = Part029Ui.Widget<UnityEngine.UI.Text>("Tags", item.transform);
        item.gameObject.SetActive(false);
        panel.ItemPrefab = item.gameObject;
        panelObject.SetActive(true);
        Player.Step();
        var opened = new List<Procedure>();
        ((Frontline.ScriptableData.Events.ScriptableEvent<Procedure>)assets.ByName["openProcedureEvent"]).Event += opened.Add;

        panel.OpenPanel();
        panel.PopulateList();
        panel.SearchInputField.text = "VALVE";
        panel.OnSearchChanged();
        RuntimeProcedureItem shown = panel.AllProcedureItems.Single(p => p.gameObject.activeSelf);
        Assert.Equal("Tags:valve", shown.ProTagsHolder.text);
        panel.OnProcedureSelected(shown);

        Assert.Equal("i-valve", opened.Single().ProcedureIdentifier);
        Assert.False(panel.IsPanelOpen);
    }

    /// <summary>
    /// The animation builder's part options: what is set for a part reaches every move and
    /// highlight of that part in the interaction being edited, and is read back from them.
    /// </summary>
    [Fact]
    public void PartsOptionsService_KeepsAPartsOptionsInTheInteractionBeingEdited()
    {
        Player.Reset();
        var service = new Part029Assets().Wire(ScriptableObject.CreateInstance<PartsOptionsService>());
        var part = new SELVEVIK.Tools.SerializedGameobject { guid = "part-impeller" };
        var other = new SELVEVIK.Tools.SerializedGameobject { guid = "part-housing" };
        var compound = new InteractionCompoundData();
        compound.interactionsData.Add(new InteractionMoveData { target = part });
        compound.interactionsData.Add(new InteractionHighlightData { target = part });
        compound.interactionsData.Add(new InteractionMoveData { target = other });
        Get<Frontline.ScriptableData.Variables.ScriptableVariable<InteractionCompoundData>>(service, "currentInteractionCompoundData").Value = compound;

        service.SetPartOptionData(new PartOptionData { PartGuid = "part-impeller", CanBeActivator = false, IsShowBreadcrumbs = false, HighlightOverrideColor = Color.red });
        PartOptionData read = service.GetPartOptionData("part-impeller");

        Assert.Equal((false, false, Color.red), (read.CanBeActivator, read.IsShowBreadcrumbs, read.HighlightOverrideColor));
        Assert.True(service.GetPartOptionData("part-housing").CanBeActivator);
    }
}
