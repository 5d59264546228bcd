using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>
/// Part 037's digital twin runtime, in the twin scene as its start builds it: the orbit camera,
/// the model's parts with their zero state, hiding and showing through the undoable commands, the
/// devices and their locations, the parts tree.
/// </summary>
public class Part037TwinRuntimeTests
{
    /// <summary>The global variables the twin scene's scripts look up by name.</summary>
    internal static ScriptableObject[] TwinGlobals()
    {
        var block = ScriptableObject.CreateInstance<Frontline.ScriptableData.ScriptableBoolVariable>();
        block.name = "Block Camera Movement";
        var procedureOpen = ScriptableObject.CreateInstance<Frontline.ScriptableData.ScriptableBoolVariable>();
        procedureOpen.name = "Is Procedure Open Variable";
        var score = ScriptableObject.CreateInstance<Frontline.ScriptableData.Variables.ScriptableIntVariable>();
        score.name = "Active Procedure Score";
        return new ScriptableObject[] { block, procedureOpen, score, Part037Host.NamedVariable("Main Model Start Position", Vector3.zero),
            Part037Host.NamedVariable("Active Digital Twin Id", "dt-pump"), Part037Host.NamedVariable("Is XRay On Variable", false), Part037Host.NamedVariable("Is XRay Device", false) };
    }

    /// <summary>The orbit rig: its pivot at the origin with the view camera ten units behind it.</summary>
    private static SELVEVIK.RuntimeManagment.camera NewCameraRig()
    {
        Player.SetScreen(800, 600);
        var pivot = new GameObject("Camera Rig");
        pivot.SetActive(false);
        var view = new GameObject("Main Camera") { tag = "MainCamera" };
        view.transform.SetParent(pivot.transform, false);
        view.transform.localPosition = new Vector3(0, 0, -10);
        var rig = pivot.AddComponent<SELVEVIK.RuntimeManagment.camera>();
        rig.MainCamera = view.AddComponent<Camera>();
        rig.LayerMaskOptions = new LayerMask[0];
        rig.ClearFlagsOption = new CameraClearFlags[0];
        rig.ZoomGraph = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        rig.zoom_speed = 1;
        rig.turnspeed = 5;
        rig.yawspeed = 5;
        rig.rightMouseMoveLimit = 1;
        rig.canmove = true;
        Part037Host.WireAssets(rig);
        pivot.SetActive(true);
        return rig;
    }

    [Fact]
    public void TheCameraZoomsWithTheWheel_OrbitsWithTheLeftButton_PansWithTheRight_AndFliesToALocation()
    {
        using var host = new Part037Host(false, TwinGlobals);
        var rig = NewCameraRig();
        Transform view = rig.MainCamera.transform;
        Player.SetMouse(new Vector2(400, 300));
        Player.Step();
        Assert.True(rig.canmove);

        Player.Scroll(new Vector2(0, 5));
        Player.RunFrames(20);
        Assert.True(view.localPosition.z > -10 && view.localPosition.z < -1, "zoomed in: " + view.localPosition.z);

        Player.PressMouseButton(0);
        Player.Step();
        Player.SetMouse(new Vector2(500, 300));
        Player.RunFrames(3);
        Player.ReleaseMouseButton(0);
        Player.RunFrames(20);
        Assert.NotEqual(0f, rig.transform.eulerAngles.y);
        Assert.Equal(Vector3.zero, rig.transform.position);

        Player.PressMouseButton(1);
        Player.Step();
        Player.SetMouse(new Vector2(400, 400));
        Player.RunFrames(10);
        Player.ReleaseMouseButton(1);
        Player.Step();
        Assert.NotEqual(Vector3.zero, rig.transform.position);

        bool arrived = false;
        rig.MoveToLocation(new Vector3(2, 1, 0), new Vector3(20, 90, 0), 3, 0.5f, true, () => arrived = true);
        Assert.False(rig.canmove);
        Assert.True(Player.RunUntil(() => arrived, 3000));
        Assert.Equal(new Vector3(2, 1, 0), rig.transform.position);
        Assert.Equal(-3f, view.localPosition.z, 3);
        Assert.True(rig.canmove);
    }

