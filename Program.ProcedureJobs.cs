using SELVEVIK.Managers;
using SELVEVIK.NodeTypes;
using SELVEVIK.RuntimeManagment.Managers;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The procedures' jobs in the start's scenes: the procedure editor (its way in from the main
/// menu, its buttons, node templates and side panels), the editor's preview in the 3D scene, a 3D
/// run's step panel, player and media with its video in the twin, and the twin's animation builder.
/// </summary>
public static partial class Program
{
    /// <summary>
    /// The main menu's way into the procedure editor: the project browser's "New Procedure" asks for
    /// the procedure's name (ProjectFileManager.PromotCreateNewProcedure) and its new-procedure event
    /// loads the editor scene, which opens on a new procedure of the active project.
    /// </summary>
    private static void AddProcedureEditorEntry()
    {
        var files = Object.FindObjectOfType<ProjectFileManager>(true);
        var newProcedure = Add<Button>(files.gameObject, "New Procedure");
        UnityEventTools.AddPersistentListener(newProcedure.onClick, files.PromotCreateNewProcedure);
        files.OnNewProcedureEvent ??= new UnityEngine.Events.UnityEvent();
        files.OnNewProcedureEvent.AddListener(() => UnityEngine.SceneManagement.SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.EditorSceneName));
    }

    /// <summary>
    /// The editor's controls: the procedure's name in the main side panel and the header, the
    /// toolbar (add a step, save, preview, back to the main menu), the start and step node templates'
    /// data, entry and exit points (a drag from a node's exit to another node's entry connects
    /// them; a node is selected and dragged by a press on it), and the step side panel's media list.
    /// </summary>
    private static void AddProcedureEditorControls(Canvas canvas)
    {
        var editor = Object.FindObjectOfType<ProcedureIOSceneManager>(true);
        editor.ProcedureNameHeader = Add<Text>(canvas.gameObject, "Procedure Name Header");
        var main = editor.MainProcedureSidePanel;
        foreach (string field in new[] { "ProcedureName", "ProcedureTags" })
        {
            var input = Add<InputField>(main.gameObject, field);
            input.textComponent = Add<Text>(input.gameObject, "Text");
            input.onEndEdit.AddListener(_ => main.OnTextChanged());
            Wire(main, field, input);
        }

        GameObject toolbar = Child("Toolbar", canvas.transform);
        UnityEventTools.AddIntPersistentListener(Add<Button>(toolbar, "Add Step").onClick, editor.AddNewNode, (int)SELVEVIK.Data.Node.Type.Step);
        UnityEventTools.AddPersistentListener(Add<Button>(toolbar, "Save").onClick, editor.SaveProcedure);
        UnityEventTools.AddPersistentListener(Add<Button>(toolbar, "Preview").onClick, editor.PreviewProcedure);
        UnityEventTools.AddPersistentListener(Add<Button>(toolbar, "Main Menu").onClick, editor.LoadMainScene);
        editor.AttachmentTypeTextures = new Sprite[4];

        foreach (NodeUI node in editor.NodePrefabs)
        {
            bool isStart = node == editor.NodePrefabs[0];
            node.ThisNodeInfo.NodeType = (int)(isStart ? SELVEVIK.Data.Node.Type.Start : SELVEVIK.Data.Node.Type.Step);
            node.ThisNodeInfo.ConnectionsData.Add(new SELVEVIK.Data.ConnectionData { ConnectionName = "Next", IsDefault = true });
            node.StepInfo = Add<Text>(node.gameObject, "Step Info");
            UnityEventTools.AddVoidPersistentListener(Trigger(node.gameObject, EventTriggerType.PointerDown), node.OnMopuseD);
            UnityEventTools.AddVoidPersistentListener(Trigger(node.gameObject, EventTriggerType.PointerDown), node.GetComponent<SELVEVIK.Tools.Mover>().OnMouseDown);
            UnityEventTools.AddVoidPersistentListener(Trigger(node.PrefabItem.gameObject, EventTriggerType.PointerDown), node.PrefabItem.MouseDown);
            node.PrefabItem.ThisNodeType = NodeEntryType.Bottom;
            node.PrefabItem.LinePoints = new System.Collections.Generic.List<Vector3>();
            if (!isStart)
            {
                node.EntryNode = Add<NodeEntryManager>(node.gameObject, "Entry");
                node.EntryNode.IsEntry = true;
                node.EntryNode.RelatedNode = node;
                node.EntryNode.ThisNodeType = NodeEntryType.Top;
                node.EntryNode.LinePoints = new System.Collections.Generic.List<Vector3>();
                UnityEventTools.AddVoidPersistentListener(Trigger(node.EntryNode.gameObject, EventTriggerType.PointerEnter), node.EntryNode.MouseEnter);
                UnityEventTools.AddVoidPersistentListener(Trigger(node.EntryNode.gameObject, EventTriggerType.PointerExit), node.EntryNode.MouseExit);
            }
            foreach (NodeEntryManager point in new[] { node.PrefabItem, node.EntryNode })
            {
                if (point != null)
                {
                    point.OnEntry = new UnityEngine.Events.UnityEvent();
                    point.OnExit = new UnityEngine.Events.UnityEvent();
                }
            }
        }

        // The step side panel's media: its rows (each uploads its file) and the button that picks files.
        SELVEVIK.Managers.Panels.SidePanelBase steps = editor.SidePanels[1];
        steps.StepMediaList = Add<StepMediaList>(steps.gameObject, "Step Media List");
        steps.StepMediaList.ListHolder = Child("List Holder", steps.StepMediaList.transform).transform;
        steps.StepMediaList.AllMediaItems = new System.Collections.Generic.List<StepMediaItem>();
        steps.StepMediaList.OnListChanged = new UnityEngine.Events.UnityEvent();
        steps.StepMediaList.OnItemRemoved = new UnityEngine.Events.UnityEvent();
        steps.StepMediaList.prefab = Prefab<StepMediaItem>("Step Media Row", row => row.MediaName = Add<Text>(row.gameObject, "Media Name")).gameObject;
        UnityEventTools.AddPersistentListener(Add<Button>(steps.gameObject, "Add Media").onClick, steps.StepMediaList.SelectNewMediaItem);
    }

    /// <summary>
    /// The 3D scene plays the procedure set before it loads (the editor's preview): its flow
    /// controller opens it on start, through the welcome panel (its modes and languages), with the
    /// speech manager and the procedure's tools the run starts; the step's videos play in the media
    /// viewer's video holder.
    /// </summary>
    private static void AddProcedurePreviewObjects(Canvas canvas)
    {
        Object.FindObjectOfType<ProcedureFlowController>(true).InitProcedureOnStart = true;
        Part<LanguageDropdownFlagController>(Add<ProcedureWelcomePanelViewer>(canvas.gameObject, "Procedure Welcome Panel"), "languageDropdown");
        Add<CloudTTSManager>(GameObject.Find("Procedure Runtime"));
        new GameObject("Procedure Tools").AddComponent<ProcedureToolInteractionController>();
        StepVideo(Object.FindObjectOfType<NodeMediaViewer>(true));
    }

    /// <summary>
    /// A 3D run in the twin scene: its procedure panel holds the step's panel, the player's controls
    /// and the step's media viewer of the twin (pictures, videos, PDFs of the active step, shown full
    /// screen over the twin) with its video player, as the 3D scene holds them; the main menu's
    /// canvas is hidden while the twin is open. The animation builder a step's animation is made in.
    /// </summary>
    private static void AddProcedureRunTwinObjects()
    {
        GameObject panel = Object.FindObjectOfType<SceneRefs>(true).mainProcedurePanel.gameObject;
        var node = Add<ProcedureNodeViewer>(panel, "Procedure Node");
        Part<PictureTaker>(node, "pictureTaker");
        node.is3DProcedure = true;
        var input = Part<FrontlineInputField>(node, "userInputField");
        input.placeholder = Add<FrontlineText>(input.gameObject, "Placeholder");
        var player = Add<ProcedurePlayerViewer>(panel, "Procedure Player");
        Blank(player, 0);
        player.transform.Find("stepChangedIndicator").gameObject.AddComponent<CanvasGroup>();

        GameObject media = Child("Node Media Viewer", panel.transform, false);
        media.AddComponent<VerticalLayoutGroup>();
        var viewer = media.AddComponent<NodeMediaViewer>();
        viewer.IsDigitalTwinMediaViewer = true;
        viewer.VideoControlsViewer = Child("Video Controls", media.transform, false).AddComponent<VideoControlsViewer>();
        viewer.nextMediaButtons = new System.Collections.Generic.List<FrontlineButton> { Add<FrontlineButton>(media, "Next") };
        viewer.backMediaButtons = new System.Collections.Generic.List<FrontlineButton> { Add<FrontlineButton>(media, "Back") };
        viewer.OnLoadAttachment = new UnityEngine.Events.UnityEvent();
        StepVideo(viewer);
        media.SetActive(true);

        // The animation builder shows over the twin's UI, which its main UI switch makes
        // non-interactable (SetMainUI's FusionUI, the twin's canvas group): its own group stays usable.
        Object.FindObjectOfType<CustomInteractionEditor>(true).gameObject.AddComponent<CanvasGroup>().ignoreParentGroups = true;
        // Its save blocks the UI until the step's link has arrived: the blocker, a panel over the UI
        // (on a canvas sorted above the twin's) that takes the clicks, shows for the block event its
        // save raises (their fields name one asset, "blockUIEvent").
        var blockerCanvas = new GameObject("UI Blocker Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        blockerCanvas.sortingOrder = 1;
        var blocker = Add<Image>(blockerCanvas.gameObject, "UI Blocker");
        blocker.rectTransform.anchorMin = Vector2.zero;
        blocker.rectTransform.anchorMax = Vector2.one;
        blocker.rectTransform.sizeDelta = Vector2.zero;
        blocker.gameObject.AddComponent<UIBlockerPanel>();
    }

    /// <summary>
    /// The media viewer's video holder: the video player and its controller, which loads the video
    /// the viewer asks for (its loading request is the controller's), and the controls' display and
    /// play and mute toggles; and its GIF panel with the image its full-screen switch refits.
    /// </summary>
    private static void StepVideo(NodeMediaViewer viewer)
    {
        viewer.VideoHolder = Child("Video Holder", viewer.transform);
        var video = viewer.VideoHolder.AddComponent<VideoController>();
        video._mediaPlayer = video.gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
        video._mediaPlayer.targetTexture = new RenderTexture(16, 16, 0);
        Wire(video, "onVideoLoadingRequest", new Frontline.ScriptableData.Events.ScriptableEventListener<string, bool>(
            Asset<Frontline.ScriptableData.Events.ScriptableEvent<string, bool>>("videoLoadingRequestEvent")));
        GameObject display = Child("Display", viewer.VideoControlsViewer.transform);
        display.AddComponent<RawImage>();
        Wire(viewer.VideoControlsViewer, "videoDisplayRect", display.GetComponent<RectTransform>());
        Toggles(viewer.VideoControlsViewer, "playButton", "videoScreenPlayButton", "muteToggle");
        // The GIF panel's image, which the full-screen switch fits to its parent.
        viewer.GifPlayerPanel = Add<ProGifPlayerPanel>(viewer.gameObject, "Gif Player Panel");
        viewer.GifPlayerPanel.m_GifRawImage = Add<RawImage>(viewer.GifPlayerPanel.gameObject, "Gif Raw Image");
        viewer.GifPlayerPanel.m_GifRawImage.gameObject.AddComponent<RectTransformModifier>();
    }
}
