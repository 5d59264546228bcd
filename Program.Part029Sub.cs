using Frontline.Modules.ImmersiveRoom.SceneObjects;
using SELVEVIK.Managers;
using SELVEVIK.Modules.ImmersiveRoom;
using UnityEngine;
using UnityEngine.AddressableAssets;

/// <summary>
/// The objects the jobs of part 029's subfolders run on, in the scenes the start builds: each
/// scene's builder calls its method here.
/// </summary>
public static partial class Program
{
    /// <summary>
    /// The main menu's: the memory helper that sets the quality picked, the immersive room settings form (its viewer with the time fields and
    /// toggles, and the controller that fills it from the room and writes the room back), and the
    /// environments it offers (loaded by their addressable label) in their panel.
    /// </summary>
    private static void AddPart029SubMainMenuObjects(Canvas canvas)
    {
        Add<ImmersiveRoomSettingsPanelController>(new GameObject("Immersive Room Settings"));
        GameObject form = Child("Immersive Room Settings Panel", canvas.transform, false);
        RoomSettingsForm(form.AddComponent<ImmersiveRoomSettingsPanelViewer>());
        form.SetActive(true);
        // The memory helper the settings' quality choice goes through (it lives on with the application).
        if (!SingletonMonoBehavior<MemoryHelper>.HasInstance)
        {
            new GameObject("Memory Helper").AddComponent<MemoryHelper>();
        }
        new GameObject("Select Environment").AddComponent<SelectEnvironmentController>();
        Wire(Add<SelectEnvironmentPanelViewer>(canvas.gameObject, "Select Environment Panel"), "environmentThumbnailPrefab", Prefab<EnvironmentThumbnailViewer>("Environment Thumbnail"));
        // The opened procedure's start panel (a run in 2D or in 3D), in the player's content that
        // shows while a procedure is open: it starts with the first procedure opened.
        var start = Add<SELVEVIK.APP.ApplicationUI.StartProcedurePanel>(Get<GameObject>(Object.FindObjectOfType<ProcedurePlayerViewer>(true), "contentHolder"), "Start Procedure Panel");
        var runIn3D = Part<UnityEngine.UI.Button>(start, "runIn3DBtn");
        runIn3D.onClick.AddListener(start.StartIn3D);
        Wire(start, "runIn3DControlls", new[] { runIn3D.gameObject });
        Part<TMPro.TMP_Dropdown>(start, "procedures3DDropDown").onValueChanged.AddListener(start.OnDropdownChange);
        // The headset's knowledge base list: the open project's folders and items in the folder open.
        var xrItems = Add<Frontline.Modules.XR.XRKnowledgeBaseItemsListViewer>(canvas.gameObject, "XR Knowledge Base Items");
        xrItems.Parameters.Content = Child("Content", xrItems.transform).GetComponent<RectTransform>();
        xrItems.Parameters.ItemPrefab = Prefab<XRKnowledgeBaseItemViewer>("XR Knowledge Base Item").GetComponent<RectTransform>();
        // The chat's knowledge base: the workspace's projects as buttons beside My Favorites (the
        // button each copies), and the list of the project or favorites picked.
        Add<ChatKnowledgeBaseController>(new GameObject("Chat Knowledge Base"));
        var chatKnowledgeBase = Add<ChatKnowledgeBaseViewer>(canvas.gameObject, "Chat Knowledge Base Panel");
        Get<FrontlineButton>(Part<InnovationJam.UI.ScriptableData.ChatProjectButtonViewer>(chatKnowledgeBase, "favoritesButton"), "backgroundToggle").isToggle = true;
        var chatProjects = Part<ChatProjectList>(chatKnowledgeBase, "projectList");
        chatProjects.Parameters.Content = Child("Content", chatProjects.transform).GetComponent<RectTransform>();
        chatProjects.Parameters.ItemPrefab = Prefab<RecyclableItemHolderViewer>("Chat Project Row", row => Get<FrontlineButton>(row, "collapseToggle").isToggle = true).GetComponent<RectTransform>();
        Wire(chatProjects, "viewerPrefab", Prefab<ChatProjectItemViewer>("Chat Project Item"));
        // The twin selection: its panel and the workspace's projects with their twins (a row holder
        // and the row's viewer as its prefabs).
        Add<SelectDigitalTwinPanelViewer>(canvas.gameObject, "Select Digital Twin Panel");
        var twins = Add<SELVEVIK.Modules.ImmersiveRoom.Digital_Twins_Panel.WorkspaceDigitalTwinList>(canvas.gameObject, "Workspace Digital Twin List");
        twins.Parameters.Content = Child("Content", twins.transform).GetComponent<RectTransform>();
        twins.Parameters.ItemPrefab = Prefab<RecyclableItemHolderViewer>("Twin Row", row => Get<FrontlineButton>(row, "collapseToggle").isToggle = true).GetComponent<RectTransform>();
        Wire(twins, "viewerPrefab", Prefab<SELVEVIK.Modules.ImmersiveRoom.Digital_Twins_Panel.WorkspaceItemViewer>("Twin Item"));
    }

