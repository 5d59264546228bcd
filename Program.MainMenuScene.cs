using System.Collections.Generic;
using System.Linq;
using Frontline.Modules.WELSANIA;
using InnovationJam.UI.ScriptableData;
using SELVEVIK.Tools;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>The start's builder of the main menu scene (build index 1, ApplicationConfig.MainMenuSceneName).</summary>
public static partial class Program
{
    /// <summary>
    /// What the main menu holds: its camera, event system and canvas; the managers every scene after
    /// the login finds (the integration layer, Functions, the panel manager, the post-login manager,
    /// the asset bundle loader); the knowledge base (its controllers and page, breadcrumbs, item
    /// cards, the item loading page and the overlay canvas); the procedure runtime (the flow
    /// controller, the session manager, the 2D step panel and the player controls) and the twin
    /// loader. A part adds its objects in <see cref="AddMainMenuObjects"/>.
    /// </summary>
    public static void BuildMainMenuScene()
    {
        Canvas canvas = SceneFrame();

        AppManagers();
        new GameObject("Panel Manager").AddComponent<PanelManager>();
        new GameObject("Post Login Manager").AddComponent<PostLoginManager>();
        new GameObject("Asset Bundle Loader").AddComponent<AssetBundleLoader>();

        GameObject controllers = new GameObject("Controllers");
        Add<KnowledgeBaseController>(controllers);
        Add<KnowledgeBaseProjectsController>(controllers);
        Add<KnowledgeBaseFoldersController>(controllers);
        Add<KnowledgeBaseItemsController>(controllers);
        Add<TopBarController>(controllers);
        Add<FavoritsAndRecentlyViewdController>(controllers);
        Add<OverlayCanvasController>(controllers);
        Add<PagesController>(controllers);
        Add<RemoteSupportSchedulePanelController>(controllers);
        var notifications = Add<NotificationsManager>(canvas.gameObject, "Notifications");
        Wire(notifications, "knowledgeBaseController", controllers.GetComponent<KnowledgeBaseController>());
        Part<NotificationsListAdapted>(notifications, "osaList");
        Wire(Add<NotificationsPanelController>(controllers), "manager", notifications);

        Part<UserIconViewer>(Add<TopBarViewer>(canvas.gameObject, "Top Bar"), "UserIcon");
        Wire(Add<BreadcrumbsViewer>(canvas.gameObject, "Breadcrumbs"), "breadcrumbsItemPrefab", Prefab<BreadcrumbsItem>("Breadcrumbs Item"));
        var knowledgeBasePage = Add<KnowledgeBasePageViewer>(canvas.gameObject, "Knowledge Base Page");
        // The twins' row starts with its leader element, which the page keeps first.
        GameObject twinsRow = Child("digitalTwinsLayout", knowledgeBasePage.transform);
        Child("Leader", twinsRow.transform);
        Wire(knowledgeBasePage, "digitalTwinsLayout", twinsRow.transform);
        Add<OverlayCanvasViewer>(canvas.gameObject, "Overlay Canvas");
        Add<QuickAccessPanelViewer>(canvas.gameObject, "Quick Access Panel");
        // The side bar's page toggles are one group: the page switched to switches the others off.
        var sideBar = Add<SideBarPanelViewer>(canvas.gameObject, "Side Bar Panel");
        var pageToggles = sideBar.gameObject.AddComponent<ToggleGroup>();
        pageToggles.allowSwitchOff = true;
        foreach (string page in new[] { "VirtualRoomToggle", "RemoteSupportToggle", "KnowledgeBaseToggle" })
        {
            Part<FrontlineButton>(sideBar, page).group = pageToggles;
        }
        Add<PagesPanelViewer>(canvas.gameObject, "Pages Panel");
        Add<MainSidePanelViewer>(canvas.gameObject, "Main Side Panel").gameObject.AddComponent<LayoutElement>();
        Add<ScheduledMeetingsPanelViewer>(canvas.gameObject, "Scheduled Meetings Panel").gameObject.AddComponent<LayoutElement>();
        Add<RemoteSupportPageViewer>(canvas.gameObject, "Remote Support Page");
        Add<NotificationsPanelViewer>(canvas.gameObject, "Notifications Panel").gameObject.AddComponent<CanvasGroup>();
        Popups(canvas);
        Part<LanguageDropdownFlagController>(Add<ItemLoadingPageViewer>(canvas.gameObject, "Item Loading Page"), "languageDropdown");
        Add<LoadingBarViewer>(canvas.gameObject, "Loading Bar");
        Add<LoadingToastPopupViewer>(canvas.gameObject, "Loading Toast");

        GameObject procedures = new GameObject("Procedure Runtime");
        Add<ProcedureFlowController>(procedures);
        Add<ProcedureSessionRuntimeManager>(procedures);
        Part<PictureTaker>(Add<ProcedureNodeViewer>(canvas.gameObject, "Procedure Node"), "pictureTaker");
        PlayerControls(canvas);
        Add<DigitalTwinLoadingController>(new GameObject("Digital Twin Loading"));

        AddMainMenuObjects(canvas);

        string scene = SELVEVIK.Static.ApplicationConfig.MainMenuSceneName;
        UIManagers(scene, canvas, Prefab<KnowledgeBaseItemViewer>("Knowledge Base Item", item =>
        {
            item.transform.Find("lastModificationTimeHolder").gameObject.AddComponent<FrontlineImage>();
            item.transform.Find("itemTypeIconHolder").gameObject.AddComponent<FrontlineImage>();
        }), Prefab<QuickAccessPanelItemViewer>("Quick Access Item"), Prefab<VirtualRoomDropdownViewer>("Virtual Room Dropdown"));
        Complete(scene);
    }

