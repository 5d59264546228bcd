using Microsoft.MixedReality.Toolkit;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>The objects the jobs of part 037's src root files S to Z run on, in the scenes that hold them.</summary>
public static partial class Program
{
    /// <summary>
    /// Part 037 S-Z in the twin scene: the VR manager (the desktop's cameras it swaps for MRTK's
    /// rig, the toolkit's and rig's prefabs, the VR menus and the procedure canvas), with the
    /// headset's twin menus under its XR UI (the main menu, the parts catalog, the procedure page,
    /// extract and side panels), the selection of an assembly's parts for the material editor, the extract manager,
    /// the parts' tooltip and the subsystems tree.
    /// </summary>
    private static void AddPart037SZTwinObjects(Canvas canvas, GameObject cameras)
    {
        var vr = new GameObject("VR Manager").AddComponent<VRManager>();
        vr.CamerasParent = cameras;
        GameObject rig = new GameObject("MRTK Camera Rig");
        Child("VR Camera", rig.transform).AddComponent<Camera>();
        // The rig's step turn about the head (VrPlayerRotator), which the controllers' turn input drives.
        var turn = rig.AddComponent<SELVEVIK.RuntimeManagment.VR.VrPlayerRotator>();
        turn.UserHead = rig.transform.Find("VR Camera");
        turn.VRPlayer = rig.transform;
        turn.RotateAmount = 30;
        turn.RotateTime = 0.2f;
        turn.OnRoatate = new UnityEngine.Events.UnityEvent();
        turn.OnRoatateState = new UnityEventBool();
        vr.MrtkCameraPrefab = Player.AsPrefab(rig);
        GameObject toolkit = new GameObject("MRTK Toolkit");
        toolkit.SetActive(false);
        toolkit.AddComponent<MixedRealityToolkit>().enabled = false;
        vr.MrtkToolkitPrefab = Player.AsPrefab(toolkit);
        toolkit.SetActive(true);
        // The VR main menu, with its subsystems content (VRMenu).
        Wire(vr, "VRMainMenuUI", Add<VRMenu>(Child("VR Main Menu", canvas.transform, false)).gameObject);
        vr.ProcedureUICanvas = Child("VR Procedure UI", canvas.transform, false).AddComponent<Canvas>();
        Wire(vr, "ProcedureUI", vr.ProcedureUICanvas.gameObject);
        GameObject xrUI = Child("XR UI", canvas.transform, false);
        Wire(vr, "XrUI", xrUI);
        var menu = Add<XRDigitalTwinMainMenuViewer>(xrUI, "XR Twin Main Menu");
        foreach (string toggle in new[] { "partsCatalogToggle", "subsystemsToggle", "hotSpotsToggle", "operationsToggle", "proceduresToggle", "bookmarksToggle", "xRayToggle", "extractToggle" })
        {
            Add<FrontlineButton>(menu.gameObject, toggle).isToggle = true;
            Wire(menu, toggle, menu.transform.Find(toggle).GetComponent<FrontlineButton>());
        }
        Add<XRPartsCatalogViewer>(xrUI, "XR Parts Catalog");
        // The headset's procedure page, which AR placement hides during a procedure.
        Add<XRProcedurePageViewer>(xrUI, "XR Procedure Page");
        Add<FrontlineButton>(Add<XRExtractPanelViewer>(xrUI, "XR Extract Panel").gameObject, "toggleExtractButton").isToggle = true;
        Add<FrontlineButton>(Add<XRSideButtonsViewer>(xrUI, "XR Side Buttons").gameObject, "showModelButton").isToggle = true;
        foreach (var toggled in new (MonoBehaviour Panel, string Field)[] { (Object.FindObjectOfType<XRExtractPanelViewer>(true), "toggleExtractButton"), (Object.FindObjectOfType<XRSideButtonsViewer>(true), "showModelButton") })
        {
            Wire(toggled.Panel, toggled.Field, toggled.Panel.transform.Find(toggled.Field).GetComponent<FrontlineButton>());
        }
        // The scene holds no rig or toolkit instance until VR starts (the completion below would give them blank ones).
        Player.Post(() => vr.MrtkCameraGameObject = vr.MrtkToolkitGameObject = null);

        new GameObject("Select All Parts In Assembly").AddComponent<SelectAllPartsInAssemblyController>();

        // Extract (the headset's extract panel turns it on and returns the parts): the manager of the
        // parts pulled out, whose colours a step's activators and their hover are lit in.
        var extract = new GameObject("Extract Manager").AddComponent<SELVEVIK.RuntimeManagment.Extract.ExtractManager>();
        extract.ManipulateObjectParams = new ManipulateObjectParams();
        Wire(extract, "eventSystem", Object.FindObjectOfType<UnityEngine.EventSystems.EventSystem>());
        // The parts' tooltip: the name of the hovered part beside the pointer.
        var tooltip = Add<SELVEVIK.RuntimeManagment.ToolTipManager>(canvas.gameObject, "Tool Tip");
        tooltip.TooltipHolder = Add<TeldazoText>(tooltip.gameObject, "Text");
        tooltip.BackgroundImage = Add<UnityEngine.UI.Image>(tooltip.gameObject, "Background");
        tooltip.BackgroundColor = Color.white;
        tooltip.OnTextChangr = new UnityEventBool();
        // The subsystems tree in the parts and subsystems menu's subsystems panel, its rows' switches raising the subsystems manager's events.
        var subsystems = Add<SELVEVIK.RuntimeManagment.SubsystemsList>(Object.FindObjectOfType<SceneRefs>(true).SubsystemsPanel.gameObject, "Subsystems List");
        subsystems.Parameters.Content = Child("Content", subsystems.transform).GetComponent<RectTransform>();
        subsystems.Parameters.ItemPrefab = Prefab<RecyclableItemHolderViewer>("Subsystem Row", row => Get<FrontlineButton>(row, "collapseToggle").isToggle = true).GetComponent<RectTransform>();
        Wire(subsystems, "viewerPrefab", Prefab<SELVEVIK.RuntimeManagment.SubSystemListItemViewer>("Subsystem Item", item => Get<TeldazoButton>(item, "turnOnSystemButton").isToggle = true));
        foreach ((string list, string manager) in new[] { ("onSubsystemToggleChanged", "onSubSystemStateChanged"), ("onIsolateSubsystem", "onIsolateSubsystemClicked") })
        {
            Wire(subsystems, list, new Frontline.ScriptableData.Events.ScriptableEventInvoker<SELVEVIK.RuntimeManagment.Device, bool>(
                Asset<Frontline.ScriptableData.Events.ScriptableEvent<SELVEVIK.RuntimeManagment.Device, bool>>(manager)));
        }
    }

