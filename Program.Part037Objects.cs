using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.RuntimeManagment.VR;
using UnityEngine;

/// <summary>The objects the jobs of part 037's src root files A to F run on, in the scenes that hold them.</summary>
public static partial class Program
{
    /// <summary>
    /// The twin's own UI: the frame's XR manager gets its AR UI's prefab, beside the AR panel; the
    /// context menu, the camera setup (the main camera manager is the twin's rig), the twin's model
    /// root in the frame's scene data, the handles' mode and the runtime editor its tools go
    /// through, the frame's parts and subsystems menu's subsystems panel as the scene's; the main menu with its panel
    /// toggles, the corner buttons, the options, the tools panel and extract mode, the editor's
    /// buttons, the selection bridge, the AR/VR switch, the subsystem exit, the fullscreen media,
    /// exploding the selected parts (the panel, the parts' mover, the
    /// room's messages), the parts list's export and import panel, the twin's settings controller that saves and publishes it
    /// through the editor's network service, the procedures on the open twin (their list's rows and items
    /// prefabs), the animation builder, the slicer, the cue lines and the help
    /// panel with its tabs. The scene's reset is one event
    /// asset, raised by the runtime scene manager.
    /// </summary>
    private static void AddPart037TwinObjects(Canvas canvas)
    {
        ScriptableEvent resetScene = Asset<ScriptableEvent>("onResetScene");
        Wire(Object.FindObjectOfType<RuntimeSceneManager>(true), "OnResetSceneInvoker", new ScriptableEventInvoker(resetScene));
        // The scene's XR manager, model data, parts list manager and parts and subsystems menu stand
        // in the twin scene's frame (AddDigitalTwinViewerObjects); here they get what the twin's UI
        // needs of them.
        var xr = canvas.GetComponentInChildren<RuntimeXrManager>(true);
        xr.arManagerUIContainer = canvas;
        xr.arManagerPrefab = Prefab<ARManager>("AR Manager");
        Add<ArPanelController>(new GameObject("AR Panel"));
        // The twin's camera list holds its rig, which the camera setup makes the main camera manager.
        Asset<ScriptableVariable<List<SELVEVIK.RuntimeManagment.camera>>>("cameras").Value = new List<SELVEVIK.RuntimeManagment.camera> { Object.FindObjectOfType<SELVEVIK.RuntimeManagment.camera>(true) };
        new GameObject("Set Camera On Start").AddComponent<SetCameraOnStart>();
        var model = Object.FindObjectOfType<SELVEVIK.UIData>(true);
        model.SceneData.MainModel = Child("Model", model.transform);
        new GameObject("Set Handles Mode").AddComponent<SetHandlesMode>();
        new GameObject("Runtime Editor").AddComponent<SELVEVIK_Battlehub.RTCommon.RTEBase>();
        var refs = Object.FindObjectOfType<SceneRefs>(true);
        refs.partsListAndSubsystems.gameObject.AddComponent<CanvasGroup>();
        refs.SubsystemsPanel = Get<Panel>(refs.partsListAndSubsystems, "subSystemsPanel");
        refs.partsListAndSubsystems.PartsListManager = canvas.GetComponentInChildren<SELVEVIK.Lists.SceneObjects.SceneObjectsListManager>(true);

        ContextMenu();

        var menu = Add<DigitalTwinMainMenuViewer>(canvas.gameObject, "Digital Twin Main Menu");
        menu.gameObject.AddComponent<MenuScaler>();
        Toggles(menu, "partsCatalogToggle", "subsystemsToggle", "hotSpotsToggle", "operationsToggle", "proceduresToggle", "bookmarksToggle", "xRayToggle", "slicerToggle");
        Add<DigitalTwinMainButtonsViewer>(canvas.gameObject, "Main Buttons");
        Add<DigitalTwinOptionsViewer>(canvas.gameObject, "More Options");
        Toggles(Add<DigitalTwinToolsPanelViewer>(canvas.gameObject, "Tools Panel"), "noToolToggle", "moveToolToggle", "rotateToolToggle", "extractModeToggle", "persistentPanelToggle");
        Add<DigitalTwinExtractController>(new GameObject("Extract Controller"));
        Add<DigitalTwinEditorViewer>(canvas.gameObject, "Digital Twin Editor");
        Add<DigitalTwinSelectionIntegrator>(new GameObject("Selection Integrator"));
        Add<DigitalTwinGeneralUIViewer>(canvas.gameObject, "General UI");
        Add<DigitalTwinARVRController>(new GameObject("AR VR Controller"));
        Add<ExitSubsytemsController>(canvas.gameObject, "Exit Subsystem");
        Part<TransformRecorder>(Add<FullscreenMediaViewer>(canvas.gameObject, "Fullscreen Media"), "transformRecorder");

        // The twin's settings (its thumbnail, saving and publishing through the editor's network service).
        Add<SELVEVIK.Module.DigitalTwinEditor.DigitalTwinSettingsController>(new GameObject("Digital Twin Settings"));
        // Its default view is the twin's camera (the rig above it holds the orbit).
        Asset<ScriptableVariable<Transform>>("digitalTwinMainCameraTransform").Value = Object.FindObjectOfType<SELVEVIK.RuntimeManagment.camera>(true).GetComponent<Camera>().transform;

        // The procedures on the twin's model (the open twin), listed under their folders.
        // They are the knowledge base's project items and folders.
        var items = Asset<ScriptableVariable<Dictionary<string, SELVEVIK.Data.Procedure>>>("activeProjectItems");
        var folders = Asset<ScriptableVariable<Dictionary<string, SELVEVIK.Data.Folder>>>("allProjectFolders");
        var filter = Asset<SELVEVIK.Data.ProceduresAndFoldersFilter>("proceduresAndFoldersFilter");
        Wire(filter, "projectItems", items);
        Wire(filter, "projectFolders", folders);
        // Their controller stands in the main menu (DigitalTwinProcedures).
        var twin = Asset<ScriptableVariable<SELVEVIK.Data.Procedure>>("activeDigitalTwin");
        var proceduresPanel = Add<DigitalTwinProcedurePanelViewer>(canvas.gameObject, "Procedures Panel");
        Wire(proceduresPanel, "activeModel", twin);
        Wire(proceduresPanel, "projectItems", items);
        Part<MinimizerByDrag>(proceduresPanel, "dragElement");
        Toggles(proceduresPanel, "viewUnpublishedToggle");
        var list = Part<DigitalTwinProceduresList>(proceduresPanel, "proceduresList");
        list.Parameters.Content = Child("Content", list.transform).GetComponent<RectTransform>();
        list.Parameters.ItemPrefab = Prefab<RecyclableItemHolderViewer>("Procedure Row", row => Get<FrontlineButton>(row, "collapseToggle").isToggle = true).GetComponent<RectTransform>();
        Wire(list, "viewerPrefab", Prefab<DigitalTwinProcedureItemViewer>("Procedure Item"));

        // Exploding the selected parts: the parts list's explode starts it, the panel's close ends
        // it, the room hears it through the settings controller's four messages. The older
        // synchronizer stays out: the parts' mover reads its message from older hosts itself, and
        // beside the controller a member would send each explode it hears back to the room.
        ScriptableEvent<List<SELVEVIK.InteractableObjectHolder>> explodeStart = Asset<ScriptableEvent<List<SELVEVIK.InteractableObjectHolder>>>("onExplodePartsStart");
        Wire(canvas.GetComponentInChildren<ShowInPartsListManager>(true), "onExpandPartsStart", new ScriptableEventInvoker<List<SELVEVIK.InteractableObjectHolder>>(explodeStart));
        Wire(Add<ExplodeSettingsController>(new GameObject("Explode Settings")), "explodeStartEvent", new ScriptableEventListener<List<SELVEVIK.InteractableObjectHolder>>(explodeStart));
        Add<ExpandParts>(new GameObject("Expand Parts"));
        var explodePanel = Add<ExplodeSettingsPanelViewer>(canvas.gameObject, "Explode Settings Panel");
        Wire(explodePanel, "onExplodePartsCloseInvoker", new ScriptableEventInvoker(Asset<ScriptableEvent>("onExplodePartsClose")));
        Toggles(explodePanel, "lockButton");
        Part<UnityEngine.UI.Slider>(explodePanel, "maxLevelSlider").maxValue = 5;
        // The parts list's data exchanger: exporting all or the selected parts, importing a list.
        Add<ExportImportPanelViewer>(canvas.gameObject, "Export Import Panel");

        AnimationBuilder(canvas, refs);

        // The slicer (over the scene's main model) and the guide lines to the parts a step points at.
        var slicer = Add<CrossSectionHelper>(new GameObject("Cross Section Helper"));
        slicer.crossSection = Child("Cross Section", slicer.transform).AddComponent<WorldSpaceTransitions.SectionSetup>();
        var cueLines = Add<CueLineManager>(new GameObject("Cue Line Manager"));
        cueLines.LineRendererRef = Child("Cue Line", canvas.transform).AddComponent<LineRenderer>();
        Child("Start", cueLines.LineRendererRef.transform);
        Child("End", cueLines.LineRendererRef.transform);

        // The help's tabs: navigation always, the editor's while the twin's editor is open.
        var help = Add<DigitalTwinHelpPanelViewer>(canvas.gameObject, "Help Panel");
        help.gameObject.AddComponent<FrontlineImage>();
        Wire(help, "otherButtonPanelPairs", new List<DigitalTwinHelpPanelViewer.ButtonPanelPair>
        {
            HelpTab(help, "Navigation"),
            HelpTab(help, "Editor", Asset<ScriptableVariable<bool>>("isDigitalTwinEditorOpen"))
        });
    }

