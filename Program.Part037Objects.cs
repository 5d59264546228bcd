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
    /// The twin's own UI: the XR manager, the context menu, the twin's model (its scene data: the model's root and the
    /// camera dummy), the parts list manager, the handles' mode and the runtime editor its tools go
    /// through, the parts list and subsystems menu (the scene's parts catalog panel); the main menu with its panel
    /// toggles, the corner buttons, the options, the tools panel and extract mode, the editor's
    /// buttons, the selection bridge, the AR/VR switch, the subsystem exit, the fullscreen media, the
    /// survey (its question a prefab), exploding the selected parts (the panel, the parts' mover, the
    /// room's messages), the twin's settings controller that saves and publishes it
    /// through the editor's network service, the procedures on the open twin (their list's rows and items
    /// prefabs) and the help panel with its tabs. The scene's reset is one event
    /// asset, raised by the runtime scene manager.
    /// </summary>
    private static void AddPart037TwinObjects(Canvas canvas)
    {
        ScriptableEvent resetScene = Asset<ScriptableEvent>("onResetScene");
        Wire(Object.FindObjectOfType<RuntimeSceneManager>(true), "OnResetSceneInvoker", new ScriptableEventInvoker(resetScene));
        new GameObject("Runtime Xr Manager").AddComponent<RuntimeXrManager>();
        var model = new GameObject("Digital Twin Model").AddComponent<SELVEVIK.UIData>();
        model.SceneData = new SELVEVIK.UIData.SceneDataContainer { MainModel = Child("Model", model.transform), CameraDummy = Child("Camera Dummy", model.transform) };
        model.SceneData.CameraDummy.AddComponent<Camera>();
        Part<ShowInPartsListUIController>(new GameObject("Show In Parts List Manager").AddComponent<ShowInPartsListManager>(), "rightClickMenu");
        new GameObject("Set Handles Mode").AddComponent<SetHandlesMode>();
        new GameObject("Runtime Editor").AddComponent<SELVEVIK_Battlehub.RTCommon.RTEBase>();
        var partsList = Add<PartsListAndSubsystemsMenu>(canvas.gameObject, "Parts List And Subsystems");
        partsList.gameObject.AddComponent<Panel>();
        partsList.gameObject.AddComponent<CanvasGroup>();
        partsList.gameObject.AddComponent<FrontlineImage>();
        Part<Panel>(partsList, "subSystemsPanel");
        var refs = Object.FindObjectOfType<SceneRefs>(true);
        refs.partsListAndSubsystems = partsList;
        refs.PartsCatalogPanel = Part<Panel>(partsList, "partsListPanel");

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

        var survey = Add<DigitalTwinSurveryPanelViewer>(canvas.gameObject, "Survey Panel");
        Wire(survey, "contentHolder", Child("contentHolder", survey.transform));
        survey.transform.Find("contentHolder").gameObject.AddComponent<FrontlineImage>();
        Wire(survey, "questionPrefab", Prefab<DigitalTwinSurveyQuestionViewer>("Survey Question", question =>
        {
            question.slider.minValue = 1;
            question.slider.maxValue = 5;
        }));

        // The twin's settings (its thumbnail, saving and publishing through the editor's network service).
        Add<SELVEVIK.Module.DigitalTwinEditor.DigitalTwinSettingsController>(new GameObject("Digital Twin Settings"));

        // The procedures on the twin's model (the open twin), listed under their folders.
        // They are the knowledge base's project items and folders.
        var items = Asset<ScriptableVariable<Dictionary<string, SELVEVIK.Data.Procedure>>>("activeProjectItems");
        var folders = Asset<ScriptableVariable<Dictionary<string, SELVEVIK.Data.Folder>>>("allProjectFolders");
        var filter = Asset<SELVEVIK.Data.ProceduresAndFoldersFilter>("proceduresAndFoldersFilter");
        Wire(filter, "projectItems", items);
        Wire(filter, "projectFolders", folders);
        var twin = Asset<ScriptableVariable<SELVEVIK.Data.Procedure>>("activeDigitalTwin");
        var procedures = Add<DigitalTwinProceduresPanelController>(new GameObject("Digital Twin Procedures"));
        Wire(procedures, "activeModel", twin);
        Wire(procedures, "projectItems", items);
        Wire(procedures, "projectFolders", folders);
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
        // it, the room hears it from its host.
        ScriptableEvent<List<SELVEVIK.InteractableObjectHolder>> explodeStart = Asset<ScriptableEvent<List<SELVEVIK.InteractableObjectHolder>>>("onExplodePartsStart");
        Wire(Object.FindObjectOfType<ShowInPartsListManager>(true), "onExpandPartsStart", new ScriptableEventInvoker<List<SELVEVIK.InteractableObjectHolder>>(explodeStart));
        Wire(Add<ExplodeSettingsController>(new GameObject("Explode Settings")), "explodeStartEvent", new ScriptableEventListener<List<SELVEVIK.InteractableObjectHolder>>(explodeStart));
        Add<ExpandParts>(new GameObject("Expand Parts"));
        Add<ExplodeViewSynchronizer>(new GameObject("Explode View Synchronizer"));
        var explodePanel = Add<ExplodeSettingsPanelViewer>(canvas.gameObject, "Explode Settings Panel");
        Wire(explodePanel, "onExplodePartsCloseInvoker", new ScriptableEventInvoker(Asset<ScriptableEvent>("onExplodePartsClose")));
        Toggles(explodePanel, "lockButton");
        Part<UnityEngine.UI.Slider>(explodePanel, "maxLevelSlider").maxValue = 5;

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

    /// <summary>The knowledge base's item opening: a loaded twin opens through the twin opening service.</summary>
    private static void AddPart037MainMenuObjects(Canvas canvas)
    {
        Add<KnowledgeBaseItemsOpeningController>(new GameObject("Knowledge Base Items Opening"));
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