    /// <summary>The objects the parts' jobs add to the main menu, beside the frame above.</summary>
    private static void AddMainMenuObjects(Canvas canvas)
    {
        // Part 029 A-D: the consent popup, the chat page, the create-task form, the picture notes,
        // the twin's loading page and culling, the call's camera and video, its captions,
        // call-a-device popup and split screen, the step popup.
        GameObject part029 = new GameObject("Part 029 A-D");
        Add<AllowGatherDataPopup>(canvas.gameObject, "Allow Gather Data Popup");
        GameObject chat = Child("Chat", canvas.transform);
        chat.AddComponent<SELVEVIK.Managers.Panelmanager.Panel>();
        Wire(Add<ChatManager>(chat), "ChatSocketManager", Add<ChatSocketManager>(chat));
        Part<MessagesManager>(chat.GetComponent<ChatManager>(), "MessagesManager");
        Add<ContactsManager>(canvas.gameObject, "Contacts").Chat = chat.GetComponent<ChatManager>();
        Add<SocketIONetworkManager>(part029);
        GameObject createTask = Child("Create Task", canvas.transform);
        createTask.AddComponent<SELVEVIK.Managers.Panelmanager.Panel>();
        Part<TaskProceduresList>(Add<CreateTaskController>(createTask), "TaskProceduresList");
        var notes = Add<AddPicNoteMgr>(canvas.gameObject, "Picture Notes");
        foreach (MonoBehaviour panel in new MonoBehaviour[] { Part<AddPicNote>(notes, "AddNotePanel"), Part<ApproveNote>(notes, "NoteApprovePanel"), Part<ViewNotes>(notes, "MediaGalleryPanel") })
        {
            // Each shown through its canvas group: a closed panel takes no taps.
            panel.gameObject.AddComponent<SELVEVIK.Managers.Panelmanager.Panel>().autoSetCanvasGroup = true;
            panel.gameObject.AddComponent<CanvasGroup>().alpha = 0;
            Wire(panel, "noteMgr", notes);
        }
        Add<DigitalTwinLoadingPageViewer>(canvas.gameObject, "Digital Twin Loading Page");
        Add<DCCManager>(part029);
        Add<ConferenceApp>(part029);
        Add<XRCameraService>(part029);
        Wire(Add<VirtualCamera>(part029), "_Camera", Camera.main);
        Add<CaptionsPanelViewer>(canvas.gameObject, "Captions Panel");
        Add<CallDevicePopupViewer>(canvas.gameObject, "Call Device Popup");
        Add<DualScreenManager>(part029);
        Add<ProcedureNodePopupViewer>(canvas.gameObject, "Procedure Node Popup");

        AddTasksAndShell(canvas);
        AddProjectsChatAndProcedurePage(canvas);
        RemoteSupportObjects(canvas);
        AddProcedurePlayerEnds(canvas);
        AddPart029ELMainMenuObjects(canvas);
        // Part 029 subfolders: the immersive room settings form.
        AddPart029SubMainMenuObjects(canvas);
        SelectInvitedUsersObjects(Object.FindObjectOfType<SELVEVIK.Modules.ImmersiveRoom.ImmersiveRoomSettingsPanelViewer>(true), canvas);
        // The chat's and picture notes' openers, the screen share.
        AddRemoteSupportJobsMainMenuObjects();
        // The rooms grid, the lobby with its Join, the environment.
        AddImmersiveRoomJobsMainMenuObjects(canvas);

        // Parts 025 and 032: the participants list, the procedures' script engine.
        AddSmallPartsMainMenuObjects(canvas);
        AddKnowledgeBaseOpeningSpeechAndDebug();
        // Part 037 twin authoring: the create button and controller, the twin editor it opens.
        AddPart037TwinAuthoringMainMenuObjects(canvas);
        AddPart037MainMenuObjects(canvas);
        AddMainMenuJobs(canvas);
        // The project browser's new procedure opens the procedure editor.
        AddProcedureEditorEntry();
        // Part 037 P-R, the step's read-aloud toggle: its play and pause go to the speech manager,
        // whose clip end (one asset) redraws it and ends the flow controller's wait for speech.
        var readAloud = Add<PlayTTSViewer>(canvas.gameObject, "Play TTS");
        var readAloudToggle = Add<FrontlineButton>(readAloud.gameObject, "playToggle");
        readAloudToggle.isToggle = true;
        Wire(readAloud, "playToggle", readAloudToggle);
        Wire(readAloud, "onPlayClicked", new Frontline.ScriptableData.Events.ScriptableEventInvoker<bool>(Asset<Frontline.ScriptableData.Events.ScriptableEvent<bool>>("onPlayTTSClicked")));
        Wire(readAloud, "onClipEnded", new Frontline.ScriptableData.Events.ScriptableEventListener(Asset<Frontline.ScriptableData.Events.ScriptableEvent>("onClipEnd")));
        Wire(Object.FindObjectOfType<ProcedureFlowController>(), "onClipEnded", new Frontline.ScriptableData.Events.ScriptableEventListener(Asset<Frontline.ScriptableData.Events.ScriptableEvent>("onClipEnd")));
        // Part 037 P-R, a step's activators: the flow controller turns them on and off through the
        // one event each activator listens on.
        Wire(Object.FindObjectOfType<ProcedureFlowController>(), "procedureInteractionActivatorEventInvoker",
            new Frontline.ScriptableData.Events.ScriptableEventInvoker<bool>(Asset<Frontline.ScriptableData.Events.ScriptableEvent<bool>>("procedureInteractionActivatorEvent")));
    }