    private static DigitalTwinHelpPanelViewer.ButtonPanelPair HelpTab(Component help, string name, params ScriptableVariable<bool>[] conditions)
    {
        var tab = Add<FrontlineButton>(help.gameObject, name + " Tab");
        tab.isToggle = true;
        return new DigitalTwinHelpPanelViewer.ButtonPanelPair { button = tab, panel = Child(name + " Panel", help.transform, false), conditions = conditions.ToList() };
    }

    /// <summary>
    /// The system's announcements (the procedure's speech stands in the procedure runtime), and
    /// the battery indicator that announces a low battery.
    /// </summary>
    private static void AddPart037MainMenuObjects(Canvas canvas)
    {
        Add<SystemAudioManager>(new GameObject("System Audio Manager"));
        Add<BatteryIcon>(canvas.gameObject, "Battery Icon");
        DigitalTwinProcedures();
    }

    /// <summary>
    /// The procedures of the twin the knowledge base opens (the twin's procedures panel lists
    /// them, its refresh fetches them again): their controller is ready before a twin is chosen
    /// and stays while the twin scene stands over the menu.
    /// </summary>
    private static void DigitalTwinProcedures()
    {
        var procedures = Add<DigitalTwinProceduresPanelController>(new GameObject("Digital Twin Procedures"));
        Wire(procedures, "activeModel", Asset<ScriptableVariable<SELVEVIK.Data.Procedure>>("activeDigitalTwin"));
        Wire(procedures, "projectItems", Asset<ScriptableVariable<Dictionary<string, SELVEVIK.Data.Procedure>>>("activeProjectItems"));
        Wire(procedures, "projectFolders", Asset<ScriptableVariable<Dictionary<string, SELVEVIK.Data.Folder>>>("allProjectFolders"));
        Wire(procedures, "onRefreshProceduresList", new ScriptableEventListener(Asset<ScriptableEvent>("refreshProceduresListEvent")));
    }

