using System;
using System.Collections.Generic;
using System.Linq;
using Backend;
using Object = UnityEngine.Object;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037: the digital twin viewer's own UI, in the twin scene the start builds (loaded over the
/// main menu): the main menu's panel toggles, the corner buttons, the tools panel, extract mode, the
/// twin's editor buttons, the help panel, the AR/VR switch and the subsystem exit. The
/// test loads the scenes as the program does, then clicks and presses keys as the user.
/// </summary>
public class Part037DigitalTwinViewerTests : IDisposable
{
    private BackendHost backend;

    public void Dispose()
    {
        backend?.Dispose();
        Player.Reset();
    }

    /// <summary>The twin scene over the main menu, signed in to the backend's stand-in as Ana of acme.</summary>
    private void LoadTwinSignedIn()
    {
        LoadTwinScene();
        backend = StartBackend();
        ApplicationConfig.ServerEndPoint = backend.Address;
        ApplicationConfig.ActiveDomain = "acme";
        ApplicationConfig.RuntimeWorkspace = new Workspace("acme");
        bool? signedIn = null;
        LoginNetworkManager.Login("ana@acme.test", "ana-pass-1").Then(ok => signedIn = ok).Fail(_ => signedIn = false);
        Assert.True(Player.RunUntil(() => signedIn != null, 1200) && signedIn == true);
    }

    private JObject Stored(string list, string id) =>
        backend.Store.Find(list, item => Store.Is(item, "ProcedureIdentifier", id));

    private static ScriptableVariable<bool> Flag(string name) => Program.Asset<ScriptableVariable<bool>>(name);

    private static T Find<T>() where T : Object => Object.FindObjectOfType<T>(true);


    private static void Press(KeyCode key)
    {
        Player.PressKey(key);
        Player.Step();
        Player.ReleaseKey(key);
        Player.Step();
    }