    /// <summary>Part 037 S-Z in the 3D scene: the scene's static interactions a procedure's steps name by id.</summary>
    private static void AddPart037SZThreeDObjects()
    {
        new GameObject("Static Interactions").AddComponent<StaticInteractions>().StaticInteractionsList = new System.Collections.Generic.List<StaticInteraction>();
    }

    /// <summary>
    /// Part 037 S-Z in the immersive room: the host's device switches relayed to the room, the
    /// headset's room panel and its action locker.
    /// </summary>
    private static void AddPart037SZImmersiveRoomObjects(Canvas canvas)
    {
        new GameObject("Subsystems Synchronizer").AddComponent<SubsystemsSynchronizer>();
        var panel = Add<XRImmersiveRoomSidePanel>(canvas.gameObject, "XR Room Side Panel");
        foreach (string toggle in new[] { "ShowParticipentsPanel", "ToggleMic", "ShowRoomInfoButton", "PointerButton" })
        {
            Add<FrontlineButton>(panel.gameObject, toggle).isToggle = true;
            Wire(panel, toggle, panel.transform.Find(toggle).GetComponent<FrontlineButton>());
        }
        Add<XRImmersiveRoomActionLocker>(canvas.gameObject, "XR Room Actions");
    }

    /// <summary>
    /// Part 037 S-Z in the procedure editor: the procedure's info side panel (its description),
    /// the third of the editor's side panels, its field's edits written back to the procedure; the
    /// label on each node's exit.
    /// </summary>
    private static void AddPart037SZEditorObjects(Canvas canvas)
    {
        var editor = Object.FindObjectOfType<SELVEVIK.Managers.ProcedureIOSceneManager>(true);
        var info = Add<SELVEVIK.Managers.Panels.ProcedureInfoSidePanel>(canvas.gameObject, "Procedure Info Side Panel");
        info.ProcedureDescriptionInput = Add<UnityEngine.UI.InputField>(info.gameObject, "Description");
        info.ProcedureDescriptionInput.textComponent = Add<UnityEngine.UI.Text>(info.ProcedureDescriptionInput.gameObject, "Text");
        info.ProcedureDescriptionInput.onEndEdit.AddListener(_ => info.OnTextChanged());
        info.OnUpdated = new UnityEngine.Events.UnityEvent();
        info.OnOpen = new UnityEngine.Events.UnityEvent();
        info.OnClose = new UnityEngine.Events.UnityEvent();
        editor.SidePanels = new[] { editor.SidePanels[0], editor.SidePanels[1], info };
        // Each node's exit (which names its node, as the template holds it) shows the name of its connection (EntryTextHolder).
        foreach (SELVEVIK.NodeTypes.NodeUI node in editor.NodePrefabs)
        {
            node.PrefabItem.RelatedNode = node;
            node.PrefabItem.gameObject.AddComponent<UnityEngine.UI.Text>();
            node.PrefabItem.gameObject.AddComponent<SELVEVIK.Managers.Node.EntryTextHolder>().NodeEntryRef = node.PrefabItem;
        }
    }
}