    /// <summary>A part of the model: a unit cube with its own material, under its parent.</summary>
    internal static GameObject Part(string name, Transform parent, Vector3 position)
    {
        var part = new GameObject(name);
        part.transform.SetParent(parent, false);
        part.transform.localPosition = position;
        part.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, 0.5f) } };
        part.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = name };
        return part;
    }

    [Fact]
    public void TheModelsZeroStateIsCaptured_AndAResetPutsMovedHiddenRepaintedPartsBack()
    {
        using var host = new Part037Host(false, TwinGlobals);
        var model = new GameObject("Pump");
        Transform housing = Part("Housing", model.transform, Vector3.zero).transform;
        Transform seal = Part("Seal", housing, new Vector3(0, 1, 0)).transform;
        Material sealMaterial = seal.GetComponent<MeshRenderer>().sharedMaterial;
        var zero = Part037Host.Add<ZeroStateManager>("Zero State", ("ResetOnStart", false));
        zero.transform.SetParent(null);
        model.transform.SetParent(zero.transform, false);
        zero.RuntimeSetup();
        Player.Step();
        Assert.Equal(new[] { "Zero State", "Pump", "Housing", "Seal" }, zero.AllChildInteractableObject.Select(io => io.name));
        Assert.NotNull(seal.GetComponent<MeshCollider>());
        Assert.Same(zero, ZeroStateManager.ActiveZeroStateManager);

        seal.localPosition = new Vector3(3, 0, 0);
        seal.localEulerAngles = new Vector3(0, 45, 0);
        seal.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "X-Ray" };
        seal.GetComponent<MeshRenderer>().enabled = false;
        seal.gameObject.layer = 9;
        housing.gameObject.SetActive(false);

        ZeroStateManager.ResetAllStates();
        Assert.True(housing.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 1, 0), seal.localPosition);
        Assert.Equal(Vector3.zero, seal.localEulerAngles);
        Assert.Same(sealMaterial, seal.GetComponent<MeshRenderer>().sharedMaterial);
        Assert.True(seal.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(0, seal.gameObject.layer);
        Assert.True(seal.GetComponent<InteractableObject>().TestState());
    }

    /// <summary>The twin scene with a pump model: its parts, zero state, managers and parts tree.</summary>
    internal sealed class Twin
    {
        public SELVEVIK.RuntimeManagment.camera Rig;
        public RuntimeSceneManager Runtime;
        public ZeroStateManager Zero;
        public Transform Model, Housing, Impeller, Seal;
        public ShowInPartsListManager Parts;
        public SELVEVIK.Lists.SceneObjects.SceneObjectsListManager Tree;
        public SceneObjectsLoader Loader;
    }

    private static FrontlineButton Button(string name, Transform parent)
    {
        return TestHost.Child(name, parent).AddComponent<FrontlineButton>();
    }

    /// <summary>A parts tree row as the list holds its template, inactive under it.</summary>
    private static RectTransform TreeRow(SELVEVIK.Lists.SceneObjects.SceneObjectsListManager tree)
    {
        GameObject row = TestHost.Child("Part Row", tree.transform, false);
        var item = row.AddComponent<SELVEVIK.Lists.SceneObjects.SceneObjectListItem>();
        item.SceneObjectsListManagerRef = tree;
        item.OpenIcon = Button("Open", row.transform).gameObject;
        item.CloseIcon = Button("Close", row.transform).gameObject;
        item.GroupIcon = TestHost.Child("Group", row.transform);
        item.collapseButton = Button("Collapse", row.transform);
        item.HighlightedToggle = Button("Highlighted", row.transform);
        item.visibilityToggle = Button("Visible", row.transform);
        Part037Host.Set(item.visibilityToggle, "isToggle", true);
        item.visibilityToggle.isOn = true;
        Part037Host.Set(item, "locateButton", Button("Locate", row.transform));
        item.ItemName = TestHost.Child("Name", row.transform).AddComponent<TMPro.TextMeshProUGUI>();
        item.HorizontalLayoutGroupRef = row.AddComponent<UnityEngine.UI.HorizontalLayoutGroup>();
        Part037Host.Set(item, "itemBackgroundImage", row.AddComponent<FrontlineImage>());
        Part037Host.Set(item, "canvasGroup", row.AddComponent<CanvasGroup>());
        return row.GetComponent<RectTransform>();
    }

    internal static Twin NewTwin()
    {
        TestHost.NewThemeManager();
        var highlights = ScriptableObject.CreateInstance<HighlightManager>();
        Part037Host.WireAssets(highlights);
        Player.AddResource("Settings/Highlight Manager", highlights);
        new GameObject("Undo Redo Manager").AddComponent<UndoRedoManager>();
        var twin = new Twin { Rig = NewCameraRig() };
        Part037Host.Scene<SELVEVIK.RuntimeManagment.VR.RuntimeXrManager>("XR Manager");
        twin.Runtime = Part037Host.Scene<RuntimeSceneManager>("Runtime Scene Manager", ("MainCamera", twin.Rig), ("ActiveCamera", twin.Rig));

        twin.Zero = Part037Host.Add<ZeroStateManager>("Pump", ("ResetOnStart", false));
        twin.Model = twin.Zero.transform;
        twin.Housing = Part("Housing", twin.Model, Vector3.zero).transform;
        twin.Impeller = Part("Impeller", twin.Housing, new Vector3(0, 0, 1)).transform;
        twin.Seal = Part("Seal", twin.Housing, new Vector3(0, 1, 0)).transform;
        twin.Zero.RuntimeSetup();
        var dummy = new GameObject("Camera Dummy").AddComponent<Camera>().gameObject;
        Part037Host.Add<UIData>("UI Data", ("SceneData", new UIData.SceneDataContainer { MainModel = twin.Model.gameObject, CameraDummy = dummy }));

        var menu = new GameObject("Right Click Menu", typeof(RectTransform));
        menu.SetActive(false);
        Part037Host.FillViews(menu.AddComponent<ShowInPartsListUIController>());
        menu.SetActive(true);
        twin.Parts = Part037Host.SceneWithViews<ShowInPartsListManager>("Show In Parts List", ("rightClickMenu", menu.GetComponent<ShowInPartsListUIController>()),
            ("HighlightMaterial", new Material(Shader.Find("Standard")) { name = "Highlight" }));
        var panel = new GameObject("Parts Tree", typeof(RectTransform));
        panel.SetActive(false);
        twin.Tree = panel.AddComponent<SELVEVIK.Lists.SceneObjects.SceneObjectsListManager>();
        twin.Tree.Parameters.Content = TestHost.Child("Content", panel.transform).GetComponent<RectTransform>();
        twin.Tree.Parameters.ItemPrefab = TreeRow(twin.Tree);
        Part037Host.Set(twin.Tree, "SearchField", TestHost.Child("Search", panel.transform).AddComponent<TMPro.TMP_InputField>());
        FrontlineButton clearSearch = Button("Clear Search", panel.transform);
        clearSearch.iconRef = TestHost.Child("Icon", clearSearch.transform).AddComponent<FrontlineIcon>();
        Part037Host.Set(twin.Tree, "clearSearchButton", clearSearch);
        Part037Host.Set(twin.Tree, "AnimationBuilderDoneButton", Button("Done", panel.transform));
        Part037Host.WireAssets(twin.Tree);
        Part037Host.NewEvents(twin.Tree);
        Part037Host.FillViews(twin.Tree);
        panel.SetActive(true);
        var greyOut = ScriptableObject.CreateInstance<InteractableObjectMaterialImplementation>();
        Part037Host.Set(greyOut, "grayedOutMaterial", new Material(Shader.Find("Standard")) { name = "Grayed Out" });
        Part037Host.Scene<SELVEVIK.Runtime.SearchSettings.ContextualFilteringController>("Contextual Filtering",
            ("currentSearchSettingsData", Part037Host.Get<object>(twin.Tree, "currentSearchSettingsData")),
            ("unfilteredPartsIDList", Part037Host.Get<object>(twin.Tree, "unfilteredPartsIDList")),
            ("interactableObjectMaterialService", greyOut));
        var catalogPanel = Part037Host.Add<SELVEVIK.Managers.Panelmanager.Panel>("Parts Catalog Panel");
        GameObject editor = TestHost.Child("Custom Interaction Editor", twin.Tree.transform, false);
        var refs = Part037Host.SceneWithViews<SceneRefs>("Scene Refs", ("runtimeSceneManager", twin.Runtime), ("PartsCatalogPanel", catalogPanel), ("camerasHolder", twin.Rig.gameObject),
            ("customInteractionEditor", editor.AddComponent<CustomInteractionEditor>()));
        var menuObject = new GameObject("Parts And Subsystems", typeof(RectTransform));
        menuObject.SetActive(false);
        Part037Host.NewEvents(menuObject.AddComponent<SELVEVIK.Managers.Panelmanager.Panel>());
        menuObject.AddComponent<FrontlineImage>();
        var partsMenu = menuObject.AddComponent<PartsListAndSubsystemsMenu>();
        Part037Host.Set(partsMenu, "partsListPanel", catalogPanel);
        Part037Host.Set(partsMenu, "subSystemsPanel", Part037Host.Add<SELVEVIK.Managers.Panelmanager.Panel>("Subsystems Panel"));
        Part037Host.WireAssets(partsMenu);
        Part037Host.Set(partsMenu, "dragElement", TestHost.Child("Drag", menuObject.transform, false).AddComponent<MinimizerByDrag>());
        Part037Host.FillViews(partsMenu);
        refs.partsListAndSubsystems = partsMenu;
        menuObject.SetActive(true);
        twin.Loader = Part037Host.Scene<SceneObjectsLoader>("Scene Objects Loader", ("SceneObjectsListManager", new List<SELVEVIK.Lists.SceneObjects.SceneObjectsListManager> { twin.Tree }));
        Player.RunFrames(5);
        return twin;
    }

    private static List<string> Rows(Twin twin) =>
        Enumerable.Range(0, twin.Tree.Data.Count).Select(i => twin.Tree.Data[i].GetDisplayName()).ToList();

    private static SELVEVIK.Lists.SceneObjects.SceneObjectListItem Row(Twin twin, string name) =>
        twin.Tree.Parameters.Content.GetComponentsInChildren<SELVEVIK.Lists.SceneObjects.SceneObjectListItem>().Single(row => row.ItemName.text == name);

    [Fact]
    public void ThePartsTreeOpensLevelByLevel_FindsAPartBySearch_HidesItByItsToggle_AndExportsTheListToASpreadsheet()
    {
        using var host = new Part037Host(false, TwinGlobals);
        Twin twin = NewTwin();
        Assert.Equal(new[] { "Pump" }, Rows(twin));
        Row(twin, "Pump").CloseIcon.GetComponent<FrontlineButton>().Click();
        Row(twin, "Housing").CloseIcon.GetComponent<FrontlineButton>().Click();
        Assert.Equal(new[] { "Pump", "Housing", "Impeller", "Seal" }, Rows(twin));

        var search = Part037Host.Get<TMPro.TMP_InputField>(twin.Tree, "SearchField");
        search.text = "sea";
        Player.RunFrames(2);
        Assert.Equal(new[] { "Seal" }, Rows(twin));
        Assert.Equal("Grayed Out", twin.Impeller.GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Equal("Seal", twin.Seal.GetComponent<MeshRenderer>().sharedMaterial.name);
        search.text = "";
        Player.RunFrames(2);
        Assert.Equal(4, twin.Tree.Data.Count);
        Assert.Equal("Impeller", twin.Impeller.GetComponent<MeshRenderer>().sharedMaterial.name);

        Row(twin, "Seal").visibilityToggle.Click();
        Assert.False(twin.Seal.GetComponent<InteractableObject>().HolderRef.IsVisible);
        Assert.False(twin.Seal.GetComponent<Collider>().enabled);
        Assert.True(twin.Impeller.GetComponent<Collider>().enabled);

        Part037Host.Asset<ScriptableVariable<SELVEVIK.Data.Procedure>>(twin.Tree, "activeDigitalTwin").Value = new SELVEVIK.Data.Procedure { ProcedureName = "Pump" };
        Part037Host.Asset<Frontline.ScriptableData.Events.ScriptableEvent>(twin.Tree, "OnExportAllParts").Event.Invoke();
        // The sheet is written, then the desktop's file browser is asked to show its folder: the
        // test stops where the desktop would answer.
        // Named after the twin and the list shown (the parts catalog's or the CAD one).
        string folder = Functions.GetSavedFilesFolder("Data");
        List<string[]> read = null;
        Assert.True(Player.RunUntil(() =>
        {
            string sheet = System.IO.Directory.GetFiles(folder, "Pump * List.xlsx").FirstOrDefault();
            if (read == null && sheet != null)
            {
                PartsListExcelHandler.ImportParts(sheet, rows => read = rows);
            }
            return read != null;
        }, 5000));
        Assert.Equal(5, read.Count);
        Assert.Contains(read, row => row.Contains("Seal"));
    }

    internal static InteractableObjectHolder Holder(Transform part) => part.GetComponent<InteractableObject>().HolderRef;

    [Fact]
    public void APartHiddenFromTheMenuIsUndoneAndRedone_TheCommandsAreExported_AndAnImportStartsFromAResetScene()
    {
        using var host = new Part037Host(false, TwinGlobals);
        Twin twin = NewTwin();
        Row(twin, "Pump").CloseIcon.GetComponent<FrontlineButton>().Click();
        Row(twin, "Housing").CloseIcon.GetComponent<FrontlineButton>().Click();
        Row(twin, "Impeller").SetSelected(true);
        Assert.True(Player.RunUntil(() => twin.Parts.clickedItems.Count == 1, 3000));
        Assert.Equal(new[] { Holder(twin.Impeller) }, twin.Parts.clickedItems);

        var menu = Part037Host.Get<ShowInPartsListUIController>(twin.Parts, "rightClickMenu");
        Part037Host.Get<FrontlineButton>(menu, "hideButton").Click();
        Assert.True(Player.RunUntil(() => !Holder(twin.Impeller).IsVisible, 3000));
        Assert.Equal(29, twin.Impeller.gameObject.layer);
        Assert.True(Holder(twin.Seal).IsVisible);
        UndoRedoManager.Instance.Undo();
        Assert.True(Holder(twin.Impeller).IsVisible);
        Assert.Equal(0, twin.Impeller.gameObject.layer);
        UndoRedoManager.Instance.Redo();
        Assert.False(Holder(twin.Impeller).IsVisible);

        string buffer = System.IO.Path.Combine(host.DataFolder, "commands.json");
        SFB.StandaloneFileBrowser.SavePath = buffer;
        var controller = twin.Runtime.GetComponent<DigitalTwinUndoRedoController>();
        controller.ExportURStackAsJson();
        Assert.Contains("PartClickedCommand", System.IO.File.ReadAllText(buffer));

        Assert.Contains("HidePartsCommand", System.IO.File.ReadAllText(buffer));

        // Outside a room the import resets the scene and replays the clicks the room can resolve.
        SFB.StandaloneFileBrowser.OpenPaths = new[] { buffer };
        controller.ImportURStackAsJson();
        Player.RunFrames(3);
        Assert.True(Holder(twin.Impeller).IsVisible);
    }

    /// <summary>A device's location: its camera target and distance.</summary>
    private static Device.Location Location(string name, Vector3 target, float distance)
    {
        return new Device.Location { Name = name, Position = new GameObject(name + " Target") { transform = { position = target } }, ZDistance = distance, CameraSpeedTime = 0.2f,
            OnMoveToLocation = new UnityEngine.Events.UnityEvent(), OnMoveFromLocation = new UnityEngine.Events.UnityEvent() };
    }

    [Fact]
    public void EnteringASubsystemFliesToItAndIsolatesItsParts_AndLeavingItShowsTheWholeModelAgain()
    {
        using var host = new Part037Host(false, TwinGlobals);
        Twin twin = NewTwin();
        var main = twin.Model.gameObject.AddComponent<Device>();
        main.MainLocation = Location("Overview", Vector3.zero, 10);
        var cartridge = Part037Host.Add<Device>("Seal Cartridge", ("DeviceElements", new List<GameObject> { twin.Seal.gameObject }), ("IsolateOnEnter", true),
            ("MainLocation", Location("Seal", new Vector3(0, 1, 0), 2)));
        UIData.Instance.SceneData.MainDevice = main;
        main.SubDevices = new List<Device> { cartridge };
        var entered = new List<string>();
        cartridge.OnDeviceEnter.AddListener(() => entered.Add("entered"));
        var subsystems = Part037Host.Scene<SubSystemsManager>("Sub Systems Manager");
        Player.RunFrames(2);
        var active = Part037Host.Asset<ScriptableVariable<Device>>(subsystems, "activeDevice");
        Assert.Same(main, active.Value);
        Assert.True(Part037Host.Asset<ScriptableVariable<bool>>(subsystems, "supportSubSystems").Value);

        Part037Host.Asset<Frontline.ScriptableData.Events.ScriptableEvent<Device, bool>>(subsystems, "onSubSystemStateChanged").Event.Invoke(cartridge, true);
        Assert.Same(cartridge, active.Value);
        // The camera flies to the subsystem and frames the parts isolated there.
        Assert.True(Player.RunUntil(() => entered.Count == 1 && twin.Rig.canmove, 3000));
        Assert.Equal(twin.Seal.position, twin.Rig.transform.position);
        Assert.InRange(twin.Rig.MainCamera.transform.localPosition.z, -3f, -1f);
        Assert.True(Holder(twin.Seal).IsVisible);
        Assert.False(Holder(twin.Impeller).IsVisible);

        Part037Host.Asset<Frontline.ScriptableData.Events.ScriptableEvent<bool>>(subsystems, "exitSubsystemEvent").Event.Invoke(true);
        Assert.Same(main, active.Value);
        Assert.True(Holder(twin.Impeller).IsVisible);
        Assert.True(Player.RunUntil(() => twin.Rig.transform.position == Vector3.zero, 3000));
    }

    [Fact]
    public void TheTwinSceneTheStartBuildsListsTheLoadedModelsParts_AndHidesOneByItsToggle()
    {
        Player.Reset();
        Player.PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Part037", System.Guid.NewGuid().ToString("N"));
        Program.RegisterScenes();
        // The twin scene is loaded over the main menu, whose managers (the theme among them) it uses.
        UnityEngine.SceneManagement.SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        UnityEngine.SceneManagement.SceneManager.LoadScene(Program.DigitalTwinViewerSceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        Player.RunFrames(2);

        // The twin's loading puts the model in the scene with its zero state, as the importer does.
        var zero = Part037Host.Add<ZeroStateManager>("Pump", ("ResetOnStart", false));
        Part("Housing", zero.transform, Vector3.zero);
        Transform seal = Part("Seal", zero.transform, new Vector3(0, 1, 0)).transform;
        zero.RuntimeSetup();
        Object.FindObjectOfType<SceneObjectsLoader>().GetAllSceneManagers();
        Player.RunFrames(3);
        var tree = Object.FindObjectOfType<SELVEVIK.Lists.SceneObjects.SceneObjectsListManager>();
        tree.Parameters.Content.GetComponentsInChildren<SELVEVIK.Lists.SceneObjects.SceneObjectListItem>().Single().CloseIcon.GetComponent<FrontlineButton>().Click();
        var rows = tree.Parameters.Content.GetComponentsInChildren<SELVEVIK.Lists.SceneObjects.SceneObjectListItem>();
        Assert.Equal(new[] { "Pump", "Housing", "Seal" }, rows.Select(row => row.ItemName.text));

        rows.Single(row => row.ItemName.text == "Seal").visibilityToggle.Click();
        Assert.False(Holder(seal).IsVisible);
    }

    [Fact]
    public void TheDevicesXRayButtonMakesItsCoverAndWhatItHoldsSeeThroughAndTheCoverUnclickable_AndAgainPutsThemBack()
    {
        using var host = new Part037Host(false, TwinGlobals);
        Twin twin = NewTwin();
        twin.Parts.XrayMat = new Material(Shader.Find("Standard")) { name = "X-Ray" };
        Material housing = twin.Housing.GetComponent<MeshRenderer>().sharedMaterial;
        var materials = Part037Host.Add<SELVEVIK.Generic.MaterialManager>("Cover X-Ray", ("GameObjectsFilter", new List<GameObject> { twin.Housing.gameObject }),
            ("Materials", new List<Material>()), ("turnCollidersOff", true));
        Player.Step();

        materials.ToggleXray();
        Player.RunFrames(2);
        Assert.True(materials.IsXrayOn());
        Material seeThrough = twin.Housing.GetComponent<MeshRenderer>().sharedMaterial;
        Assert.NotSame(housing, seeThrough);
        Assert.Equal(materials.Alpha, seeThrough.color.a, 3);
        Assert.False(twin.Housing.GetComponent<Collider>().enabled);
        Assert.Equal(materials.Alpha, twin.Seal.GetComponent<MeshRenderer>().sharedMaterial.color.a, 3);

        materials.ToggleXray();
        Player.RunFrames(2);
        Assert.False(materials.IsXrayOn());
        Assert.Same(housing, twin.Housing.GetComponent<MeshRenderer>().sharedMaterial);
        Assert.True(twin.Housing.GetComponent<Collider>().enabled);
        Assert.Equal("Seal", twin.Seal.GetComponent<MeshRenderer>().sharedMaterial.name);
    }

    [Fact]
    public void ResettingTheScenePutsMovedAndHiddenPartsAndTheCameraBack_AndClearsTheUndoHistory()
    {
        using var host = new Part037Host(false, TwinGlobals);
        Twin twin = NewTwin();
        twin.Seal.localPosition = new Vector3(4, 0, 0);
        twin.Runtime.SetObjectVisibility(twin.Impeller.GetComponent<InteractableObject>(), false);
        twin.Rig.MoveToLocation(new Vector3(3, 0, 0), new Vector3(0, 90, 0), 2, 0);
        UndoRedoManager.Instance.Do(new HideUnselectedCommand(new List<InteractableObjectHolder> { Holder(twin.Seal) }));
        Assert.False(Holder(twin.Impeller).IsVisible);

        var requestReset = Part037Host.Asset<Frontline.ScriptableData.Events.ScriptableEvent<SELVEVIK.Data.ResetSceneConfig>>(twin.Runtime, "requestResetSceneEvent");
        requestReset.Event.Invoke(new SELVEVIK.Data.ResetSceneConfig());
        Player.RunFrames(2);
        Assert.Equal(new Vector3(0, 1, 0), twin.Seal.localPosition);
        Assert.True(Holder(twin.Impeller).IsVisible);
        Assert.Equal(Vector3.zero, twin.Rig.transform.position);
        Assert.Equal(-10f, twin.Rig.MainCamera.transform.localPosition.z, 3);
        Assert.False(UndoRedoManager.Instance.CanUndo);
    }

    [Fact]
    public void TheHotspotTourFliesTheCameraFromLocationToLocationOnItsTimer_TellingEachLocationWhenItIsReachedAndLeft()
    {
        using var host = new Part037Host(false, TwinGlobals);
        Twin twin = NewTwin();
        var visits = new List<string>();
        Device.Location inlet = Location("Inlet", new Vector3(1, 0, 0), 3), outlet = Location("Outlet", new Vector3(-1, 0, 0), 4);
        inlet.OnMoveToLocation.AddListener(() => visits.Add("to inlet"));
        inlet.OnMoveFromLocation.AddListener(() => visits.Add("from inlet"));
        outlet.OnMoveToLocation.AddListener(() => visits.Add("to outlet"));
        var device = Part037Host.Add<Device>("Pump Device", ("DeviceLocations", new[] { inlet, outlet }));
        GameObject hotspot = TestHost.Child("Hotspot", twin.Model, false);
        var tour = Part037Host.SceneWithViews<SELVEVIK.UI.LocationsManager>("Hotspots", ("Prefab", hotspot.AddComponent<PointerToObject>()),
            ("AllPointerToObject", new List<PointerToObject>()), ("Locations", new List<GameObject>()));
        Part037Host.Asset<ScriptableVariable<Device>>(tour, "ActiveDevice").Value = device;
        Part037Host.Set(tour, "cycleTime", 0.5f);

        tour.CycleThroughHotspots(true);
        Assert.True(Player.RunUntil(() => visits.Count == 1, 3000));
        Assert.Equal("to outlet", visits[0]);
        Assert.True(Player.RunUntil(() => twin.Rig.transform.position == new Vector3(-1, 0, 0), 3000));
        Assert.True(Player.RunUntil(() => visits.Count == 2, 3000));
        Assert.Equal("to inlet", visits[1]);
        Assert.True(Player.RunUntil(() => twin.Rig.transform.position == new Vector3(1, 0, 0), 3000));
        tour.CycleThroughHotspots(false);
        Player.RunFrames(60);
        Assert.Equal(2, visits.Count);
    }

    /// <summary>
    /// The hotspots panel over the tour: its arrows step the tour forward and back (the camera
    /// flying to each location), and a procedure opening turns the hotspots off, hiding the panel.
    /// </summary>
    [Fact]
    public void TheHotspotsPanelsArrowsStepTheTourBothWays_AndAProcedureOpeningHidesThePanel()
    {
        TestHost.LoadTwinScene();
        Transform rig = Object.FindObjectOfType<RuntimeSceneManager>().ActiveCamera.transform;
        var visits = new List<string>();
        Device.Location inlet = Location("Inlet", new Vector3(1, 0, 0), 3), outlet = Location("Outlet", new Vector3(-1, 0, 0), 4);
        inlet.OnMoveToLocation.AddListener(() => visits.Add("to inlet"));
        outlet.OnMoveToLocation.AddListener(() => visits.Add("to outlet"));
        outlet.OnMoveFromLocation.AddListener(() => visits.Add("from outlet"));
        var device = Part037Host.Add<Device>("Pump Device", ("DeviceLocations", new[] { inlet, outlet }));
        var tour = TestHost.SceneObject<SELVEVIK.UI.LocationsManager>("Hotspots", t =>
        {
            t.Prefab = TestHost.Child("Hotspot", t.transform, false).AddComponent<PointerToObject>();
            t.AllPointerToObject = new List<PointerToObject>();
            t.Locations = new List<GameObject>();
        });
        Part037Host.Get<ScriptableVariable<Device>>(tour, "ActiveDevice").Value = device;
        // The scene's panel, hidden until the main menu's hotspots toggle shows it.
        HotSpotsPanel panel = SceneRefs.instance.hotSpotsPanel;
        Assert.False(panel.gameObject.activeSelf);
        Part037Host.Get<FrontlineButton>(Object.FindObjectOfType<DigitalTwinMainMenuViewer>(), "hotSpotsToggle").isOn = true;
        Assert.True(panel.gameObject.activeSelf);
        // The tour showing its hotspots hands itself to the panel.
        panel.currentLocationsManager = tour;

        Part037Host.Get<FrontlineButton>(panel, "nextArrow").Click();
        Assert.True(Player.RunUntil(() => rig.position == new Vector3(-1, 0, 0), 3000));
        Part037Host.Get<FrontlineButton>(panel, "previousArrow").Click();
        Assert.True(Player.RunUntil(() => rig.position == new Vector3(1, 0, 0), 3000));
        Assert.Equal(new[] { "to outlet", "from outlet", "to inlet" }, visits);

        Program.Asset<ScriptableVariable<SELVEVIK.Data.Procedure>>("activeProcedure").Value = new SELVEVIK.Data.Procedure { ProcedureName = "Pump Check" };
        Part037Host.Get<ScriptableVariable<bool>>(panel, "isProcedureOpen").Value = true;
        Assert.False(Part037Host.Get<ScriptableVariable<bool>>(panel, "isHotspotsToggledOn").Value);
        Assert.False(panel.gameObject.activeSelf);
    }
}