    /// <summary>
    /// The animation builder, opened by the main UI's switch: the editor with its step editors
    /// (camera, moves with their waypoint prefab, highlight, preview, the selected parts and their
    /// list, the location controls, the pivots) and its dialogs; its panels (main, camera, camera
    /// controls, highlight, movement, preview); leaving it for the procedure, its tools, its editor
    /// state; the clip writer of its previews. The scene's references name the editor and the
    /// transform handles it turns on.
    /// </summary>
    private static void AnimationBuilder(Canvas canvas, SceneRefs refs)
    {
        var builder = Add<CustomInteractionEditor>(canvas.gameObject, "Animation Builder");
        // The editor's pivots manager stands on its own object; it is the scene's too (the pivot
        // prefab taken from the one the twin's editing made).
        var pivots = builder.gameObject.AddComponent<PivotsManager>();
        pivots.pivotPrefab = refs.pivotsManager.pivotPrefab;
        Object.DestroyImmediate(refs.pivotsManager.gameObject);
        refs.pivotsManager = pivots;
        builder.cameraEditor = Part<InteractionCameraEditor>(builder, "cameraEditor");
        builder.moveEditor = Part<InteractionMoveEditor>(builder, "moveEditor");
        Wire(builder.moveEditor, "waypointEditorPrefab", Prefab<InteractionMoveWaypointEditor>("Waypoint Editor", waypoint =>
        {
            waypoint.gameObject.AddComponent<WaypointViewer>();
            Assets(waypoint.GetComponent<WaypointViewer>());
            Blank(waypoint.GetComponent<WaypointViewer>(), 0);
            // The duration is a ticker.
            Part<NumberTicker>(waypoint.GetComponent<WaypointViewer>(), "numberTicker");
        }));
        builder.HighlightEditor = Part<FusionSDK.InteractionHighlightEditor>(builder, "HighlightEditor");
        builder.preview = Part<InteractionPreview>(builder, "preview");
        Wire(builder.preview, "interactionEditor", builder);
        builder.partsSelectEditor = Part<InteractionPartsSelectEditor>(builder, "partsSelectEditor");
        var selectedParts = Part<InteractionSelectedPartsList>(builder.partsSelectEditor, "selectedPartsList");
        Wire(selectedParts, "linePrefab", Prefab<InteractionSelectedPartsListLine>("Selected Part Line", line => Toggles(line, "toggleCheckbox")));
        // A group's row: its pivot, select and collapse toggles, its title and the field that renames it.
        Wire(selectedParts, "groupHolderPrefab", Prefab<AnimationBuilderSelectionGroup>("Selection Group", group =>
        {
            Toggles(group, "editPivotButton", "collapseGroupToggle", "selectGroupButton");
            group.collapseGroupToggle.iconRef = Add<FrontlineIcon>(group.gameObject, "Collapse Icon");
        }).gameObject);
        builder.locationEditControls = Part<InteractionLocationEditControls>(builder, "locationEditControls");
        Wire(builder.locationEditControls, "manager", builder);
        foreach (string field in new[] { "moveSlider", "rotationSlider" })
        {
            var sliders = Part<Vector3Slider>(builder.locationEditControls, field);
            Part<NumberSlider>(sliders, "xSlider");
            Part<NumberSlider>(sliders, "ySlider");
            Part<NumberSlider>(sliders, "zSlider");
        }
        Part<NumberSlider>(builder.locationEditControls, "scaleSlider");
        refs.rtePositionHandle = Child("Position Handle", refs.transform).AddComponent<SELVEVIK_Battlehub.RTHandles.PositionHandle>();
        refs.rteRotationHandle = Child("Rotation Handle", refs.transform).AddComponent<SELVEVIK_Battlehub.RTHandles.RotationHandle>();
        Part<InteractionCreatedDialog>(builder, "interactionCreatedDialog").gameObject.AddComponent<UnityEngine.UI.Button>();
        Part<InteractionCreatedDialog>(builder, "interactionCancelledPanel").gameObject.AddComponent<UnityEngine.UI.Button>();
        refs.customInteractionEditor = builder;
        refs.TransformHandles = Child("Transform Handles", refs.transform);

        Add<AnimationBuilderMainPanelViewer>(builder.gameObject, "Main Panel").gameObject.AddComponent<UnityEngine.UI.LayoutElement>();
        // The main panel scrolls; a new waypoint scrolls it down.
        var scroll = Child("Scroll View", builder.transform.Find("Main Panel")).AddComponent<UnityEngine.UI.ScrollRect>();
        scroll.verticalScrollbar = Child("Scrollbar", scroll.transform).AddComponent<UnityEngine.UI.Scrollbar>();
        Toggles(builder.GetComponentInChildren<AnimationBuilderMainPanelViewer>(true), "hideAtEndToggle", "helpButton");
        // The camera editor shows each snapshot it takes as an image for a moment.
        Wire(Add<AnimationBuilderCameraEditorViewer>(builder.gameObject, "Camera Editor Panel"), "snapshotPrefab", Prefab<UnityEngine.UI.Image>("Snapshot").gameObject);
        Add<AnimationBuilderCameraControlsViewer>(builder.gameObject, "Camera Controls");
        Toggles(Add<AnimationBuilderHighlightPanelViewer>(builder.gameObject, "Highlight Panel"), "enableHighlightToggle", "highlightFlashingToggle");
        var movement = Add<AnimationBuilderMovementControlsViewer>(builder.gameObject, "Movement Controls");
        Toggles(movement, "moveToggle", "rotateToggle", "hidePartToggle", "pivotModeToggle");
        Wire(builder.locationEditControls, "viewer", movement);
        Toggles(Add<AnimationBuilderPreviewPanelViewer>(builder.gameObject, "Preview Panel"), "playPauseToggle", "loopToggle");

        var mainUI = new GameObject("Main UI").AddComponent<SELVEVIK.UI.SetMainUI>();
        mainUI.FusionUI = canvas.gameObject.AddComponent<CanvasGroup>();
        mainUI.InteractionEditorUI = builder;
        Add<AnimationBuilderToProcedureController>(new GameObject("Animation Builder To Procedure"));
        Add<AnimationBuilderToolCeationController>(new GameObject("Animation Builder Tools"));
        Add<AnimationBuilderMetaDataController>(new GameObject("Animation Builder Metadata"));
        // The clip encoder lives on with the application; a later open of a twin builds no second one.
        if (!SingletonMonoBehavior<RuntimeInteractionsWebmCreator>.HasInstance)
        {
            new GameObject("Interactions Webm Creator").AddComponent<RuntimeInteractionsWebmCreator>();
        }
    }

