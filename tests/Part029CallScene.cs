using System.Collections.Generic;
using SELVEVIK;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;

/// <summary>
/// The part of the main menu scene that remote-support calls run in, as the scene holds it: the
/// app socket, the session, the AR and XR managers the call's integrator wires, the scene UI with
/// the remote-support page and its viewers, and the call's prefab in Resources.
/// </summary>
internal sealed class Part029CallScene
{
    public readonly Part029Host Host;
    public SocketNetworkManager Socket;
    public RemoteSupportPageController Page;
    public RemoteSupportPageViewer PageViewer;
    public FrontlineButton CreateMeetingButton;
    public FrontlineButton JoinMeetingButton;
    public FrontlineButton CallDeviceButton;
    public FrontlineButton ScheduleButton;
    public CallDevicePopupViewer CallDevicePopup;
    public ScheduledMeetingsPanelViewer SchedulesPanel;

    public Part029CallScene(Part029Host host)
    {
        Host = host;
        host.Add<UICoreIntegrationLayer>("UI Core Integration Layer");
        new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
        host.Theme();
        Socket = host.Add<SocketNetworkManager>("Socket Network Manager", m => m.InitiateSocketOnStart = true);
        host.Add<DeepLinkManager>("Deep Link Manager");
        host.Add<PostLoginManager>("Post Login Manager");
        host.Add<MainARSceneManager>("Main AR Scene Manager");
        host.Add<XRIntegrationManager>("XR Integration Manager", xr =>
        {
            xr.EmptyCamera = new GameObject("Empty Camera").AddComponent<Camera>();
            xr.ARCamera = new GameObject("AR Camera").AddComponent<Camera>();
            xr.ARRaycastManager = xr.gameObject.AddComponent<ARRaycastManager>();
            xr.ARAnchorManager = xr.gameObject.AddComponent<ARAnchorManager>();
            xr.ARSession = xr.gameObject.AddComponent<ARSession>();
        });
        host.Add<SELVEVIK.RuntimeManagment.VR.RuntimeXrManager>("Runtime XR Manager");

        var canvas = new GameObject("Main UI", typeof(RectTransform)).AddComponent<Canvas>();
        PageViewer = host.Add<RemoteSupportPageViewer>("Remote Support Page", viewer =>
        {
            CreateMeetingButton = Button(viewer, "RemoteSupportCreateMeeting");
            JoinMeetingButton = Button(viewer, "RemoteSupportJoinMeeting");
            CallDeviceButton = Button(viewer, "RemoteSupportCallADevice");
            ScheduleButton = Button(viewer, "scheduleMeetingButton");
            Button(viewer, "UsersListButton");
            var deviceId = new GameObject("Device Id Button", typeof(RectTransform)).AddComponent<FrontlineButton>();
            deviceId.transform.SetParent(viewer.transform, false);
            var deviceIdText = new GameObject("Device Id", typeof(RectTransform)).AddComponent<FrontlineText>();
            deviceIdText.transform.SetParent(deviceId.transform, false);
            TestHost.SetField(viewer, "DeviceIdText", deviceIdText);
        }, canvas.transform);
        var usersList = host.Add<RemoteSupportUsersListViewer>("Users List", viewer =>
        {
            TestHost.SetField(viewer, "searchInputField", Input(viewer.transform));
            TestHost.SetField(viewer, "usersList", UsersList(host, viewer.transform));
        }, canvas.transform);
        SchedulesPanel = host.Add<ScheduledMeetingsPanelViewer>("Scheduled Meetings", panel =>
        {
            panel.gameObject.AddComponent<LayoutElement>();
            GameObject opener = TestHost.Child("Opener", panel.transform);
            TestHost.Child("Icon", opener.transform).AddComponent<FrontlineIcon>();
            TestHost.SetField(panel, "opener", opener.AddComponent<FrontlineButton>());
            TestHost.SetField(panel, "openerAnchor", opener.GetComponent<RectTransform>());
            GameObject holder = TestHost.Child("UI", panel.transform);
            TestHost.SetField(panel, "uiHolder", holder);
            TestHost.SetField(panel, "contentHolder", TestHost.Child("Content", holder.transform).transform);
        }, canvas.transform);
        host.Add<ViewersManager>("Viewers Manager", viewers =>
        {
            TestHost.SetField(viewers, "sceneViewers", new List<Viewer> { PageViewer, usersList, SchedulesPanel });
            TestHost.SetField(viewers, "prefabs", new List<Viewer> { IncomingCallPopup(host), MessagePopup(host), ScheduleForm(host), ScheduledMeeting(host) });
        });
        GameObject popupsCanvas = TestHost.Child("Popups Canvas", canvas.transform);
        popupsCanvas.AddComponent<CanvasGroup>();
        TestHost.Child("Content", popupsCanvas.transform);
        host.Add<PopupWindowsManager>("Popup Windows Manager", popups =>
        {
            TestHost.SetField(popups, "popupsCanvas", popupsCanvas.AddComponent<Canvas>());
            TestHost.SetField(popups, "backgroundButton", TestHost.Child("Background", popupsCanvas.transform).AddComponent<Button>());
        });
        CallDevicePopup = host.Add<CallDevicePopupViewer>("Call Device Popup", popup =>
        {
            TestHost.SetField(popup, "panelHolder", TestHost.Child("Panel", popup.transform));
            TestHost.SetField(popup, "closerPanelHolder", TestHost.Child("Closer", popup.transform));
            Button(popup, "closePopupButton");
            Button(popup, "callButton");
            TestHost.SetField(popup, "deviceIdInputField", Input(popup.transform));
        }, canvas.transform);
        // The main menu's context menu, which a scheduled meeting's more-options button opens.
        typeof(Program).GetMethod("ContextMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
        Page = host.Add<RemoteSupportPageController>("Remote Support Page Controller");
        var schedule = host.Add<ScheduleController>("Schedule Controller");
        var schedulePanel = host.Add<RemoteSupportSchedulePanelController>("Remote Support Schedule Panel Controller");
        host.Add<SceneUIManager>("Scene UI Manager", ui => TestHost.SetField(ui, "controllers", new List<FrontlineUIController> { Page, schedule, schedulePanel }));

        Program.BuildRemoteSupportPrefab(host.Wire);
    }

    /// <summary>The users list with its scroll bar and the prefab of its items.</summary>
    private RemoteSupportUsersRecycledList UsersList(Part029Host host, Transform parent)
    {
        var item = Player.AsPrefab(new GameObject("Call User Item", typeof(RectTransform)));
        var itemViewer = item.AddComponent<CallUserItemViewer>();
        TestHost.SetField(itemViewer, "userName", TestHost.Child("Name", item.transform).AddComponent<FrontlineText>());
        Button(itemViewer, "callButton");
        Button(itemViewer, "emailInvitationButton");
        TestHost.SetField(itemViewer, "userIcon", UserIcon(item.transform));
        GameObject workspace = TestHost.Child("Workspace", item.transform);
        TestHost.SetField(itemViewer, "userWorkspaceHolder", workspace);
        TestHost.SetField(itemViewer, "userWorkspaceText", workspace.AddComponent<FrontlineText>());
        host.Wire(itemViewer);
        return host.Add<RemoteSupportUsersRecycledList>("Users", list =>
        {
            list.Parameters.Content = TestHost.Child("Content", list.transform).GetComponent<RectTransform>();
            list.Parameters.Scrollbar = TestHost.Child("Scrollbar", list.transform).AddComponent<Scrollbar>();
            list.Parameters.ItemPrefab = item.GetComponent<RectTransform>();
        }, parent);
    }

    /// <summary>The incoming call popup the popups manager makes from its prefab.</summary>
    private static IncomingCallPopupViewer IncomingCallPopup(Part029Host host)
    {
        var popup = Player.AsPrefab(new GameObject("Incoming Call Popup", typeof(RectTransform))).AddComponent<IncomingCallPopupViewer>();
        TestHost.SetField(popup, "userIconViewer", UserIcon(popup.transform));
        TestHost.SetField(popup, "callingUser", TestHost.Child("Calling User", popup.transform).AddComponent<FrontlineText>());
        TestHost.SetField(popup, "incomingCallText", TestHost.Child("Incoming Call", popup.transform).AddComponent<FrontlineText>());
        Button(popup, "acceptButton");
        Button(popup, "declineButton");
        TestHost.SetField(popup, "audioSource", popup.gameObject.AddComponent<AudioSource>());
        host.Wire(popup);
        return popup;
    }

    /// <summary>The popup of a message or a typed value the popups manager makes from its prefab.</summary>
    private static GeneralMessagePopupViewer MessagePopup(Part029Host host)
    {
        var popup = Player.AsPrefab(new GameObject("General Message Popup", typeof(RectTransform))).AddComponent<GeneralMessagePopupViewer>();
        GameObject deviceId = TestHost.Child("Device Id", popup.transform);
        TestHost.SetField(popup, "deviceIDHolder", deviceId);
        TestHost.SetField(popup, "deviceID", deviceId.AddComponent<FrontlineText>());
        TestHost.SetField(popup, "title", TestHost.Child("Title", popup.transform).AddComponent<FrontlineText>());
        TestHost.SetField(popup, "message", TestHost.Child("Message", popup.transform).AddComponent<FrontlineText>());
        foreach (string button in new[] { "confirmationButton", "declineButton", "closeButton" })
        {
            Button(popup, button).textRef = TestHost.Child("Text", TestHost.Get<FrontlineButton>(popup, button).transform).AddComponent<FrontlineText>();
        }
        TestHost.SetField(popup, "inputfield", Input(popup.transform));
        host.Wire(popup);
        return popup;
    }

    /// <summary>The form of a scheduled meeting, made in the popups canvas.</summary>
    private static ScheduleCreationFormViewer ScheduleForm(Part029Host host)
    {
        var form = Player.AsPrefab(new GameObject("Schedule Creation Form", typeof(RectTransform))).AddComponent<ScheduleCreationFormViewer>();
        GameObject main = TestHost.Child("Main", form.transform);
        TestHost.SetField(form, "mainPanel", main);
        foreach (string button in new[] { "CreateButton", "CancelButton", "StartDayButton", "StartTimeButton", "requiredPasswordToggle", "requiredHostAdmissionToggle",
                     "copyMeetingLinkButton", "createButton", "cancelButton", "digitalTwinPanelBackButton" })
        {
            Button(form, button).textRef = TestHost.Child("Text", TestHost.Get<FrontlineButton>(form, button).transform).AddComponent<FrontlineText>();
        }
        GameObject selectHolder = TestHost.Child("Select Holder", main.transform);
        var select = TestHost.Child("Select", selectHolder.transform).AddComponent<FrontlineButton>();
        select.textRef = TestHost.Child("Text", select.transform).AddComponent<FrontlineText>();
        TestHost.SetField(form, "selectDigitalTwinButton", select);
        TestHost.SetField(form, "formIcon", TestHost.Child("Icon", main.transform).AddComponent<FrontlineIcon>());
        foreach (string text in new[] { "formTitle", "meetingLink", "meetingID", "meetingPassword" })
        {
            TestHost.SetField(form, text, TestHost.Child(text, main.transform).AddComponent<FrontlineText>());
        }
        TestHost.SetField(form, "meetingTopicInputField", Input(main.transform));
        TestHost.SetField(form, "HoursDroupdown", TestHost.Child("Hours", main.transform).AddComponent<FrontlineDropdown>());
        TestHost.SetField(form, "MinuetsDropdown", TestHost.Child("Minutes", main.transform).AddComponent<FrontlineDropdown>());
        GameObject twins = TestHost.Child("Digital Twins", form.transform, false);
        TestHost.SetField(form, "digitalTwinSelectionPanel", twins);
        var twinsViewer = twins.AddComponent<DigitalTwinsSelectionViewer>();
        TestHost.SetField(twinsViewer, "content", TestHost.Child("Content", twins.transform).transform);
        TestHost.SetField(form, "digitalTwinsSelectionViewer", twinsViewer);
        host.Wire(form);
        host.Wire(twinsViewer);
        return form;
    }

    /// <summary>One row of the scheduled meetings list.</summary>
    private static ScheduledMeetingItemViewer ScheduledMeeting(Part029Host host)
    {
        var item = Player.AsPrefab(new GameObject("Scheduled Meeting", typeof(RectTransform))).AddComponent<ScheduledMeetingItemViewer>();
        foreach (string button in new[] { "BackgroundButton", "StartButton", "moreOptionsButton" })
        {
            Button(item, button);
        }
        foreach (string text in new[] { "meetingDate", "meetingTitle", "meetingID" })
        {
            TestHost.SetField(item, text, TestHost.Child(text, item.transform).AddComponent<FrontlineText>());
        }
        host.Wire(item);
        return item;
    }

    /// <summary>A user's avatar: background, guest icon, initials and online dot.</summary>
    public static UserIconViewer UserIcon(Transform parent)
    {
        GameObject iconObject = TestHost.Child("Icon", parent);
        var icon = iconObject.AddComponent<UserIconViewer>();
        TestHost.SetField(icon, "background", iconObject.AddComponent<FrontlineCustomImage>());
        TestHost.SetField(icon, "guestIcon", TestHost.Child("Guest", iconObject.transform).AddComponent<FrontlineImage>());
        TestHost.SetField(icon, "initials", TestHost.Child("Initials", iconObject.transform).AddComponent<FrontlineText>());
        TestHost.SetField(icon, "onlineStatusIndication", TestHost.Child("Online", iconObject.transform).AddComponent<FrontlineCustomImage>());
        return icon;
    }

    /// <summary>An input field with the text it shows.</summary>
    public static FrontlineInputField Input(Transform parent)
    {
        var input = TestHost.Child("Input", parent).AddComponent<FrontlineInputField>();
        input.textComponent = TestHost.Child("Text", input.transform).AddComponent<FrontlineText>();
        return input;
    }

    private static FrontlineButton Button(object viewer, string field)
    {
        var button = new GameObject(field, typeof(RectTransform)).AddComponent<FrontlineButton>();
        button.transform.SetParent(((Component)viewer).transform, false);
        TestHost.SetField(viewer, field, button);
        return button;
    }

    public RemoteConnectionManager Connection => Singleton<RemoteConnectionManager>.Instance;

    /// <summary>Runs frames until the app socket is connected.</summary>
    public bool Connect() => Player.RunUntil(() => Socket.isConnected, 3000);
}

/// <summary>
/// Another party of a call on the media server: its own socket, which joins the rooms it is asked
/// to and records the room messages it gets.
/// </summary>
internal sealed class Part029MediaPeer
{
    public readonly string Sid;
    public readonly BestHTTP.SocketIO3.SocketManager Manager;
    public readonly List<(string Event, SocketMessage Message)> Received = new List<(string, SocketMessage)>();