    /// <summary>
    /// Part 037 G-O: the knowledge base's item loading and opening controllers (an item asked for
    /// by the lists or a deep link is loaded and opened by the service of its kind), the cloud
    /// speech service the step's text-to-speech asks, and the debug screens (a custom server address).
    /// </summary>
    private static void AddKnowledgeBaseOpeningSpeechAndDebug()
    {
        GameObject knowledgeBase = new GameObject("Knowledge Base Items");
        knowledgeBase.AddComponent<KnowledgeBaseItemsLoadingController>();
        knowledgeBase.AddComponent<KnowledgeBaseItemsOpeningController>();
        new GameObject("Google Cloud Network Manager").AddComponent<GoogleCloudNetworkManager>();
        new GameObject("Logs Man").AddComponent<LogsMan>();
    }

    /// <summary>
    /// Part 029 M-Q: the project list and the project browser the post-login manager names (its
    /// panels closed until opened, the project's procedures and folders shown once one is loaded), the
    /// knowledge base's page for phones, the meeting's info panel,
    /// the 2D procedure page around the step panel (its name, options, warning popup, continue
    /// button and closing), the procedure helper, the step's read-aloud controller, the online indicator on the top bar, the
    /// notifications' options (delete all, mark all as read), their list's rows and unread badge, the project browser's app bar and the knowledge
    /// base's entry that picks a procedure there.
    /// </summary>
    private static void AddProjectsChatAndProcedurePage(Canvas canvas)
    {
        GameObject projectBrowser = Child("Project Browser", canvas.transform);
        Add<ProjectUIManager>(projectBrowser, "Projects");
        Wire(GameObject.Find("Post Login Manager").GetComponent<PostLoginManager>(), "projectFileManager", Child("Procedures", projectBrowser.transform, false).AddComponent<ProjectFileManager>());
        Add<MobileKnowledgeBasePageViewer>(canvas.gameObject, "Mobile Knowledge Base Page");
        Add<MeetingInfoPanelViewer>(canvas.gameObject, "Meeting Info Panel");
        GameObject procedurePage = Child("Procedure Page", canvas.transform);
        procedurePage.AddComponent<ProcedurePageViewer>();
        Add<ProcedureNodeOptionsViewer>(procedurePage, "Options").areOptionsVertical = true;
        Add<ProcedureNodePopupViewer>(procedurePage, "Warning Popup");
        Add<ProcedureNodeCustomButtonViewer>(procedurePage, "Continue");
        procedurePage.AddComponent<ProcedureClosingController>();
        new GameObject("Procedure Helper").AddComponent<ProcedureHelper>();
        // The step's text read aloud (its popup's first) by the cloud speech manager.
        GameObject.Find("Procedure Runtime").AddComponent<ProcedureTTSController>();
        Add<OnlineIndicator>(GameObject.Find("Top Bar"), "Online Indicator");
        var notificationOptions = Add<MaterialUI.MaterialDropdown>(GameObject.Find("Notifications"), "Options");
        notificationOptions.optionDataList.options.Add(new MaterialUI.OptionData { text = "Delete all notifications" });
        notificationOptions.optionDataList.options.Add(new MaterialUI.OptionData { text = "Mark all as Read" });
        GameObject.Find("Notifications").GetComponent<NotificationsManager>().dropDown = notificationOptions;
        // The notifications list's rows (a day's heading or a notification with its menu: mark read
        // or unread, delete; and its button, which opens it) and the top bar's unread badge, which
        // finds the manager through the refs holder.
        var notifications = GameObject.Find("Notifications").GetComponent<NotificationsManager>();
        notifications.onNotificationsUnreadCountChange = new UnityEventInt();
        var notificationsList = notifications.GetComponentInChildren<NotificationsListAdapted>(true);
        notificationsList.Parameters.Content = (RectTransform)Child("Content", notificationsList.transform).transform;
        Wire(notificationsList.Parameters, "DesktopItemPrefab", Prefab<NotificationOSAItem>("Notification Row", row =>
        {
            Part<NotificationDateText>(row, "notificationTitle");
            var message = Part<NotificationMessage>(row, "notificationMessage");
            message.dropDown.optionDataList.options.AddRange(new[] { new MaterialUI.OptionData("Mark Read"), new MaterialUI.OptionData("Delete") });
            UnityEditor.Events.UnityEventTools.AddPersistentListener(message.btnContainer.AddComponent<Button>().onClick, message.onBtnClick);
        }).transform);
        var refs = new GameObject("Refs Holder").AddComponent<RefsHolder>();
        refs.notificationsManager = notifications;
        refs.versionUi = GameObject.Find("Top Bar").GetComponentInChildren<VersoinUi>();
        // The project browser's app bar: the user's name and icon, and its menu, each option running
        // the action of its place.
        var appBar = Add<MainAppBar>(projectBrowser, "App Bar");
        var appBarMenu = Add<MaterialUI.MaterialDropdown>(appBar.gameObject, "Menu");
        foreach (string option in new[] { "Account Settings", "Version", "Send Logs", "Switch Workspace", "Quit App", "Loading Screen" })
        {
            appBarMenu.AddData(new MaterialUI.OptionData(option, null, () => appBar.OnDropdownOptionSelected(appBarMenu.currentlySelected)));
        }
        Wire(appBar, "dropdown", appBarMenu);
        Wire(projectBrowser.GetComponentInChildren<ProjectUIManager>(true), "appBar", appBar);
        Wire(projectBrowser.GetComponentInChildren<ProjectFileManager>(true), "appBar", appBar);
        // The knowledge base's entry: it opens the projects panel to pick a procedure for the
        // open-procedure event.
        var projectsManager = projectBrowser.GetComponentInChildren<ProjectUIManager>(true);
        // The row the list copies per project, in its place in the list (one for either layout).
        var projectRow = Add<ProjectUIListItem>(projectsManager.gameObject, "Project Row");
        Blank(projectRow, 1);
        projectRow.gameObject.SetActive(false);
        projectsManager.ListItem = projectsManager.SquareListItem = projectRow;
        GameObject projects = projectsManager.gameObject;
        projects.AddComponent<SELVEVIK.Managers.Panelmanager.Panel>();
        var selectProcedure = projects.AddComponent<SelectProcedurePrefab>();
        Wire(selectProcedure, "projectFileManager", projectBrowser.GetComponentInChildren<ProjectFileManager>(true));
        Wire(Add<MainUI>(canvas.gameObject, "Main UI"), "selectProcedurePrefab", selectProcedure);
        Add<NotificationsButton>(GameObject.Find("Top Bar"), "Notifications Button");
    }

