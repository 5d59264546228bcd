using System.Linq;
using System.Reflection;
using Frontline.ScriptableData.Events;
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment.Managers;
using UnityEngine;

/// <summary>The start's builder of the digital twin scene (build index 4, "DigitalTwinViewerScene", loaded additively).</summary>
public static partial class Program
{
    /// <summary>
    /// What the twin scene holds: the camera rig (the engine camera with the project's camera
    /// controller), the scene's references (SceneRefs, whose canvas the twin editor opens in), the
    /// runtime scene manager and the exit controller that closes the scene. A part adds its objects in
    /// <see cref="AddDigitalTwinViewerObjects"/>.
    /// </summary>
    public static void BuildDigitalTwinViewerScene()
    {
        GameObject cameras = new GameObject("Cameras");
        GameObject cameraObject = Child("Main Camera", cameras.transform);
        cameraObject.AddComponent<Camera>();
        var cameraRig = cameraObject.AddComponent<SELVEVIK.RuntimeManagment.camera>();
        var canvas = new GameObject("Digital Twin Canvas", typeof(RectTransform)).AddComponent<Canvas>();

        var runtime = new GameObject("Runtime Scene Manager").AddComponent<RuntimeSceneManager>();
        runtime.MainCamera = cameraRig;
        runtime.ActiveCamera = cameraRig;

        var refs = new GameObject("Scene Refs").AddComponent<SceneRefs>();
        refs.runtimeSceneManager = runtime;
        refs.mainCanvas = canvas;
        refs.camerasHolder = cameras;

        var exit = new GameObject("Exit Digital Twin").AddComponent<ExitDigitalTwinController>();
        Wire(exit, "onExitDigitalTwin", new ScriptableEventListener(Asset<ScriptableEvent>("Exit Digital Twin Event")));

        AddDigitalTwinViewerObjects(canvas);
        Complete(DigitalTwinViewerSceneName);
    }

