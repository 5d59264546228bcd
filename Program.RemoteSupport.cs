using System;
using System.Collections.Generic;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>The start's remote-support call: the prefab the remote-support page loads by name.</summary>
public static partial class Program
{
    /// <summary>The Resources path RemoteSupportPageController loads the call from.</summary>
    public const string RemoteSupportResource = "Remote Support";

    /// <summary>Prefab viewers the scene being built adds to its viewers manager.</summary>
    private static readonly List<Viewer> partPrefabs = new List<Viewer>();

    /// <summary>
    /// The main menu's objects of the remote-support calls, sockets, scheduling and settings (part
    /// 029 R-S): the scene's socket manager (the login event starts the static socket), the AR and
    /// XR managers a call wires (the screen share manager stands in Program.RemoteSupportJobs.cs), the
    /// remote-support page's and the schedule's controllers, the users list, the settings and window
    /// controllers, the recording and screenshot keys, the popups they open, and the call's prefab
    /// in Resources.
    /// </summary>
    private static void RemoteSupportObjects(Canvas canvas)
    {
        new GameObject("Socket Network Manager").AddComponent<SocketNetworkManager>().InitiateSocketOnStart = true;
        var socketIO = UnityEngine.Object.FindObjectOfType<SocketIONetworkManager>(true);
        UnityEngine.Object.FindObjectOfType<PostLoginManager>().OnUserLogin.AddListener(_ => socketIO.InitiateSocket());

        new GameObject("Main AR Scene Manager").AddComponent<MainARSceneManager>();
        new GameObject("XR Integration Manager").AddComponent<XRIntegrationManager>();
        // The main app's XR manager, which a closed 3D scene's clean-up (MemoryHelper) keeps.
        new GameObject("Runtime Xr Manager").AddComponent<SELVEVIK.RuntimeManagment.VR.RuntimeXrManager>().IsinMainApp = true;
        GameObject controllers = new GameObject("Remote Support Controllers");
        controllers.AddComponent<RemoteSupportPageController>();
        controllers.AddComponent<ScheduleController>();

        // The page's device id sits on the button that copies it.
        var page = UnityEngine.Object.FindObjectOfType<RemoteSupportPageViewer>(true);
        Wire(page, "DeviceIdText", Child("Device Id", Child("Device Id Button", page.transform).AddComponent<FrontlineButton>().transform).AddComponent<FrontlineText>());
        GameObject opener = Child("opener", UnityEngine.Object.FindObjectOfType<ScheduledMeetingsPanelViewer>(true).transform);
        Child("Icon", opener.transform).AddComponent<FrontlineIcon>();
        Wire(UnityEngine.Object.FindObjectOfType<ScheduledMeetingsPanelViewer>(true), "opener", opener.AddComponent<FrontlineButton>());

        var users = Add<RemoteSupportUsersListViewer>(canvas.gameObject, "Remote Support Users");
        var list = Part<RemoteSupportUsersRecycledList>(users, "usersList");
        list.Parameters.Content = Child("Content", list.transform).GetComponent<RectTransform>();
        list.Parameters.Scrollbar = Child("Scrollbar", list.transform).AddComponent<Scrollbar>();
        list.Parameters.ItemPrefab = Prefab<CallUserItemViewer>("Call User Item", item => Part<UserIconViewer>(item, "userIcon")).GetComponent<RectTransform>();

        var settings = new GameObject("Settings Controller");
        settings.AddComponent<SettingsController>();
        settings.AddComponent<ResolutionController>();
        new GameObject("Recording Manager").AddComponent<RecordingManager>();
        new GameObject("Screenshot Tool").AddComponent<ScreenshotTool>();
        // One event system for the app: a scene loaded over the menu brings its own.
        new GameObject("Single Event System Validator").AddComponent<SingleEventSystemValidator>().IsVROpened = Asset<Frontline.ScriptableData.Variables.ScriptableVariable<bool>>("IsVROpened");

        partPrefabs.Add(Prefab<IncomingCallPopupViewer>("Incoming Call Popup", popup => Part<UserIconViewer>(popup, "userIconViewer")));
        // The popup's input has a holder of its own, which the popup hides when it asks for none.
        partPrefabs.Add(Prefab<GeneralMessagePopupViewer>("General Message Popup", popup => Get<FrontlineInputField>(popup, "inputfield").transform.SetParent(Child("Input Holder", popup.transform).transform, false)));
        partPrefabs.Add(Prefab<ScheduledMeetingItemViewer>("Scheduled Meeting"));
        partPrefabs.Add(Prefab<ScheduleCreationFormViewer>("Schedule Creation Form", form =>
        {
            // The twin picker's button has a holder of its own, which the form hides without twins.
            Wire(form, "selectDigitalTwinButton", Child("Select", Child("Select Holder", form.transform).transform).AddComponent<FrontlineButton>());
            Part<DigitalTwinsSelectionViewer>(form, "digitalTwinsSelectionViewer");
        }));

        SwitchWorkspaceObjects(canvas);
        ProcedurePickerObjects();
        BuildRemoteSupportPrefab(Assets);
    }