    public Part029MediaPeer(Part029Host host, string sid, params string[] events)
    {
        Sid = sid;
        Manager = new BestHTTP.SocketIO3.SocketManager(new System.Uri(host.Sockets.Address + "socket.io/"), new BestHTTP.SocketIO3.SocketOptions());
        foreach (string name in events)
        {
            Manager.Socket.On<BestHTTP.SocketIO3.SocketManager, BestHTTP.SocketIO3.Socket, string>(name, (manager, socket, text) =>
                Received.Add((name, Newtonsoft.Json.JsonConvert.DeserializeObject<SocketMessage>(text))));
        }
        // Each party is in the room of its session id, where messages meant for it go.
        Manager.Socket.Emit("JoinRoom", sid);
    }

    /// <summary>A room message from this party, as its app sends it.</summary>
    public void Send(string eventName, string roomId, string data = "", MessageId id = MessageId.ChatMessage)
    {
        Manager.Socket.Emit(eventName, Newtonsoft.Json.JsonConvert.SerializeObject(new SocketMessage
        {
            roomId = roomId,
            data = data,
            MessageIdRef = id,
            SenderSocketId = Sid,
            Sender = new SELVEVIK.Data.Users.AppUserShort { id = "u-" + Sid, Name = "Ben", LastName = "Field", Email = "ben@acme.test", DeviceGuid = "987654321" }
        }));
    }

    /// <summary>A binary message: the length of the JSON header, the header, the payload.</summary>
    public void SendBinary(string eventName, object header, byte[] payload)
    {
        byte[] json = System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(header));
        var data = new List<byte>(System.BitConverter.GetBytes(json.Length));
        data.AddRange(json);
        data.AddRange(payload);
        Manager.Socket.Emit(eventName, data.ToArray());
    }
}