    /// <summary>
    /// Part 037 P-R, the procedure player: the welcome panel that picks a mode and language before a
    /// 3D run, and a run's end: the summary, the survey panel (its question prefab) and the survey
    /// controller beside the flow controller; the popup dialog's canvas (<see cref="PopupDialogCanvas"/>);
    /// and the report-an-issue panel.
    /// </summary>
    private static void AddProcedurePlayerEnds(Canvas canvas)
    {
        PopupDialogCanvas();
        Part<LanguageDropdownFlagController>(Add<ProcedureWelcomePanelViewer>(canvas.gameObject, "Procedure Welcome Panel"), "languageDropdown");
        Add<ProcedureSummaryViewer>(canvas.gameObject, "Procedure Summary");
        var survey = Add<DigitalTwinSurveryPanelViewer>(canvas.gameObject, "Procedure Survey");
        Wire(survey, "questionPrefab", Prefab<DigitalTwinSurveyQuestionViewer>("Survey Question", question =>
        {
            // Five stars.
            question.slider.minValue = 1;
            question.slider.maxValue = 5;
        }));
        Child("contentHolder", survey.transform).AddComponent<FrontlineImage>();
        Wire(survey, "contentHolder", survey.transform.Find("contentHolder").gameObject);
        Add<ProcedureSurveyController>(GameObject.Find("Procedure Runtime"));
        Add<CloudTTSManager>(GameObject.Find("Procedure Runtime"));
        Add<ReportAnIssueController>(canvas.gameObject, "Report An Issue");
    }

