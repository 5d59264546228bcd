using System.Collections.Generic;
using Frontline.Data;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using InnovationJam.UI.ScriptableData;
using SELVEVIK.ContextMenu;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The objects the jobs of part 029's files E to L run on, in the scenes the start builds: each
/// scene's builder calls its method here.
/// </summary>
public static partial class Program
{
    /// <summary>
    /// The main menu's: the context menu (the knowledge base's and the quick access lists' item
    /// options), the favourites' quick access list beside the recently viewed one; the immersive
    /// rooms' page, their creation, lobby, admission, participants and loader; the join meeting
    /// and incoming call panels, the high-resolution still for call peers; the guest page (shown
    /// to guests only).
    /// </summary>
    private static void AddPart029ELMainMenuObjects(Canvas canvas)
    {
        Add<QuickAccessPanelViewer>(canvas.gameObject, "Favorites Quick Access Panel");

        // The participants asset holds a list, empty until someone joins.
        Asset<ScriptableVariable<List<Participant>>>("participantsList").Value = new List<Participant>();
        GameObject rooms = Child("Immersive Rooms Page", canvas.transform);
        Add<ImmersiveRoomsPageViewer>(rooms);
        Add<ImmersiveRoomPageController>(rooms);
        GameObject roomManagers = new GameObject("Immersive Rooms");
        Add<ImmersiveRoomCreationController>(roomManagers);
        Add<ImmersiveRoomLobbyController>(roomManagers);
        Add<ImmersiveRoomAdmissionController>(roomManagers);
        var participants = Add<ImmersiveRoomParticipantsListController>(roomManagers);
        // The room's relayed presence messages raise the global events of these names.
        foreach ((string field, string asset) in new[] { ("onUserJoinImmersiveRoomEvent", "On User Join Immersive Room"), ("onUserLeaveImmersiveRoomEvent", "On User Leave Immersive Room"), ("onImmersiveRoomHeartBeatEvent", "On Immersive Room Heart Beat") })
        {
            Wire(participants, field, new ScriptableEventListener<SELVEVIK.Data.Users.AppUserShort>(Asset<ScriptableEvent<SELVEVIK.Data.Users.AppUserShort>>(asset)));
        }
        Add<ImmersiveRoomLoader>(roomManagers);

        Add<JoinMeetingPanel>(canvas.gameObject, "Join Meeting Panel");
        var incomingCall = Add<IncomingCallPanel>(canvas.gameObject, "Incoming Call Panel");
        incomingCall.IncomingCallAudioSource = incomingCall.gameObject.AddComponent<AudioSource>();
        incomingCall.IncomingCallWhileInCallAudioSource = incomingCall.gameObject.AddComponent<AudioSource>();
        Part<UserIconUi>(incomingCall, "UserIconUiRef");
        new GameObject("Evidence Manager").AddComponent<EvidenceManager>();

        GameObject guest = Child("Guest Page", canvas.transform, false);
        Add<GuestPageViewer>(guest);
        Add<GuestPageController>(guest);

        // The menus' canvas stands at the root: it outlives the scene (DontDestroyOnLoad) and shows
        // over an open twin, which hides the main menu's canvas.
        GameObject menuCanvas = new GameObject("Context Menu Canvas", typeof(RectTransform));
        Child("Content", menuCanvas.transform);
        var menus = new GameObject("Context Menu Manager");
        menus.SetActive(false);
        var manager = menus.AddComponent<FrontlineContextMenuManager>();
        Wire(manager, "contextMenuCanvas", menuCanvas.AddComponent<Canvas>());
        Wire(manager, "raycastBlocker", Add<FrontlineButton>(menuCanvas, "Raycast Blocker"));
        var item = Prefab<ContextMenuItemViewer>("Context Menu Item");
        Wire(manager, "contextMenuItemPrefab", Prefab<ContextMenuViewer>("Context Menu", menu => Wire(menu, "contextMenuItemPrefab", item)));
        menus.SetActive(true);
    }