    /// <summary>
    /// The room settings form's controls its code looks for: the time fields, the admission
    /// dropdown's caption and the toggles (the rooms page's form and the settings panel's room
    /// category hold one each).
    /// </summary>
    private static void RoomSettingsForm(ImmersiveRoomSettingsPanelViewer viewer)
    {
        Part<DropdownInputField>(viewer, "startTimeDropdown");
        Part<DropdownInputField>(viewer, "endTimeDropdown");
        Part<FrontlineDropdown>(viewer, "requireAdmissionDropdown").captionText = Child("Caption", viewer.transform).AddComponent<TMPro.TextMeshProUGUI>();
        foreach (string toggle in new[] { "selectInvitedUsersButton", "selectEnvironmentButton", "selectDigitalTwinButton", "restrictedAccessButton", "publicRoomButton", "requirePasswordButton",
            "hasEndDateButton", "allowAddMediaButton", "allowEditMediaButton", "allowChatButton", "allowShowPointer", "allowInvitations", "disableParticipantsMicrophonesButton", "forceParticipantsViewButton" })
        {
            Part<FrontlineButton>(viewer, toggle).isToggle = true;
        }
    }

    /// <summary>
    /// The immersive room's: the selected object's controls (delete, reset size, edit) and the
    /// text note's editor, the root its objects stand under, the 3D object's, the text note's, the
    /// image's, the PDF's, the internal model's and the measurement's prefabs by their addressable names, and the highlight (its settings' references, the XR highlight material)
    /// that marks the object selected.
    /// </summary>
    private static void AddPart029SubImmersiveRoomObjects(Canvas canvas)
    {
        GameObject controls = Child("Object Controls", canvas.transform);
        controls.AddComponent<CanvasGroup>();
        controls.AddComponent<ObjectControlsManager>();
        GameObject editorObject = Child("Text And Draw Editor", canvas.transform);
        editorObject.AddComponent<CanvasGroup>();
        var editor = editorObject.AddComponent<TextAndDrawEditor>();
        var text = Add<TMPro.TMP_InputField>(editorObject, "textInputField");
        text.textComponent = Child("Text", text.transform).AddComponent<TMPro.TextMeshProUGUI>();
        Wire(editor, "textInputField", text);
        Asset<Frontline.ScriptableData.ScriptableTransformVariable>("Immersive Room Root Transform").Value = new GameObject("Immersive Room Root").transform;
        Addressables.Register("3D Scene Object", Prefab<SceneObject3D>("3D Scene Object", sceneObject => sceneObject.gameObject.AddComponent<Lean.Touch.LeanSelectable>()).gameObject);
        Addressables.Register("Text Scene Object", Prefab<TextNodeSceneObject>("Text Scene Object", MovableRoomObject).gameObject);
        Addressables.Register("Image Scene Object", Prefab<ImageSceneObject>("Image Scene Object", image =>
        {
            MovableRoomObject(image);
            Get<UnityEngine.UI.Image>(image, "image").gameObject.AddComponent<UnityEngine.UI.AspectRatioFitter>();
        }).gameObject);
        Addressables.Register("PDF Scene Object", Prefab<PDFSceneObject>("PDF Scene Object", MovableRoomObject).gameObject);
        // The video's: its room player (the video player and its controls, shown once it starts).
        Addressables.Register("Video Scene Object", Prefab<VideoSceneObject>("Video Scene Object", video =>
        {
            MovableRoomObject(video);
            var room = Add<ImmersiveRoomVideoController>(video.gameObject, "Video");
            var player = Child("Player", room.transform, false).AddComponent<VideoController>();
            player._mediaPlayer = player.gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
            player._mediaPlayer.targetTexture = new RenderTexture(16, 16, 0);
            Assets(player);
            var controls = Child("Video Controls", room.transform, false).AddComponent<VideoControlsViewer>();
            Assets(controls);
            GameObject display = Child("Display", controls.transform);
            display.AddComponent<UnityEngine.UI.RawImage>();
            Wire(controls, "videoDisplayRect", display.GetComponent<RectTransform>());
            Blank(controls, 1);
            Wire(room, "videoController", player);
            Wire(room, "videoViewer", controls);
            Wire(video, "videoController", room);
        }).gameObject);
        Addressables.Register("Internal Model Scene Object", Prefab<InternalModelSceneObject>("Internal Model Scene Object").gameObject);
        Addressables.Register("Measure Scene Object", Prefab<MeasureSceneObject>("Measure Scene Object", measure =>
        {
            Wire(measure, "pointPrefab", Prefab<MeasurePointController>("Measure Point", point => Child("Sphere", point.transform)));
            Wire(measure, "textPrefab", Prefab<FrontlineText>("Measure Label").gameObject);
        }).gameObject);
        // The room's twin library, shown while the model library is open.
        GameObject library = Child("Digital Twins Library", canvas.transform);
        library.AddComponent<CanvasGroup>();
        library.AddComponent<SELVEVIK.Scripts.VirtualMeetingRoom.Managers.DigitalTwinsLibraryViewer>();
        Assets(HighlightManager.Instance);
        if (!XRHighlight.HighlighMaterial)
        {
            XRHighlight.HighlighMaterial = new Material(Shader.Find("Standard")) { name = "XR Highlight" };
        }
    }