    /// <summary>A part of the twin's model: a box the pointer can hit, with its parts-list holder.</summary>
    private static InteractableObjectHolder Part(string name, Vector3 position)
    {
        var part = new GameObject(name);
        part.transform.position = position;
        part.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one) };
        part.AddComponent<MeshRenderer>();
        part.AddComponent<BoxCollider>();
        part.AddComponent<InteractableObject>().ObjectData.GameobjectGUID = name;
        return InteractableObjectHolder.CreateHolderFromInteractableObject(part.transform);
    }

    [Fact]
    public void MainMenu_TheToggleOpensThePartsList_EscapeClosesIt_ItsHotkeyOpensIt_AndAResetRedrawsTheMenu()
    {
        LoadTwinScene();
        var menu = Find<DigitalTwinMainMenuViewer>();
        var partsCatalog = Get<FrontlineButton>(menu, "partsCatalogToggle");
        var hotSpots = Get<FrontlineButton>(menu, "hotSpotsToggle");
        Flag("supportPartsCatalog").Value = true;
        Assert.True(partsCatalog.gameObject.activeSelf);

        partsCatalog.Click();
        Assert.True(Flag("isPartsListOpen").Value);
        Press(KeyCode.Escape);
        Assert.False(Flag("isPartsListOpen").Value);
        Press(KeyCode.L);
        Assert.True(Flag("isPartsListOpen").Value);

        // A device's hotspots shown without notice come into the menu with the scene's reset.
        Flag("supportHotSpots").SetWithoutNotify(true);
        Assert.False(hotSpots.gameObject.activeSelf);
        Get<FrontlineButton>(Find<DigitalTwinOptionsViewer>(), "resetSceneButton").Click();
        Assert.True(hotSpots.gameObject.activeSelf);
    }

    [Fact]
    public void CornerButtons_OpenTheMoreOptionsPanelAtTheButton_TurnArOn_AndThenOpenTheArPanel()
    {
        LoadTwinScene();
        var buttons = Find<DigitalTwinMainButtonsViewer>();
        FrontlineButton more = Get<FrontlineButton>(buttons, "moreOptionsButton");
        FrontlineButton ar = Get<FrontlineButton>(buttons, "arToggle");
        var opened = new List<RectTransform>();
        Program.Asset<ScriptableEvent<RectTransform>>("openMoreOptionsPanelEvent").Event += opened.Add;
        Program.Asset<ScriptableEvent<RectTransform>>("openArPanelEvent").Event += opened.Add;

        more.Click();
        Assert.Same(more.transform, opened.Single());
        // The AR/VR switch finds no AR here; a device that has it shows the AR button.
        Assert.False(ar.gameObject.activeSelf);
        Flag("supportAR").Value = true;
        Assert.True(ar.gameObject.activeSelf);

        ar.Click();
        Assert.True(Flag("isAROpen").Value);
        Assert.True(Player.RunUntil(() => SELVEVIK.RuntimeManagment.VR.RuntimeXrManager.Instance.IsArActive, 3000));
        ar.Click();
        Assert.Same(ar.transform, opened.Last());
    }

    [Fact]
    public void ToolsPanel_TheTogglesPickTheTool_ExtractModeFallsBackToSelection_AndResetAsksToResetTheMovedParts()
    {
        LoadTwinScene();
        var panel = Find<DigitalTwinToolsPanelViewer>();
        var tool = Program.Asset<ScriptableVariable<int>>("currentTool");
        int resets = 0;
        Program.Asset<ScriptableEvent>("onResetEditedParts").Event += () => resets++;
        Assert.True(panel.gameObject.activeSelf);

        Get<FrontlineButton>(panel, "moveToolToggle").Click();
        Assert.Equal(1, tool.Value);
        Get<FrontlineButton>(panel, "rotateToolToggle").Click();
        Assert.Equal(2, tool.Value);
        Assert.False(Get<FrontlineButton>(panel, "moveToolToggle").isOn);

        Get<FrontlineButton>(panel, "extractModeToggle").Click();
        Assert.True(Flag("isExtractModeActive").Value);
        Assert.Equal(0, tool.Value);

        Assert.False(Get<FrontlineButton>(panel, "resetButton").interactable);
        Flag("isPartsMoved").Value = true;
        Get<FrontlineButton>(panel, "resetButton").Click();
        Assert.Equal(1, resets);
    }

    [Fact]
    public void ExtractMode_APartDraggedOnThePlaneFacingTheCameraMoves_AndUndoPutsItBack()
    {
        LoadTwinScene();
        InteractableObjectHolder pump = Part("pump", new Vector3(0, 0, 5));
        Player.Step();
        Camera camera = Camera.main;
        Vector2 onPump = camera.WorldToScreenPoint(pump.GameObjectRef.transform.position);

        Press(KeyCode.X);
        Assert.True(Flag("isExtractModeActive").Value);
        Player.SetMouse(onPump);
        Player.PressMouseButton(0);
        Player.Step();
        Assert.True(Flag("blockCameraMovement").Value);
        Player.SetMouse(onPump + new Vector2(40, 0));
        Player.Step();
        Player.ReleaseMouseButton(0);
        Assert.True(Player.RunUntil(() => Flag("isPartsMoved").Value, 3000));

        Vector3 moved = pump.GameObjectRef.transform.position;
        Assert.True(moved.x > 0.1f);
        Assert.Equal(5f, camera.WorldToScreenPoint(moved).z, 3);
        Assert.False(Flag("blockCameraMovement").Value);

        UndoRedoManager.Instance.Undo();
        Assert.Equal(new Vector3(0, 0, 5), pump.GameObjectRef.transform.position);
        Assert.False(Flag("isPartsMoved").Value);
    }

    [Fact]
    public void SelectionBridge_PartsAskedForBySomeoneElseAreSelected_AndTheirObjectsAndMaterialsArePublished()
    {
        LoadTwinScene();
        InteractableObjectHolder pump = Part("pump", Vector3.zero);
        Part("valve", Vector3.right * 2);
        Player.Step();
        var selected = Program.Asset<ScriptableVariable<Dictionary<string, GameObject>>>("selectedPartsGameObject");

        Program.Asset<ScriptableEvent<List<string>>>("requestPartsSelectedEvent").Event.Invoke(new List<string> { "pump" });
        Assert.Same(pump.GameObjectRef, selected.Value.Single(entry => entry.Key == "pump").Value);
        Assert.Contains("pump", Program.Asset<ScriptableVariable<Dictionary<string, List<Material>>>>("selectedPartsMaterials").Value.Keys);

        Program.Asset<ScriptableEvent<List<string>>>("requestPartsSelectedEvent").Event.Invoke(new List<string> { "valve" });
        Assert.Equal(new[] { "valve" }, selected.Value.Keys);
    }

    [Fact]
    public void ExportPanel_OpensFromThePartsListsOptions_CountsTheSelectedParts_AndOffersTheImportWhileTheCatalogIsEdited()
    {
        LoadTwinScene();
        Part("pump", Vector3.zero);
        Part("valve", Vector3.right * 2);
        Player.Step();
        Program.Asset<ScriptableEvent<List<string>>>("requestPartsSelectedEvent").Event.Invoke(new List<string> { "pump" });
        Player.RunFrames(2);
        var panel = Find<ExportImportPanelViewer>();
        Assert.False(Get<GameObject>(panel, "exportImportPanel").activeSelf);
        Flag("isEditingPartsCatalog").Value = true;

        Get<FrontlineButton>(Find<SELVEVIK.Lists.SceneObjects.SceneObjectsListManager>(), "moreOptionsButton").Click();
        Player.RunFrames(2);
        Object.FindObjectsOfType<ContextMenuItemViewer>().Single(item => item.name == "Open data exchanger Option").GetComponentInChildren<FrontlineButton>().Click();
        Assert.True(Get<GameObject>(panel, "exportImportPanel").activeSelf);
        FrontlineButton exportSelected = Get<FrontlineButton>(panel, "exportSelectedButton");
        Assert.Equal("Export selected parts (1)", exportSelected.textRef.text);
        Assert.True(exportSelected.interactable);
        Assert.True(Get<GameObject>(panel, "importPanel").activeSelf);

        int imports = 0;
        Program.Asset<ScriptableEvent>("OnImportClickedEvent").Event += () => imports++;
        Get<FrontlineButton>(panel, "importButton").Click();
        Assert.Equal(1, imports);
        Get<FrontlineButton>(panel, "clicksBlocker").Click();
        Assert.False(Get<GameObject>(panel, "exportImportPanel").activeSelf);
    }

    [Fact]
    public void ArVr_AskingForVrWithoutADeviceSaysSoAndStaysOff()
    {
        LoadTwinScene();
        Assert.False(Flag("supportVR").Value);

        Flag("isVROpen").Value = true;
        Assert.False(Flag("isVROpen").Value);
        Assert.Contains(MaterialUI.ToastManager.Toasts, toast => toast.content.StartsWith("No VR device found"));
    }

    [Fact]
    public void GeneralUi_HidesWhileArIsPlaced_AndTheSubsystemExitShowsInASubsystemAndLeavesIt()
    {
        LoadTwinScene();
        var group = Find<DigitalTwinGeneralUIViewer>().GetComponent<CanvasGroup>();
        Flag("isPlacingAr").Value = true;
        Assert.Equal((0f, false), (group.alpha, group.blocksRaycasts));
        Flag("isPlacingAr").Value = false;
        Assert.Equal((1f, true), (group.alpha, group.blocksRaycasts));

        var exit = Get<FrontlineButton>(Find<ExitSubsytemsController>(), "exitSubsystemButton");
        var exits = new List<bool>();
        Program.Asset<ScriptableEvent<bool>>("exitSubsystemEvent").Event += exits.Add;
        Flag("isNoDeviceOpen").Value = true;
        Assert.False(exit.gameObject.activeSelf);
        Flag("isNoDeviceOpen").Value = false;
        exit.Click();
        Assert.Equal(new[] { true }, exits);
    }

    [Fact]
    public void HelpPanel_OpensOnItsFirstAllowedTab_ATabShowsItsPanel_AndEscapeClosesIt()
    {
        LoadTwinScene();
        var help = Find<DigitalTwinHelpPanelViewer>();
        var tabs = Get<List<DigitalTwinHelpPanelViewer.ButtonPanelPair>>(help, "otherButtonPanelPairs");
        Assert.False(help.gameObject.activeSelf);

        Flag("isHelpPanelOpen").Value = true;
        Assert.True(help.gameObject.activeSelf);
        Assert.True(tabs[0].button.isOn && tabs[0].panel.activeSelf);
        Assert.False(tabs[1].button.gameObject.activeSelf);

        Press(KeyCode.Escape);
        Assert.False(help.gameObject.activeSelf);
        Assert.False(Flag("isHelpPanelOpen").Value);

        // In the twin's editor its tab is offered too.
        Flag("isDigitalTwinEditorOpen").Value = true;
        Flag("isHelpPanelOpen").Value = true;
        tabs[1].button.Click();
        Assert.True(tabs[1].panel.activeSelf);
    }

    [Fact]
    public void FullscreenMedia_ShowsWhileFullscreen_AndASecondClickSoonAfterLeavesIt()
    {
        LoadTwinScene();
        var viewer = Find<FullscreenMediaViewer>();
        var fullscreen = Flag("isMediaInFullscreenVariable");
        fullscreen.Value = true;
        Assert.True(Get<GameObject>(viewer, "contentHolder").activeSelf);

        var click = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = viewer.GetComponent<RectTransform>().position };
        Player.RunFrames(300);
        viewer.OnPointerClick(click);
        Assert.True(fullscreen.Value);
        Player.RunFrames(30);
        viewer.OnPointerClick(click);
        Assert.False(fullscreen.Value);
        Assert.False(Get<GameObject>(viewer, "contentHolder").activeSelf);
    }

    [Fact]
    public void Procedures_TheTwinsProceduresAreListedUnderTheirFolders_AndPickingOneSelectsItAndClosesThePanel()
    {
        LoadTwinSignedIn();
        var selected = new List<Procedure>();
        Program.Asset<ScriptableEvent<Procedure>>("procedureSelectedEvent").Event += selected.Add;
        var list = Find<DigitalTwinProceduresList>();

        Program.Asset<ScriptableVariable<Procedure>>("activeDigitalTwin").Value = new Procedure { ProcedureIdentifier = "i-twin", ProjectRef = "p-pumps" };
        Program.Asset<ScriptableVariable<Project>>("activeProject").Value = new Project { ProjectIdentifier = "p-pumps" };
        Assert.True(Player.RunUntil(() => list.GetItems().Length > 0 && !Flag("isFetchingProcedures").Value, 3000));
        Flag("isProceduresPanelOpen").Value = true;
        Player.RunFrames(3);
        Assert.Equal(new[] { "Daily checks" }, list.GetItems().Select(item => item.Name));

        DigitalTwinProcedureItemViewer folder = list.GetComponentsInChildren<DigitalTwinProcedureItemViewer>().Single();
        Get<FrontlineButton>(folder.GetComponentInParent<RecyclableItemHolderViewer>(), "backgroundButton").Click();
        Player.RunFrames(3);
        Assert.Equal(new[] { "Daily checks", "Replace the pump seal" }, list.GetItems().Select(item => item.Name));

        DigitalTwinProcedureItemViewer seal = list.GetComponentsInChildren<DigitalTwinProcedureItemViewer>().Single(item => item.name == "Replace the pump seal");
        Get<FrontlineButton>(seal.GetComponentInParent<RecyclableItemHolderViewer>(), "backgroundButton").Click();
        Assert.Equal("i-seal", selected.Single().ProcedureIdentifier);
        Assert.False(Flag("isProceduresPanelOpen").Value);
    }

    [Fact]
    public void Editor_SavingUploadsTheThumbnailThenTheTwinWithIt_AndPublishingReloadsTheTwinAsPublished()
    {
        LoadTwinSignedIn();
        int saved = 0, published = 0;
        Program.Asset<ScriptableEvent>("digitalTwinComponentSaveFinishedEvent").Event += () => saved++;
        Program.Asset<ScriptableEvent>("digitalTwinPublishSuccessEvent").Event += () => published++;
        var twin = Program.Asset<ScriptableVariable<Procedure>>("activeDigitalTwin");
        twin.Value = new Procedure { ProcedureIdentifier = "i-twin", ProcedureName = "Pump digital twin", ProjectRef = "p-pumps", ProcedureType = ProcedureTypeEnum.Fusion, IsNewDigitalTwin = true };
        Program.Asset<ScriptableVariable<ThreeDSettingsData>>("activeDigitalTwinThreeDSettings").Value = new ThreeDSettingsData();

        // The editor's save button starts the save; the settings' step of it uploads and sends the twin.
        int pressed = 0;
        Program.Asset<ScriptableEvent>("onSaveChangesButtonPressedEvent").Event += () => pressed++;
        Get<FrontlineButton>(Find<DigitalTwinEditorViewer>(), "saveChangesButton").Click();
        Assert.Equal(1, pressed);
        Program.Asset<ScriptableEvent>("digitalTwinChangeThumbnailEvent").Event.Invoke();
        Program.Asset<ScriptableEvent>("digitalTwinEditorSaveComponentEvent").Event.Invoke();
        Assert.True(Player.RunUntil(() => saved == 1, 3000));
        string cover = (string)Stored("items", "i-twin")["coverImg"];
        Assert.False(string.IsNullOrEmpty(cover));
        Assert.NotNull(backend.Store.Find("files", file => Store.Is(file, "FileId", cover)));

        Program.Asset<ScriptableEvent<string, string>>("requestItemPublishEvent").Event.Invoke("2", "New thumbnail");
        Assert.True(Player.RunUntil(() => published == 1, 3000));
        Assert.Equal(cover, (string)Stored("published", "i-twin")["coverImg"]);
        Assert.False(twin.Value.IsNewDigitalTwin);
        Assert.Equal("2", twin.Value.CurrentVersion);
    }

    [Fact]
    public void EditorHistory_TheUndoAndRedoStepsComeBackWhenTheEditorIsOpenedAgain()
    {
        LoadTwinScene();
        var service = Program.Asset<DigitalTwinEditorUndoRedoService>("digitalTwinEditorUndoRedoService");
        UndoRedoManager history = UndoRedoManager.Instance;
        var done = new List<string>();
        void Edit(string name) => new GenericActionCommand().OnDo(() => done.Add(name)).OnUndo(() => done.Remove(name)).Execute();
        Edit("move pump");
        Assert.True(Player.RunUntil(() => history.CanUndo, 3000));
        Edit("hide valve");
        Assert.True(Player.RunUntil(() => done.Count == 2, 3000));
        history.Undo();

        // Closing the editor keeps its history; the scene's history is cleared meanwhile.
        service.StoreCommands();
        UndoRedoManager.TryToClear();
        done.Clear();
        service.RestoreCommands();

        Assert.True(Player.RunUntil(() => done.Count == 1, 3000));
        Assert.Equal(new[] { "move pump" }, done);
        Assert.True(Player.RunUntil(() => history.CanRedo, 3000));
        history.Redo();
        Assert.Equal(new[] { "move pump", "hide valve" }, done);
    }

    /// <summary>
    /// The twin's exit for a guest (as the guest login leaves the session) who opened a twin of
    /// another workspace: the exit clears the session's twin and gives the guest back the guest
    /// workspace.
    /// </summary>
    [Fact]
    public void Exit_ClearsTheSessionsTwin_AndGivesAGuestBackTheGuestWorkspace()
    {
        using var session = new StartSession();
        session.SignIn();
        Program.Asset<ScriptableVariable<Workspace>>("guestWorkspace").Value = new Workspace("demo");
        Flag("wasLoggedInAsAGuest").Value = true;
        foreach (string card in new[] { "Pump maintenance", "Pump digital twin" })
        {
            KnowledgeBaseItemViewer Card() => Object.FindObjectsOfType<KnowledgeBaseItemViewer>()
                .FirstOrDefault(item => item.GetComponentsInChildren<FrontlineText>(true).First(text => text.name == "itemName").text == card);
            Assert.True(Player.RunUntil(() => Card() != null, 3000));
            StartSession.Click(Card().transform.Find("backgroundButton"));
        }
        Assert.True(Player.RunUntil(() => GameObject.Find("Housing") != null, 3000));
        Assert.NotNull(Program.Asset<ScriptableVariable<Procedure>>("activeDigitalTwin").Value);
        var workspaces = new List<string>();
        Program.Asset<ScriptableVariable<Workspace>>("activeWorkspace").OnValueChanged += workspace => workspaces.Add(workspace.Name);

        StartSession.Click(Find<DigitalTwinMainMenuViewer>().GetComponentsInChildren<FrontlineButton>(true).Single(button => button.name == "exitButton"));

        Assert.True(Player.RunUntil(() => !SceneManager.GetSceneByName(Program.DigitalTwinViewerSceneName).isLoaded, 3000));
        Assert.Null(Program.Asset<ScriptableVariable<Procedure>>("activeDigitalTwin").Value);
        Assert.False(Flag("isDigitalTwinOpen").Value);
        Assert.False(ApplicationConfig.Is3DActive);
        Assert.Equal("demo", workspaces.First());
    }
}