    /// <summary>
    /// Part 029 T-Z: the tasks page (the list under its adapter, the task panel with its parts and
    /// its back, the picture attachment and the delete dialog), the user icon's dropdown and the version overlay
    /// beside the top bar, the captions controller, the virtual-room page with the remote
    /// connection interface, and the headset's knowledge base page.
    /// </summary>
    private static void AddTasksAndShell(Canvas canvas)
    {
        GameObject tasksPage = Child("Tasks", canvas.transform);
        tasksPage.AddComponent<SELVEVIK.Managers.Panelmanager.Panel>();
        var tasks = tasksPage.AddComponent<TaskListController>();
        var adapter = Part<TaskListAdapter>(tasks, "TaskListAdapter");
        tasks.ListContent = adapter.Parameters.Content = (RectTransform)Child("Content", adapter.transform).transform;
        adapter.Parameters.ItemPrefab = (RectTransform)Prefab<TaskListObjectController>("Task Row").transform;

        GameObject taskPanel = Child("Task", canvas.transform);
        var task = taskPanel.AddComponent<TaskController>();
        task.panel = taskPanel.AddComponent<SELVEVIK.Managers.Panelmanager.Panel>();
        UnityEventTools.AddPersistentListener(task.panel.OnClose, task.OnClose);
        UnityEventTools.AddPersistentListener(Add<Button>(taskPanel, "Back").onClick, task.OnBackClick);
        Part<TaskDueDateController>(task, "TaskDueDateController").gameObject.AddComponent<Button>();
        Wire(Part<TaskProceduresList>(task, "TaskProceduresList"), "ProcedureListObjectPrefab", Prefab<TaskProcedureListObjectController>("Procedure Row").gameObject);
        Wire(Part<TaskCommentsController>(task, "TaskCommentsController"), "CommentListObjectPrefab", Prefab<TaskCommentListObjectController>("Comment").gameObject);
        Wire(Part<TaskAssignTo>(task, "TaskAssignTo"), "ResultPrefab", AssigneeRow());
        Part<CheckboxToggle>(task, "CheckboxToggle");
        Wire(Part<TaskChecklist>(task, "checklist"), "checklistItemPrefab", Prefab<TaskChecklistItem>("Checklist Item", item =>
        {
            Part<TaskDueDateController>(item, "DueDate").gameObject.AddComponent<Button>();
            Part<TaskProceduresList>(item, "procedureList");
        }));
        Wire(Part<TaskSubtasksList>(task, "subTasks"), "linePrefab", Prefab<TaskSubtaskLine>("Sub Task Line", line =>
            UnityEventTools.AddPersistentListener(line.gameObject.AddComponent<Button>().onClick, line.OnClick)));
        Part<UserIconUi>(task, "UserIconPrefab").gameObject.SetActive(false);
        task.lockBtn = Add<Button>(taskPanel, "Lock");
        task.lockBtn.gameObject.AddComponent<Image>();
        Add<TaskAttachImage>(taskPanel, "Attach Image");
        Wire(Add<TaskDelete>(taskPanel, "Delete"), "Task", task);

        GameObject topBar = GameObject.Find("Top Bar");
        Add<UserIconUi>(topBar, "User Icon Dropdown");
        var version = Add<VersoinUi>(topBar, "Version");
        version.AllVerHolders = new[] { Add<TMPro.TextMeshProUGUI>(topBar, "Version Text") };
        Add<TranslationController>(canvas.gameObject, "Captions");

        var roomsPage = Add<VirtualRoomPageViewer>(canvas.gameObject, "Virtual Room Page");
        Part<DigitalTwinsSelectionViewer>(roomsPage, "selectionList");
        Add<VirtualRoomPageController>(roomsPage.gameObject);
        new GameObject("Remote Connection Interface").AddComponent<RemoteConnectionInterface>();

        // The headset's knowledge base page around its list, on a page of its own: its type
        // filters, the open folder's go back, and its loading overlay while the project loading
        // pipeline fetches the project's items (the pipeline's events). Not on the desktop's
        // knowledge base page, which the pipeline opens at every twin's and room's exit with no
        // project active, while the headset's page titles its bar with the project its projects
        // page keeps active.
        GameObject xrKnowledgeBase = Child("XR Knowledge Base Page", canvas.transform);
        var xrPageVisibility = xrKnowledgeBase.AddComponent<Frontline.PagesSystem.PageVisibilityViewer>();
        Wire(xrPageVisibility, "myPages", new List<SELVEVIK.Data.Page> { Asset<SELVEVIK.Data.Page>("xrKnowledgeBasePage") });
        Wire(xrPageVisibility, "content", Child("Content", xrKnowledgeBase.transform, false).transform);
        var xrKnowledgeBasePage = xrKnowledgeBase.AddComponent<XRKnowledgeBasePageViewer>();
        Wire(xrKnowledgeBasePage, "LoadingDataUI", Child("LoadingDataUI", xrKnowledgeBase.transform, false));
        foreach (string filter in new[] { "allButton", "proceduresButton", "digitalTwinsButton", "mediaButton", "viewUnpublishedButton" })
        {
            Part<FrontlineButton>(xrKnowledgeBasePage, filter).isToggle = true;
        }
        foreach (string fetch in new[] { "Start", "Success", "Fail" })
        {
            Wire(xrKnowledgeBasePage, "fetchingProjectItems" + fetch, new Frontline.ScriptableData.Events.ScriptableEventListener(Asset<Frontline.ScriptableData.Events.ScriptableEvent>("fetchingProjectItems" + fetch + "Event")));
        }
        // The headset's top bar, remote-support page and procedure viewers.
        AddPart029XRMainMenuObjects(canvas);
    }