    /// <summary>What a room object's prefab holds to be picked, bounded and moved.</summary>
    private static void MovableRoomObject(Component sceneObject)
    {
        sceneObject.gameObject.AddComponent<Lean.Touch.LeanSelectable>();
        sceneObject.gameObject.AddComponent<Microsoft.MixedReality.Toolkit.UI.BoundingBox>();
        sceneObject.gameObject.AddComponent<Microsoft.MixedReality.Toolkit.UI.MoveAxisConstraint>();
    }

    /// <summary>
    /// The remote support call's: the marking manager the drawing tools set, and the drawing menu
    /// over the peer's video (its tools and pause are toggles; the pause, high-resolution and scan
    /// overlay buttons share a back panel) with its colours.
    /// </summary>
    private static void AddPart029SubCallObjects(GameObject root, GameObject canvas)
    {
        Child("Marking Manager", root.transform).AddComponent<MarkingManager>();
        var menu = Child("Remote Support Draw Menu", canvas.transform).AddComponent<InnovationJam.UI.ScriptableData.RemoteSupportDrawMenuViewer>();
        GameObject content = Child("Content", menu.transform);
        Wire(menu, "contentHolder", content);
        GameObject backPanel = Child("Back Panel", content.transform);
        foreach (string name in new[] { "drawButton", "beaconButton", "markerButton", "clearLastButton", "clearAllButton", "highResRequestButton", "pauseButton", "scanOverlayButton" })
        {
            bool onBackPanel = name == "highResRequestButton" || name == "pauseButton" || name == "scanOverlayButton";
            var button = Child(name, onBackPanel ? backPanel.transform : content.transform).AddComponent<FrontlineButton>();
            button.isToggle = name != "clearLastButton" && name != "clearAllButton" && name != "highResRequestButton";
            Wire(menu, name, button);
        }
        foreach (Color colour in new[] { Color.red, Color.yellow, Color.blue })
        {
            var picker = Child("Colour", content.transform).AddComponent<InnovationJam.UI.ScriptableData.RemoteSupportDrawColorViewer>();
            var select = Child("Select", picker.transform).AddComponent<FrontlineButton>();
            select.isToggle = true;
            Wire(picker, "colorSelectButton", select);
            var image = Child("Image", picker.transform).AddComponent<FrontlineCustomImage>();
            image.color = colour;
            Wire(picker, "colorImage", image);
        }
    }
}