    /// <summary>
    /// The context menu the twin's menus open in: its canvas (the menus go under its first child),
    /// the raycast blocker, and the menu's prefab with its item and divider prefabs.
    /// </summary>
    private static void ContextMenu()
    {
        var item = Prefab<ContextMenuItemViewer>("Context Menu Item");
        var menu = Prefab<ContextMenuViewer>("Context Menu");
        Wire(menu, "contextMenuItemPrefab", item);
        Wire(menu, "dividerPrefab", Prefab<UnityEngine.UI.LayoutElement>("Divider").gameObject);
        var menuCanvas = new GameObject("Context Menu Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        Child("Content", menuCanvas.transform);
        var manager = new GameObject("Context Menu Manager").AddComponent<SELVEVIK.ContextMenu.FrontlineContextMenuManager>();
        Wire(manager, "contextMenuCanvas", menuCanvas);
        Wire(manager, "raycastBlocker", Add<FrontlineButton>(menuCanvas.gameObject, "Raycast Blocker"));
        Wire(manager, "contextMenuItemPrefab", menu);
    }

    /// <summary>The element the field of the owner holds.</summary>
    private static T Get<T>(Component owner, string field) where T : Object
    {
        for (System.Type type = owner.GetType(); type != null; type = type.BaseType)
        {
            var found = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (found != null)
            {
                return (T)found.GetValue(owner);
            }
        }
        return null;
    }

    /// <summary>The owner's controls of those names, as toggles.</summary>
    private static void Toggles(Component owner, params string[] fields)
    {
        foreach (string field in fields)
        {
            Part<FrontlineButton>(owner, field).isToggle = true;
        }
    }
}