    /// <summary>
    /// The login scene's: the logger's console with its debug menu (it stays across the scenes),
    /// the helpdesk button (it stays too) and the logo with the theme's application name.
    /// </summary>
    private static void AddPart029ELLoginObjects(Canvas canvas)
    {
        GameObject loggerObject = new GameObject("Logger");
        loggerObject.SetActive(false);
        var logger = loggerObject.AddComponent<LoggerMgr>();
        var console = Child("Console Canvas", loggerObject.transform).AddComponent<Canvas>();
        logger.logPanel = Child("Log Panel", console.transform);
        logger.logLinesCont = Child("Lines", logger.logPanel.transform).transform;
        logger.stackText = Child("Stack", console.transform).AddComponent<TextMeshProUGUI>();
        logger.toggleLogButton = Child("Log Button", console.transform).AddComponent<FrontlineButton>();
        logger.toggleLogButton.isToggle = true;
        logger.LogsContainer = Child("Logs", console.transform);
        logger.InspectorContainer = Child("Inspector", console.transform);
        logger.boolVariablesContainer = Child("Variables", console.transform);
        logger.arDebugContainer = Child("AR Debug", console.transform);
        logger.logLinePrefab = Prefab<LogLine>("Log Line");
        var debug = Child("Debug Menu", console.transform, false).AddComponent<LoggerDbgMgr>();
        Wire(debug, "contentContainer", Child("Options", debug.transform).transform);
        Wire(debug, "btnPrefab", Prefab<LoggerDbgBtn>("Debug Button"));
        Wire(debug, "togglePrefab", Prefab<LoggerDbgToggle>("Debug Toggle"));
        Wire(debug, "inputPrefab", Prefab<TMP_InputField>("Debug Input"));
        Wire(debug, "resDropdown", Child("Resolutions", debug.transform).AddComponent<TMP_Dropdown>());
        logger.dbgMgr = debug;
        Wire(logger, "isDeveloperMode", SceneAsset<ScriptableBoolVariable>("Is Developer Mode"));
        Wire(logger, "canvas", console);
        Wire(logger, "searchLogs", Texts(Child("Search", console.transform).AddComponent<TMP_InputField>()));
        Wire(logger, "activeUser", SceneAsset<ScriptableVariable<SELVEVIK.Data.Users.AppUser>>("Active User Variable"));
        Wire(logger, "onIssueReported", new ScriptableEventListener<SELVEVIK.Data.IssueData>(SceneAsset<ScriptableEvent<SELVEVIK.Data.IssueData>>("On Issue Reported")));
        foreach (string name in new[] { "logTypesButton", "warningTypesButton", "errorTypesButton" })
        {
            GameObject toggle = Child(name, console.transform, false);
            toggle.AddComponent<FrontlineButton>().isToggle = true;
            toggle.SetActive(true);
            Wire(logger, name, toggle.GetComponent<FrontlineButton>());
        }
        loggerObject.SetActive(true);

        GameObject helpdeskObject = Child("Helpdesk", canvas.transform, false);
        var helpdesk = helpdeskObject.AddComponent<HelpdeskManager>();
        Wire(helpdesk, "isProcedureOpen", SceneAsset<ScriptableVariable<bool>>("Is Procedure Open Variable"));
        Wire(helpdesk, "isRemoteSupportOpen", SceneAsset<ScriptableVariable<bool>>("Is Remote Support Open"));
        foreach (string name in new[] { "bigBtn", "smallBtn" })
        {
            var button = Child(name, helpdeskObject.transform).AddComponent<Button>();
            button.onClick.AddListener(helpdesk.OnHelpdeskClicked);
            Wire(helpdesk, name, button);
        }
        helpdeskObject.transform.SetParent(null);
        helpdeskObject.SetActive(true);

        var logo = Add<LogoViewer>(canvas.gameObject, "Logo");
        Wire(logo, "icon", Add<TeldazoIcon>(logo.gameObject, "Icon"));
        Wire(logo, "applicationName", Add<TeldazoText>(logo.gameObject, "Application Name"));
    }

    /// <summary>
    /// The immersive room's: the room's toolbar (its toggles mirror the room's shared flags), the
    /// room's info panel, the pointer the user places with a click, the swap of the twin's root for
    /// the room's, and the holder of the room's XR manager.
    /// </summary>
    private static void AddPart029ELImmersiveRoomObjects(Canvas canvas)
    {
        var toolbar = Add<ImmersiveRoomViewer>(canvas.gameObject, "Immersive Room Toolbar");
        foreach (string name in new[] { "exitButton", "showPointerButton", "addMediaButton", "muteMicButton", "participantsListButton", "chatButton" })
        {
            Part<FrontlineButton>(toolbar, name).isToggle = name != "exitButton";
        }
        Add<ImmersiveRoomInfoPanelViewer>(canvas.gameObject, "Immersive Room Info Panel");
        new GameObject("Immersive Room Pointers").AddComponent<ImmersiveRoomPointersController>();
        new GameObject("Immersive Room Root Swap").AddComponent<ImmersiveRoomRootSwapController>();
        var holder = new GameObject("Immersive Room Runtime XR Manager Holder").AddComponent<ImmersiveRoomRuntimeXRManagerHolderController>();
        Child("Runtime XR Manager", holder.transform);
    }

    /// <summary>
    /// The call's: the contact list (the workspace's other users, to call), beside the connection
    /// manager that holds it; its row template waits hidden in its content, its contact empty as
    /// the scene file leaves it.
    /// </summary>
    private static void AddPart029ELCallObjects(RemoteConnectionManager connection, GameObject canvas)
    {
        var contacts = Add<ContactList>(canvas, "Contact List");
        contacts.ContentListHolder = Child("Content", contacts.transform);
        var row = Child("Contact", contacts.ContentListHolder.transform, false).AddComponent<ContactListItem>();
        row.Contact = new SELVEVIK.Data.Users.AppUser();
        row.Initials = Add<TextMeshProUGUI>(row.gameObject, "Initials");
        row.UserName = Add<TextMeshProUGUI>(row.gameObject, "User Name");
        row.UserEmail = Add<TextMeshProUGUI>(row.gameObject, "User Email");
        row.Avatar = Add<Image>(row.gameObject, "Avatar");
        contacts.ContactPrefab = row;
        contacts.AllContactsGameObjects = new List<ContactListItem>();
        connection.ContactList = contacts;
    }
}