    /// <summary>The objects the parts' jobs add to the twin scene, beside the frame above.</summary>
    private static void AddDigitalTwinViewerObjects(Canvas canvas)
    {
        // Part 037: the twin's settings and undo history, the XR and subsystem managers, the parts
        // selection with its right-click menu, and the parts tree its loader fills from the model.
        HighlightManager.Instance.name = "Highlight Manager";
        Assets(HighlightManager.Instance);
        new GameObject("Undo Redo Manager").AddComponent<UndoRedoManager>();
        // The twin's scene data in its holder, the object a save writes to the twin's file.
        Add<SELVEVIK.UIData>(new GameObject("Digital Twin Holder"), "UI Data").SceneData = new SELVEVIK.UIData.SceneDataContainer { CameraDummy = Child("Camera Dummy", canvas.transform).AddComponent<Camera>().gameObject };
        Add<SELVEVIK.RuntimeManagment.VR.RuntimeXrManager>(canvas.gameObject, "XR Manager");
        Add<SubSystemsManager>(canvas.gameObject, "Sub Systems Manager");
        var parts = Add<ShowInPartsListManager>(canvas.gameObject, "Show In Parts List");
        Wire(parts, "rightClickMenu", Add<ShowInPartsListUIController>(canvas.gameObject, "Right Click Menu"));
        Wire(parts, "HighlightMaterial", new Material(Shader.Find("Standard")) { name = "Highlight" });
        GameObject treeObject = Child("Parts Tree", canvas.transform, false);
        var tree = treeObject.AddComponent<SELVEVIK.Lists.SceneObjects.SceneObjectsListManager>();
        tree.Parameters.Content = Child("Content", treeObject.transform).GetComponent<RectTransform>();
        tree.Parameters.ItemPrefab = Child("Part Row", treeObject.transform, false).GetComponent<RectTransform>();
        var row = tree.Parameters.ItemPrefab.gameObject.AddComponent<SELVEVIK.Lists.SceneObjects.SceneObjectListItem>();
        row.SceneObjectsListManagerRef = tree;
        row.OpenIcon = Add<FrontlineButton>(row.gameObject, "Open").gameObject;
        row.CloseIcon = Add<FrontlineButton>(row.gameObject, "Close").gameObject;
        row.visibilityToggle = Add<FrontlineButton>(row.gameObject, "Visible");
        row.visibilityToggle.isToggle = true;
        row.visibilityToggle.isOn = true;
        Wire(tree, "clearSearchButton", Add<FrontlineButton>(treeObject, "Clear Search"));
        ((FrontlineButton)tree.GetType().GetField("clearSearchButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tree)).iconRef = Add<FrontlineIcon>(treeObject, "Clear Search Icon");
        treeObject.SetActive(true);
        SceneRefs refs = SceneRefs.instance ?? Object.FindObjectOfType<SceneRefs>(true);
        refs.PartsCatalogPanel = Add<SELVEVIK.Managers.Panelmanager.Panel>(treeObject);
        // refs.customInteractionEditor: the animation builder, below (AddPart037TwinObjects).
        GameObject menuObject = Child("Parts And Subsystems", canvas.transform);
        menuObject.AddComponent<SELVEVIK.Managers.Panelmanager.Panel>();
        menuObject.AddComponent<FrontlineImage>();
        refs.partsListAndSubsystems = menuObject.AddComponent<PartsListAndSubsystemsMenu>();
        Wire(refs.partsListAndSubsystems, "partsListPanel", refs.PartsCatalogPanel);
        Wire(refs.partsListAndSubsystems, "subSystemsPanel", Add<SELVEVIK.Managers.Panelmanager.Panel>(canvas.gameObject, "Subsystems Panel"));
        Wire(refs.partsListAndSubsystems, "dragElement", Child("Drag", menuObject.transform, false).AddComponent<MinimizerByDrag>());
        foreach (SELVEVIK.Managers.Panelmanager.Panel panel in Object.FindObjectsOfType<SELVEVIK.Managers.Panelmanager.Panel>(true).Where(panel => panel.OnOpen == null))
        {
            panel.OnOpen = new UnityEngine.Events.UnityEvent();
            panel.OnClose = new UnityEngine.Events.UnityEvent();
            panel.OnCancelEvent = new UnityEngine.Events.UnityEvent();
            panel.OnFocusEvent = new UnityEngine.Events.UnityEvent();
        }
        Add<SELVEVIK.SceneObjectsLoader>(canvas.gameObject, "Scene Objects Loader").SceneObjectsListManager = new System.Collections.Generic.List<SELVEVIK.Lists.SceneObjects.SceneObjectsListManager> { tree };
        var greyOut = ScriptableObject.CreateInstance<InteractableObjectMaterialImplementation>();
        Wire(greyOut, "grayedOutMaterial", new Material(Shader.Find("Standard")) { name = "Grayed Out" });
        Wire(Add<SELVEVIK.Runtime.SearchSettings.ContextualFilteringController>(canvas.gameObject, "Contextual Filtering"), "interactableObjectMaterialService", greyOut);

        // Part 029 A-D: the twin's devices.
        new GameObject("Device Manager").AddComponent<DeviceManager>();
        // Part 029 M-Q: the twin's placement (tracking helper and the tutorial's holder) and the
        // tools a procedure's interactions use.
        new GameObject("Object Tracking Helper").AddComponent<ObjectTrackingHelper>();
        Add<ObjectTrackingHelperRefHolder>(canvas.gameObject, "Placement Tutorial");
        new GameObject("Procedure Tools").AddComponent<ProcedureToolInteractionController>();
        // Part 037 P-R, a procedure's 3D run: the camera rig found by its start-up script (the main
        // camera the procedure's camera moves) and the camera dummy those moves attach to.
        GameObject.Find("Cameras").GetComponentInChildren<SELVEVIK.RuntimeManagment.camera>().gameObject.AddComponent<SetCameraOnStart>();
        var cameraDummy = new GameObject("Procedure Camera Dummy", typeof(Camera)).AddComponent<ShareMyTransform>();
        Wire(cameraDummy, "sharedTransform", Asset<Frontline.ScriptableData.Variables.ScriptableVariable<Transform>>("procedureCameraAttachTransform"));
        // Part 037 P-R, the parts catalog: the parts list's switch between the catalog and the CAD
        // list, its rows' pointer listener (hover and pick); the editor: the prefab the more-options
        // menu opens over the twin (its info panel with a viewer per catalog field), the panels the
        // editor's scene reset and window hide.
        Add<PartsCatalogListsSwitch>(refs.partsListAndSubsystems.gameObject, "Parts Lists Switch");
        refs.PartsCatalogPanel.GetComponent<SELVEVIK.Lists.SceneObjects.SceneObjectsListManager>().Parameters.ItemPrefab.gameObject.AddComponent<PartListHoverListner>();
        // Part 037 P-R, a procedure step's indication arrows: the manager that points an arrow at
        // each of the step's objects.
        var pointers = Add<PointerToObjectManager>(canvas.gameObject, "Pointers To Objects");
        pointers.PointersHolder = Child("Pointers", canvas.transform).transform;
        pointers.ActivePointers = new System.Collections.Generic.List<SELVEVIK.Tools.PointerToObject>();
        pointers.PrefabGO = Prefab<SELVEVIK.Tools.PointerToObject>("Pointer To Object");
        refs.SubsystemsPanel = GameObject.Find("Subsystems Panel").GetComponent<SELVEVIK.Managers.Panelmanager.Panel>();
        // The procedure's side panel, its opener sliding it away and back.
        var procedurePanel = Add<ProcedurePanelFrontlineUIController>(canvas.gameObject, "Main Procedure Panel");
        refs.mainProcedurePanel = (RectTransform)procedurePanel.transform;
        var panelOpener = Add<FrontlineButton>(procedurePanel.gameObject, "Panel Opener");
        panelOpener.isToggle = true;
        Wire(procedurePanel, "panelOpenerToggle", panelOpener);
        refs.partsListAndSubsystems.PartsListManager = refs.PartsCatalogPanel.GetComponent<SELVEVIK.Lists.SceneObjects.SceneObjectsListManager>();
        refs.partsListAndSubsystems.gameObject.AddComponent<CanvasGroup>();
        refs.PartsCatalogEditorPrefab = Prefab<PartsCatalogEditor>("Parts Catalog Editor", editor =>
        {
            var info = Part<PartsCatalogInfoPanelViewer>(editor, "infoPanelViewer");
            Wire(info, "assembliesCount", Add<TMPro.TextMeshProUGUI>(info.gameObject, "Assemblies Count"));
            foreach (string field in new[] { "assemblyNameViewer", "catalogNumberViewer", "isItSparePartViewer", "additionalInfoViewer" })
            {
                Component viewer = field == "isItSparePartViewer" ? Part<BoolPropertyViewer>(info, field)
                    : field == "additionalInfoViewer" ? Part<MultilinePropertyViewer>(info, field) : Part<StringPropertyViewer>(info, field);
                Wire(viewer, "propertyName", Add<TMPro.TextMeshProUGUI>(viewer.gameObject, "Name"));
                foreach (TMPro.TMP_InputField input in viewer.GetComponentsInChildren<TMPro.TMP_InputField>(true))
                {
                    input.verticalScrollbar = Add<UnityEngine.UI.Scrollbar>(input.gameObject, "Scrollbar");
                }
            }
            // The spare part and visibility switches are toggles.
            Get<FrontlineButton>(Get<BoolPropertyViewer>(info, "isItSparePartViewer"), "sparePartToggle").isToggle = true;
            Get<FrontlineButton>(info, "isVisibleButton").isToggle = true;
            // The warning an exit while editing opens: its "Close without saving" raises the
            // event the editor hears.
            Wire(Part<PartsCatalogWarningBeforeClosingViewer>(editor, "warningBeforeClosingViewer"), "onCloseWithoutSavingEventInvoker",
                new ScriptableEventInvoker(Asset<ScriptableEvent>("onCloseWithoutSavingEvent")));
            var saved = Part<PartsCatalogSaveConfirmationViewer>(editor, "saveConfirmationViewer");
            Wire(saved, "title", Add<TMPro.TextMeshProUGUI>(saved.gameObject, "Title"));
            Add<UnityEngine.UI.VerticalLayoutGroup>(saved.gameObject, "Content");
        }).gameObject;

        // Parts 001, 008, 010, 016: the search settings panel, the bookmarks panels, the
        // object target player with its AR HUD and placement tutorial.
        AddSmallPartsTwinObjects(canvas);
        // Part 037 S-Z: the VR manager with the headset's twin menus, the assembly selection.
        AddPart037SZTwinObjects(canvas, GameObject.Find("Cameras"));
        // Part 037 twin authoring: the twin editor's menu with the material editor's panel.
        AddPart037TwinAuthoringTwinObjects(canvas);
        AddTwinEditingAndMaterials(canvas);
        // Part 037 A-F: the twin's UI, explode, animation builder and tools.
        AddPart037TwinObjects(canvas);
        // Part 037 P-R, a procedure step in the twin: the animation controller that plays the
        // step's interactions (the camera service that moves the camera for them and for the
        // devices is the asset the flow controller of the scene below holds).
        Add<ProcedureAnimationController>(new GameObject("Procedure Runtime 3D"));
        // Part 037 P-R, a step's animation edited in the builder: the step's edit and add buttons
        // on the procedure panel and the controller that opens the builder for them.
        Add<ProcedureToAnimationBuilderController>(GameObject.Find("Procedure Runtime 3D"));
        Add<ProcedureToAnimationBuilderViewer>(refs.mainProcedurePanel.gameObject, "Procedure To Animation Builder");
        // Part 037 G-R: the hotspots panel, the inventory list, the AR placement settings.
        AddPart037GRPanels(canvas);
        // The twin viewer's jobs: the hotspots, the parts tools' panels, the bookmarks' forms, the more options.
        AddTwinViewerJobsObjects(canvas);
        // Immersive and virtual rooms: the virtual room a twin opens in.
        AddVirtualRoomTwinObjects(canvas);
        // A 3D run's step panel, player controls and step media in the twin's procedure panel.
        AddProcedureRunTwinObjects();
    }

    /// <summary>
    /// Part 037 G-O: the twin's model editors (delete, duplicate, copy and paste, export) and part
    /// 022's selection tools through this part's parts service; the material editor's loader (its
    /// "loaded" event the one the twin's material controller applies every material on), that
    /// controller and the saver (its step of the twin's save); the pivots a step's moving
    /// interactions turn parts about; the rig's camera with its post-processing layer and the
    /// scene's environment (what the animation previews capture); the device's operations panel.
    /// </summary>
    private static void AddTwinEditingAndMaterials(Canvas canvas)
    {
        GameObject editing = new GameObject("Twin Editing");
        editing.AddComponent<Frontline.Modules.WELSANIA.ModelEditingController>();
        editing.AddComponent<SELVEVIK.Runtime.SelectionTools.FindPartsBySimilarityController>();
        editing.AddComponent<SELVEVIK.Runtime.SelectionTools.FindPartsByVolumeController>();

        GameObject materials = new GameObject("Material Editor");
        Wire(materials.AddComponent<MaterialOverrideLoader>(), "onMaterialDataLoaded", new ScriptableEventInvoker(Asset<ScriptableEvent>("onMaterialDataLoaded")));
        var twinMaterials = materials.AddComponent<MaterialEditorDigitalTwinController>();
        Wire(twinMaterials, "onAppleAllMaterials", new ScriptableEventListener(Asset<ScriptableEvent>("onMaterialDataLoaded")));
        Wire(twinMaterials, "onChangeMultipleParts", new ScriptableEventListener<SELVEVIK.Data.MaterialEditor.LocalMaterialData, System.Collections.Generic.HashSet<(int, string)>>(
            Asset<ScriptableEvent<SELVEVIK.Data.MaterialEditor.LocalMaterialData, System.Collections.Generic.HashSet<(int, string)>>>("addMultiplePartsToMaterialEventInvoker")));
        Wire(twinMaterials, "onRemoveMultipleParts", new ScriptableEventListener<SELVEVIK.Data.MaterialEditor.LocalMaterialData, System.Collections.Generic.HashSet<(int, string)>>(
            Asset<ScriptableEvent<SELVEVIK.Data.MaterialEditor.LocalMaterialData, System.Collections.Generic.HashSet<(int, string)>>>("removeMultiplePartsFromMaterialEventInvoker")));
        Wire(materials.AddComponent<MaterialEditorSaveController>(), "materialEditorSaveChangesEvent", new ScriptableEventListener(Asset<ScriptableEvent>("materialEditorSaveChangesEvent")));

        var pivots = new GameObject("Pivots Manager").AddComponent<PivotsManager>();
        pivots.pivotPrefab = Prefab<MoveablePivot>("Pivot", pivot =>
        {
            pivot.gameObject.AddComponent<SphereCollider>();
            pivot.transform.Find("meshHolder").gameObject.AddComponent<MeshRenderer>();
        });
        UnityEngine.Object.FindObjectOfType<SceneRefs>().pivotsManager = pivots;
        // The rig's camera (its child) with the post-processing layer the animation builder's
        // previews turn off while they capture from it.
        var rig = GameObject.Find("Cameras").GetComponentInChildren<SELVEVIK.RuntimeManagment.camera>();
        rig.MainCamera ??= Child("MainCamera", rig.transform).AddComponent<Camera>();
        rig.MainCamera.gameObject.AddComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer>();
        // The scene's environment, which the previews hide while they capture.
        UnityEngine.Object.FindObjectOfType<SELVEVIK.UIData>().SceneData.Environment ??= new GameObject("Environment");

        OperationsPanel(canvas);
    }
}