    /// <summary>
    /// The workspace switch the post-login manager opens (the app bar's "Switch Workspace"): the
    /// panel, shut until opened, with its search, its list and the line it copies per workspace.
    /// </summary>
    private static void SwitchWorkspaceObjects(Canvas canvas)
    {
        GameObject panelObject = Child("Switch Workspace Panel", canvas.transform, false);
        var panel = panelObject.AddComponent<SwitchWorkspacePanel>();
        Wire(panel, "searchInputField", NewInput("Search", panelObject.transform));
        panel.domainLinesContainer = Child("Workspaces", panelObject.transform).transform;
        panel.noWorkspaceText = NewText("No Workspace", panelObject.transform).gameObject;
        panel.domainLine = WorkspaceLine(panelObject.transform);
        UnityEngine.Object.FindObjectOfType<PostLoginManager>().switchWorkspacePanel = panel;
    }

    #region Invited users panel

    /// <summary>
    /// The room settings form's invited-users panel (its "Select invited users" toggle shows it):
    /// the workspace's users, a row each copied from the call's user row, and its close button.
    /// The toggle turning on starts the panel, and a user's call button hands the user to the
    /// form's OnUserSelected.
    /// </summary>
    private static void SelectInvitedUsersObjects(SELVEVIK.Modules.ImmersiveRoom.ImmersiveRoomSettingsPanelViewer form, Canvas canvas)
    {
        GameObject panelObject = Child("Select Invited Users Panel", canvas.transform, false);
        var panel = panelObject.AddComponent<SelectInvitedUsersPanelViewer>();
        Assets(panel);
        Wire(panel, "panelCloserButton", NewButton("Close", panelObject.transform));
        panel.Parameters.Content = Child("Content", panelObject.transform).GetComponent<RectTransform>();
        panel.Parameters.Scrollbar = Child("Scrollbar", panelObject.transform).AddComponent<Scrollbar>();
        panel.Parameters.ItemPrefab = Prefab<CallUserItemViewer>("Invited User Item", item => Part<UserIconViewer>(item, "userIcon")).GetComponent<RectTransform>();
        Wire(form, "selectInvitedUsersHolder", panelObject);
        UnityEventTools.AddPersistentListener(Get<FrontlineButton>(form, "selectInvitedUsersButton").onToggleOn, panel.OnStart);
        var onUserSelected = form.GetType().GetMethod("OnUserSelected", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        panel.OnCallUser = user => onUserSelected.Invoke(form, new object[] { (SELVEVIK.Data.Users.AppUserShort)user });
    }

    #endregion

    /// <summary>
    /// The tasks' procedure picker (their lists' "add"): the project browser's, which the project
    /// browser hands the procedure picked in it.
    /// </summary>
    private static void ProcedurePickerObjects()
    {
        var picker = UnityEngine.Object.FindObjectOfType<SelectProcedurePrefab>(true);
        var files = UnityEngine.Object.FindObjectOfType<ProjectFileManager>(true);
        files.OnProcedureSelectedEvent ??= new UnityEventProcedure();
        UnityEventTools.AddPersistentListener(files.OnProcedureSelectedEvent, picker.AddProcedure);
        var task = UnityEngine.Object.FindObjectOfType<TaskController>(true);
        task.selectProcedure = picker;
        task.TaskProceduresList.SelectProcedurePrefab = picker;
    }

    /// <summary>
    /// Builds the call's prefab and hands it to Resources as "Remote Support": its canvas, the
    /// integrator and the managers it wires (virtual camera, feeds, connection, sessions, sounds,
    /// AR assistance), the conference app with its media socket manager and the participant tile
    /// it copies per peer, and the meeting manager. <paramref name="wireAssets"/> gives each
    /// component the scriptable assets of its scene.
    /// </summary>
    public static RemoteSupportIntegrationManager BuildRemoteSupportPrefab(Action<object> wireAssets)
    {
        var root = Player.AsPrefab(new GameObject(RemoteSupportResource, typeof(RectTransform)));
        GameObject canvas = Child("Remote Support Canvas", root.transform);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasGroup>();
        canvas.AddComponent<CanvasScaler>();

        GameObject cameraObject = Child("Virtual Camera", root.transform);
        var virtualCamera = cameraObject.AddComponent<VirtualCamera>();
        virtualCamera._Camera = cameraObject.AddComponent<Camera>();
        GameObject background = Child("Virtual Camera Background", canvas.transform);
        virtualCamera.VirtualCameraBackground = Child("Background", background.transform).AddComponent<RawImage>();
        virtualCamera.LocalFeedRef = Child("Local Feed", background.transform).AddComponent<RawImage>();

        GameObject arObject = Child("Support AR Manager", root.transform);
        var supportAR = arObject.AddComponent<SupportARManager>();
        supportAR.drawingsCamera = Child("Drawings Camera", arObject.transform).AddComponent<Camera>();
        supportAR.RemoteCamera = Child("Remote Camera", arObject.transform, false).AddComponent<Camera>();
        supportAR.CueHolder = Child("Cue Holder", arObject.transform).transform;
        // Part 029 M-Q: the markers a peer places, one prefab a marker type (pin, beacon, draw, text).
        foreach (MarkerType type in new[] { MarkerType.Pin, MarkerType.Beacon, MarkerType.Draw, MarkerType.Text })
        {
            supportAR.MarkerPrefabs.Add(Prefab<MarkerManager>(type + " Marker", marker => Child("Mesh", marker.transform).AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"))).gameObject);
        }

        GameObject sessionsObject = Child("Support Sessions", canvas.transform);
        sessionsObject.AddComponent<CanvasGroup>();
        sessionsObject.AddComponent<SELVEVIK.Managers.Panelmanager.Panel>();
        var sessions = sessionsObject.AddComponent<SupportSessionsManager>();

        GameObject soundsObject = Child("Call Sounds", root.transform);
        var sounds = soundsObject.AddComponent<RemoteSupportCallSoundsController>();
        Wire(sounds, "audioSource", soundsObject.AddComponent<AudioSource>());

        var feeds = Child("Remote Feed Manager", root.transform).AddComponent<RemoteFeedManager>();
        var connection = Child("Remote Connection Manager", root.transform).AddComponent<RemoteConnectionManager>();

        GameObject videosObject = Child("Videos Holder", canvas.transform);
        var videos = videosObject.AddComponent<SupportARVideosHolder>();
        foreach (string row in new[] { "row1", "row2", "row3", "row4" })
        {
            Wire(videos, row, Child(row, videosObject.transform).AddComponent<HorizontalLayoutGroup>());
        }
        GameObject smallVideos = Child("Small Videos", videosObject.transform);
        Wire(videos, "smallVideoScrollView", smallVideos);
        Wire(videos, "smallVideosRow", Child("Small Videos Row", smallVideos.transform).AddComponent<HorizontalLayoutGroup>());

        BuildCallViewer(canvas.transform, videos);
        BuildInvitePanel(canvas.transform, wireAssets);

        GameObject conferenceObject = Child("Conference App", root.transform);
        var media = conferenceObject.AddComponent<RemoteSupportManager>();
        var conference = conferenceObject.AddComponent<ConferenceApp>();
        conference.RemoteSupportManagerRef = media;
        Wire(conference, "remoteViewHolderPrefab", BuildRemoteViewHolderPrefab(wireAssets));
        Wire(conference, "videosHolder", videos);

        Child("Support AR Meeting Manager", root.transform).AddComponent<SupportARMeetingManager>();
        GameObject voice = Child("Voice", root.transform);
        voice.AddComponent<FrostweepGames.VoicePro.Recorder>();
        voice.AddComponent<FrostweepGames.VoicePro.Listener>();

        var integrator = root.AddComponent<RemoteSupportIntegrationManager>();
        integrator.RemoteSupportCanvas = canvas.GetComponent<Canvas>();
        Wire(integrator, "virtualCamera", virtualCamera);
        Wire(integrator, "remoteFeedManager", feeds);
        Wire(integrator, "remoteConnectionManager", connection);
        Wire(integrator, "supportSessionsManager", sessions);
        Wire(integrator, "callSoundsController", sounds);
        Wire(integrator, "supportARManager", supportAR);
        // Part 029 subfolders: the call's drawing menu and marking manager.
        AddPart029SubCallObjects(root, canvas);
        // Part 029 E-L: the call's contact list.
        AddPart029ELCallObjects(connection, canvas);
        // The remote-support jobs: the drawings' prefab, the feed's picture, the screen choice.
        AddRemoteSupportJobsCallObjects(root);

        foreach (MonoBehaviour component in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            wireAssets(component);
        }
        Player.AddResource(RemoteSupportResource, root);
        return integrator;
    }

    /// <summary>
    /// The call's own view: its content with the videos, the screens to share and the bar of the
    /// call's buttons (end call, video, microphone, chat, participants, captions...).
    /// </summary>
    private static void BuildCallViewer(Transform canvas, SupportARVideosHolder videos)
    {
        GameObject viewerObject = Child("Remote Support Call", canvas);
        var viewer = viewerObject.AddComponent<RemoteSupportCallViewer>();
        GameObject content = Child("Content", viewerObject.transform);
        Wire(viewer, "contentHolder", content);
        Wire(viewer, "videosPanel", Child("Videos Panel", content.transform));
        Wire(viewer, "screensPanel", Child("Screens Panel", viewerObject.transform));
        GameObject chooseScreen = Child("Choose Screen", content.transform, false);
        Child("Label", chooseScreen.transform).AddComponent<TextMeshProUGUI>();
        Wire(viewer, "chooseScreenButtonPrefab", chooseScreen.AddComponent<Toggle>());
        Wire(viewer, "camerasToggleGroup", Child("Cameras", content.transform).AddComponent<ToggleGroup>());
        GameObject bar = Child("Bottom Bar", content.transform);
        foreach (string button in new[] { "endCallButton", "showVideoToggle", "microphoneToggle", "chatToggle", "participantsToggle", "infoPanelToggle",
                     "captionsToggle", "callInfoButton", "drawMenuToggle", "minimizeButton", "settingsToggle", "BluetoothToggle", "moreOptionsToggle", "chooseScreenToggle" })
        {
            var barButton = Child(button, bar.transform).AddComponent<FrontlineButton>();
            barButton.textRef = Child("Text", barButton.transform).AddComponent<FrontlineText>();
            Wire(viewer, button, barButton);
        }
        GameObject missed = Child("Missed Messages", bar.transform, false);
        Wire(viewer, "missedMessagesCounterHolder", missed);
        Wire(viewer, "missedMessagesCounterText", missed.AddComponent<FrontlineText>());
        Wire(viewer, "leftSpacer", Child("Left Spacer", bar.transform));
        Wire(viewer, "rightSpacer", Child("Right Spacer", bar.transform));
        Wire(viewer, "videosHolder", videos);
    }

    /// <summary>
    /// The call's invite panel: the workspace's users (a row each, copied from the row below, with
    /// its call and e-mail invitation buttons), their search and the device number to call.
    /// </summary>
    private static void BuildInvitePanel(Transform canvas, Action<object> wireAssets)
    {
        GameObject panelObject = Child("Invite Panel", canvas);
        var invite = panelObject.AddComponent<RemoteSupportInvitePanelController>();
        Wire(invite, "searchUsersInputField", NewInput("Search Users", panelObject.transform));
        Wire(invite, "deviceNumberInputField", NewInput("Device Number", panelObject.transform));

        var item = Player.AsPrefab(new GameObject("Invite User Item", typeof(RectTransform))).AddComponent<CallUserItemViewer>();
        Wire(item, "userName", NewText("Name", item.transform));
        Wire(item, "callButton", NewButton("Call", item.transform));
        Wire(item, "emailInvitationButton", NewButton("Invite By Mail", item.transform));
        GameObject workspace = Child("Workspace", item.transform);
        Wire(item, "userWorkspaceHolder", workspace);
        Wire(item, "userWorkspaceText", workspace.AddComponent<FrontlineText>());
        GameObject iconObject = Child("User Icon", item.transform);
        var icon = iconObject.AddComponent<UserIconViewer>();
        Wire(icon, "background", iconObject.AddComponent<FrontlineCustomImage>());
        Wire(icon, "guestIcon", Child("Guest", iconObject.transform).AddComponent<FrontlineImage>());
        Wire(icon, "initials", NewText("Initials", iconObject.transform));
        Wire(icon, "onlineStatusIndication", Child("Online", iconObject.transform).AddComponent<FrontlineCustomImage>());
        Wire(item, "userIcon", icon);
        wireAssets(item);
        wireAssets(icon);

        GameObject listObject = Child("Users", panelObject.transform);
        var list = listObject.AddComponent<RemoteSupportUsersRecycledList>();
        list.Parameters.Content = Child("Content", listObject.transform).GetComponent<RectTransform>();
        list.Parameters.Scrollbar = Child("Scrollbar", listObject.transform).AddComponent<Scrollbar>();
        list.Parameters.ItemPrefab = item.GetComponent<RectTransform>();
        // Its rows offer the mail invitation from the first (those of the users already fetched
        // are made as the list wakes, before the panel starts).
        list.showEmailInvitationButton = true;
        invite.usersList = list;
    }

    /// <summary>
    /// One participant's tile: the video, the freeze frame, the name and initials, and the tile's
    /// buttons.
    /// </summary>
    private static RemoteViewHolder BuildRemoteViewHolderPrefab(Action<object> wireAssets)
    {
        var root = Player.AsPrefab(new GameObject("Remote View Holder", typeof(RectTransform)));
        var tile = root.AddComponent<RemoteViewHolder>();
        GameObject video = Child("Video", root.transform);
        tile.VideoRectTransform = video.GetComponent<RectTransform>();
        tile.VideoHolderRef = video.AddComponent<RawImage>();
        video.AddComponent<CanvasGroup>();
        Wire(tile, "videoHolder", tile.VideoRectTransform);
        Wire(tile, "aspectRatioFitter", video.AddComponent<AspectRatioFitter>());
        GameObject freeze = Child("Freeze", root.transform);
        tile.CameraFreezeHolderRef = Child("Freeze Frame", freeze.transform).AddComponent<RawImage>();
        tile.UserNameRef = Child("User Name", root.transform).AddComponent<TextMeshProUGUI>();
        tile.IsMutedGameObject = Child("Muted", root.transform, false);
        GameObject initials = Child("Initials", root.transform);
        Wire(tile, "userInitialsImage", initials.AddComponent<Image>());
        Wire(tile, "userInitialsText", Child("Initials Text", initials.transform).AddComponent<TextMeshProUGUI>());
        foreach (string button in new[] { "maximizeButton", "maximizeButtonSmallState", "toGridButton", "downloadButton", "noiseSuppressionButton", "drawButton" })
        {
            Wire(tile, button, Child(button, root.transform).AddComponent<FrontlineButton>());
        }
        tile.ChalkBoardRaycasterRef = ChalkBoardOnVideo(tile);
        wireAssets(tile);
        wireAssets(tile.ChalkBoardRaycasterRef);
        return tile;
    }
}