    #region Scene helpers

    /// <summary>A scene's camera, event system and canvas.</summary>
    private static Canvas SceneFrame()
    {
        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        new GameObject("EventSystem", typeof(EventSystem));
        return new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
    }

    /// <summary>A script on its own child of the parent, or on the parent when no name is given.</summary>
    private static T Add<T>(GameObject parent, string name = null) where T : Component
    {
        return (name == null ? parent : Child(name, parent.transform)).AddComponent<T>();
    }

    /// <summary>
    /// The managers every scene after the login holds (each stays once across the scenes): the
    /// integration layer that hands the UI modules the config and network, Functions, the theme
    /// manager with the built-in themes, and the deep link manager.
    /// </summary>
    private static void AppManagers()
    {
        new GameObject("UI Core Integration Layer").AddComponent<UICoreIntegrationLayer>();
        new GameObject("Functions").AddComponent<Functions>();
        var themes = new GameObject("UI Theme Manager").AddComponent<UIThemeManager>();
        Wire(themes, "themes", new List<Theme> { Asset<Theme>(UIThemeManager.LightThemeName), Asset<Theme>(UIThemeManager.DarkThemeName) });
        new GameObject("Deep Link Manager").AddComponent<DeepLinkManager>();
    }

    /// <summary>The procedure player's controls, the step-changed indicator fading through its canvas group.</summary>
    private static void PlayerControls(Canvas canvas)
    {
        var player = Add<ProcedurePlayerViewer>(canvas.gameObject, "Procedure Player");
        Blank(player, 0);
        player.transform.Find("stepChangedIndicator").gameObject.AddComponent<CanvasGroup>();
    }

    /// <summary>The popup windows manager on the popups' canvas (its first child holds the popups).</summary>
    private static void Popups(Canvas canvas)
    {
        GameObject popupsCanvas = Child("Popups Canvas", canvas.transform);
        popupsCanvas.AddComponent<CanvasGroup>();
        Child("Content", popupsCanvas.transform);
        Wire(new GameObject("Popup Windows Manager").AddComponent<PopupWindowsManager>(), "popupsCanvas", popupsCanvas.AddComponent<Canvas>());
    }

    /// <summary>A part of the owner's own (a sub-view or control of the project's), on a child, in the owner's field.</summary>
    private static T Part<T>(Component owner, string field) where T : Component
    {
        T part = Add<T>(owner.gameObject, field);
        if (part is TMPro.TMP_InputField input)
        {
            Texts(input);
        }
        Wire(owner, field, part);
        Assets(part);
        Blank(part, 1);
        return part;
    }

    /// <summary>A prefab asset of the script, its elements blank (and those its own code looks for), as a list or field of the scene names it.</summary>
    private static T Prefab<T>(string name, System.Action<T> elements = null) where T : Component
    {
        GameObject root = new GameObject(name, typeof(RectTransform));
        T viewer = root.AddComponent<T>();
        if (viewer is TMPro.TMP_InputField input)
        {
            Texts(input);
        }
        Assets(viewer);
        Blank(viewer, 0);
        elements?.Invoke(viewer);
        Player.AsPrefab(root);
        root.SetActive(true);
        return viewer;
    }

    /// <summary>
    /// The scene's UI managers, as the scene lists them: the scene UI manager with the scene's
    /// controllers and the viewers manager with its viewers and prefabs.
    /// </summary>
    private static void UIManagers(string scene, Canvas canvas, params Viewer[] prefabs)
    {
        var sceneUI = new GameObject("Scene UI Manager").AddComponent<SceneUIManager>();
        Wire(sceneUI, "mainCanvas", canvas);
        Wire(sceneUI, "controllers", Object.FindObjectsOfType<FrontlineUIController>(true).Where(found => found.gameObject.scene.name == scene).ToList());

        var viewers = new GameObject("Viewers Manager").AddComponent<ViewersManager>();
        Wire(viewers, "prefabs", prefabs.Concat(partPrefabs).ToList());
        partPrefabs.Clear();
        Wire(viewers, "sceneViewers", Object.FindObjectsOfType<Viewer>(true).Where(found => found.gameObject.scene.name == scene).ToList());
    }

    #endregion
}
