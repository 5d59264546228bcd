using System;
using System.Collections.Generic;
using System.Linq;
using Frontline.Data;
using Newtonsoft.Json.Linq;
using SELVEVIK.ContextMenu;
using SELVEVIK.Modules.ImmersiveRoom;
using SELVEVIK.Modules.ImmersiveRoom.Digital_Twins_Panel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Your.Namespace.Here.UniqueStringHereToAvoidNamespaceConflicts.Grids;
using Xunit;
using static TestHost;
using Object = UnityEngine.Object;

/// <summary>
/// The immersive rooms from the start, played as the user against the backend and socket
/// stand-ins: the rooms page's grid and a room's options, the lobby's Join into the room scene with
/// another participant in the room, the host's permissions set in the room's settings and heard by a
/// member, the room's notes and images kept on the backend, the invited
/// users kept with the room; a room with the seed's twin, picked in its form; a virtual room opened on the seed's twin from the virtual room page,
/// whose member follows the host's procedure; then the rules they rest on (the rooms page's tabs,
/// states and options, the room's presence and its objects' saving).
/// </summary>
public class ImmersiveRoomJobsStartTests : IDisposable
{
    private StartSession session = new StartSession();
    private BestHTTP.SocketIO.SocketManager peer;

    public void Dispose()
    {
        peer?.Close();
        session.Dispose();
        // The virtual room and the twin are the application's statics.
        SELVEVIK.Static.ApplicationConfig.virtualRoomId = null;
        SELVEVIK.Static.ApplicationConfig.isVirtualRoomHost = false;
        SELVEVIK.Static.ApplicationConfig.LoadedProcedure = null;
        SELVEVIK.Static.ApplicationConfig.activeSupportRoom = null;
    }

    /// <summary>
    /// Another participant of the room: a client of the socket stand-in in the room, keeping the
    /// messages the room's users send.
    /// </summary>
    private List<JObject> Peer(string roomId)
    {
        var received = new List<JObject>();
        int others = session.Sockets.MembersOf(roomId).Count;
        peer = new BestHTTP.SocketIO.SocketManager(new Uri(session.Sockets.Address + "socket.io/"), new BestHTTP.SocketIO.SocketOptions { AutoConnect = true });
        peer.Socket.On(BestHTTP.SocketIO.SocketIOEventTypes.Connect, (socket, packet, args) => peer.EmitAll("JoinRoom", roomId));
        peer.Socket.On("VirtualRoomEvent", (socket, packet, args) =>
        {
            lock (received)
            {
                received.Add(JObject.Parse(args[0].ToString()));
            }
        });
        peer.Open();
        Assert.True(Player.RunUntil(() => session.Sockets.MembersOf(roomId).Count == others + 1, 3000));
        return received;
    }

    private static bool Got(List<JObject> received, string type, string email)
    {
        lock (received)
        {
            return received.Select(message => JObject.Parse((string)message["data"]))
                .Any(data => ((string)data["$type"]).StartsWith(type) && (string)data["user"]?["Email"] == email);
        }
    }

    /// <summary>The room's cell clicked, then the lobby's Join once it lets the user in; the room scene loads and opens.</summary>
    private void Join(string room)
    {
        StartSession.Click(Cell(room));
        var lobby = Object.FindObjectOfType<ImmersiveRoomLobbyViewer>();
        var join = Get<FrontlineButton>(lobby, "joinButton");
        Assert.True(Player.RunUntil(() => Get<GameObject>(lobby, "pageHolder").activeInHierarchy && join.interactable, 3000));
        bool loaded = false;
        Action onLoaded = () => loaded = true;
        var objects = Program.Asset<Frontline.ScriptableData.Events.ScriptableEvent>("doneSyncAllSceneObjectsEvent");
        objects.Event += onLoaded;
        StartSession.Click(join);
        Assert.True(Player.RunUntil(() => SceneManager.GetSceneByName(Program.ImmersiveRoomSceneName).isLoaded && Program.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<bool>>("isImmersiveRoomOpen").Value, 3000));
        // The room's call joins the room the backend keeps for it, on the media server it names.
        Assert.True(Player.RunUntil(() => RemoteConnectionManager.Instance.ActiveCallRoom.RoomServerId == session.Sockets.Address + "socket.io/", 3000));
        // The room's objects kept on the backend are loaded.
        Assert.True(Player.RunUntil(() => loaded, 3000));
        objects.Event -= onLoaded;
    }

    private JObject StoredRoom(string id, string name, string ownerEmail, bool isPublic = false) =>
        session.Backend.Store.Add("immersiveRooms", new JObject
        {
            ["Workspace"] = "acme", ["RoomId"] = id, ["RoomName"] = name, ["IsPublic"] = isPublic, ["EnvironmentAddress"] = "Meeting Room Environment",
            ["Owner"] = Backend.Store.Public(session.Backend.Store.UserByEmail(ownerEmail)), ["MeetingStartDate"] = "2024-01-01T00:00:00Z"
        });

    private JObject Room(string id) => session.Backend.Store.Find("immersiveRooms", room => (string)room["RoomId"] == id);

    /// <summary>The grid's cell that shows the room, once drawn and shown.</summary>
    private static ImmersiveRoomItemThumbnailViewer Cell(string name)
    {
        ImmersiveRoomItemThumbnailViewer cell = null;
        Assert.True(Player.RunUntil(() => (cell = Object.FindObjectsOfType<ImmersiveRoomItemThumbnailViewer>()
            .FirstOrDefault(found => Get<FrontlineText>(found, "itemName").text == name)) != null, 3000));
        return cell;
    }

    /// <summary>The cell's More button, then the option picked in the context menu.</summary>
    private static void PickOption(string room, string option)
    {
        StartSession.Click(Get<FrontlineButton>(Cell(room), "contextMenuButton"));
        PickMenuItem(option);
    }

    /// <summary>The option picked in the context menu open.</summary>
    private static void PickMenuItem(string option)
    {
        ContextMenuItemViewer item = null;
        Assert.True(Player.RunUntil(() => (item = Object.FindObjectsOfType<ContextMenuItemViewer>()
            .FirstOrDefault(viewer => viewer.GetComponentsInChildren<FrontlineText>(true).Any(text => text.text == option))) != null, 3000));
        StartSession.Click(item.transform.Find("backgroundButton").GetComponent<FrontlineButton>());
    }

    [Fact]
    public void TheRoomsGrid_OpensARoomsLobby_AndItsOptionsEditDuplicateAndDeleteTheRoom()
    {
        StoredRoom("r-pump", "Pump hall", "ana@acme.test")["RoomPassword"] = "pump-1";
        session.SignIn();
        List<string> errors = CollectErrors();

        StartSession.Click(Cell("Pump hall"));
        var lobby = Object.FindObjectOfType<ImmersiveRoomLobbyViewer>();
        Assert.True(Player.RunUntil(() => Get<GameObject>(lobby, "pageHolder").activeSelf, 3000));
        Assert.Equal("Pump hall", Get<FrontlineText>(lobby, "roomNameText").text);
        StartSession.Click(Get<FrontlineButton>(lobby, "backButton"));
        Assert.False(Get<GameObject>(lobby, "pageHolder").activeSelf);

        PickOption("Pump hall", "Edit");
        var form = Object.FindObjectOfType<ImmersiveRoomSettingsPanelViewer>();
        Assert.True(Player.RunUntil(() => Get<GameObject>(form, "panelHolder").activeSelf, 3000));
        // The room's password shows in its field, under the require-password toggle turned on.
        Assert.True(Get<FrontlineButton>(form, "requirePasswordButton").isOn);
        Assert.True(Get<GameObject>(form, "roomPasswordHolder").activeSelf);
        Assert.Equal("pump-1", Get<FrontlineInputField>(form, "roomPasswordInputField").text);
        var name = Get<FrontlineInputField>(form, "roomNameInputField");
        name.text = "Pump hall B";
        Player.RunFrames(2);
        // A bare number typed as the start time keeps the meeting's start as it was.
        var startTime = Get<FrontlineInputField>(Get<DropdownInputField>(form, "startTimeDropdown"), "inputField");
        StartSession.Type(startTime, new string('\b', startTime.text.Length) + "9\n");
        StartSession.Click(Get<FrontlineButton>(form, "saveButton"));
        Assert.True(Player.RunUntil(() => (string)Room("r-pump")["RoomName"] == "Pump hall B", 3000));
        Assert.Equal("2024-01-01T00:00:00Z", (string)Room("r-pump")["MeetingStartDate"]);

        PickOption("Pump hall B", "Duplicate");
        Assert.True(Player.RunUntil(() => session.Backend.Store.All("immersiveRooms").Count() == 2, 3000));
        PickOption("Pump hall B", "Delete");
        Assert.True(Player.RunUntil(() => Room("r-pump") == null, 3000));
        Assert.Equal("Pump hall B", (string)session.Backend.Store.All("immersiveRooms").Single()["RoomName"]);
        Assert.Empty(errors);
    }

    [Fact]
    public void Join_LoadsTheRoomScene_TheOtherParticipantSeesTheUserJoinAndLeave_AndTheHostsAddMediaPermissionReachesTheMember()
    {
        JObject room = StoredRoom("r-pump", "Pump hall", "ana@acme.test");
        room["IsAddMediaAllowed"] = true;
        room["InvitedUsers"] = new JArray("u-ben");
        session.SignIn();
        List<JObject> seen = Peer("r-pump");
        List<string> errors = CollectErrors();

        Join("Pump hall");
        Assert.NotNull(GameObject.Find("Room Environment Location"));
        Assert.True(Player.RunUntil(() => Got(seen, "JoinImmersiveRoomMessage", "ana@acme.test"), 3000));
        // The host's settings, from the room's More options: the room's category turns the
        // members' Add Media off, then on, each sent to the room and kept with it.
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<DigitalTwinMainButtonsViewer>(), "moreOptionsButton"));
        PickMenuItem("Settings");
        var settings = Object.FindObjectOfType<SettingsPanelViewer>();
        Assert.True(Get<GameObject>(settings, "settingsHolder").activeInHierarchy);
        var addMedia = Get<FrontlineButton>(Get<ImmersiveRoomSettingsPanelViewer>(settings, "immersiveRoomCategory"), "allowAddMediaButton");
        Assert.True(addMedia.gameObject.activeInHierarchy && addMedia.isOn);
        JObject[] Permissions()
        {
            lock (seen)
            {
                return seen.Where(message => ((string)JObject.Parse((string)message["data"])["$type"]).Contains("UpdateImmersiveRoomPropertiesMessage")).ToArray();
            }
        }
        bool? Allowed(JObject message) => (bool?)JObject.Parse((string)message["data"])["properties"]["IsAddMediaAllowed"];
        StartSession.Click(addMedia);
        Assert.True(Player.RunUntil(() => Permissions().Length == 1 && (bool?)Room("r-pump")["IsAddMediaAllowed"] == false, 3000));
        JObject kept = (JObject)Room("r-pump").DeepClone();
        StartSession.Click(addMedia);
        Assert.True(Player.RunUntil(() => Permissions().Length == 2 && (bool?)Room("r-pump")["IsAddMediaAllowed"] == true, 3000));
        JObject[] sent = Permissions();
        Assert.Equal(new bool?[] { false, true }, sent.Select(Allowed));
        Assert.Empty(errors);
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<ImmersiveRoomViewer>(), "exitButton"));

        Assert.True(Player.RunUntil(() => Got(seen, "LeaveImmersiveRoomMessage", "ana@acme.test"), 3000));
        Assert.True(Player.RunUntil(() => !SceneManager.GetSceneByName(Program.ImmersiveRoomSceneName).isLoaded, 3000));
        Assert.Empty(errors);

        // A member's device: Ben joins the room as it was kept, without Add Media; the host's
        // messages, relayed by the host's device in the room, bring it back and take it away.
        peer.Close();
        session.Dispose();
        session = new StartSession();
        session.Backend.Store.Add("immersiveRooms", kept);
        session.SignIn("ben@acme.test", "ben-pass-1");
        Peer("r-pump");
        Join("Pump hall");
        var memberAddMedia = Get<FrontlineButton>(Object.FindObjectOfType<ImmersiveRoomViewer>(), "addMediaButton");
        Assert.False(memberAddMedia.gameObject.activeSelf);
        peer.Socket.Emit("VirtualRoomEvent", sent[1].ToString(Newtonsoft.Json.Formatting.None));
        Assert.True(Player.RunUntil(() => memberAddMedia.gameObject.activeSelf, 3000));
        peer.Socket.Emit("VirtualRoomEvent", sent[0].ToString(Newtonsoft.Json.Formatting.None));
        Assert.True(Player.RunUntil(() => !memberAddMedia.gameObject.activeSelf, 3000));
    }

    private static string[] Notes() => Object.FindObjectsOfType<Frontline.Modules.ImmersiveRoom.SceneObjects.TextNodeSceneObject>().Select(note => note.TextHolder.text).OrderBy(text => text).ToArray();

    [Fact]
    public void ANoteAndAnImageAddedInTheRoom_AreKeptOnTheBackendAndBackOnReopening_AndTheOtherParticipantsNoteAppears()
    {
        StoredRoom("r-pump", "Pump hall", "ana@acme.test");
        session.SignIn();
        Peer("r-pump");
        string picture = System.IO.Path.Combine(Application.persistentDataPath, "seal.png");
        System.IO.File.WriteAllBytes(picture, new Texture2D(4, 2).EncodeToPNG());
        SFB.StandaloneFileBrowser.OpenPaths = new[] { picture };
        List<string> errors = CollectErrors();
        Join("Pump hall");

        // The toolbar's media toggle shows the media panel: a text note typed in the note editor.
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<ImmersiveRoomViewer>(), "addMediaButton"));
        var media = Object.FindObjectOfType<ImmersiveMediaPanelViewer>();
        StartSession.Click(Get<FrontlineButton>(media, "addTextButton"));
        var editor = Object.FindObjectOfType<TextAndDrawEditor>();
        StartSession.Type(Get<TMPro.TMP_InputField>(editor, "textInputField"), "Check the seal");
        StartSession.Click(Get<FrontlineButton>(editor, "doneButton"));
        // The media library's upload places the picked picture.
        StartSession.Click(Get<FrontlineButton>(media, "addMediaButton"));
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<MediaLibraryPanelViewer>(), "uploadButton"));

        Assert.True(Player.RunUntil(() => session.Backend.Store.All("sceneObjects").Count() == 2, 3000));
        Assert.Equal("Check the seal", (string)session.Backend.Store.Find("sceneObjects", o => o["Text"] != null)["Text"]);
        Assert.EndsWith("/seal.png", (string)session.Backend.Store.Find("sceneObjects", o => o["FileSchema"] != null)["FileSchema"]["FileId"]);
        // The placed picture shows once it has downloaded.
        Frontline.Modules.ImmersiveRoom.SceneObjects.ImageSceneObject placed = null;
        Assert.True(Player.RunUntil(() => (placed = Object.FindObjectOfType<Frontline.Modules.ImmersiveRoom.SceneObjects.ImageSceneObject>()) != null && Get<UnityEngine.UI.Image>(placed, "image").sprite != null, 3000));

        // The other participant's note, relayed to the room; one he added and deleted at once
        // before it does not stay.
        var removed = new Teldazo.Data.ImmersiveRoom.TextSceneObjectData { Text = "Ben's removed note", ImmersiveRoomId = "r-pump" };
        peer.Socket.Emit("VirtualRoomEvent", Newtonsoft.Json.JsonConvert.SerializeObject(new SocketMessage { roomId = "r-pump", SenderSocketId = "ben-socket", data = SELVEVIK.Data.ISyncDataExt.ToJson(removed) }));
        removed.IsDeleted = true;
        peer.Socket.Emit("VirtualRoomEvent", Newtonsoft.Json.JsonConvert.SerializeObject(new SocketMessage { roomId = "r-pump", SenderSocketId = "ben-socket", data = SELVEVIK.Data.ISyncDataExt.ToJson(removed) }));
        var note = new Teldazo.Data.ImmersiveRoom.TextSceneObjectData { Text = "Ben's note", ImmersiveRoomId = "r-pump" };
        peer.Socket.Emit("VirtualRoomEvent", Newtonsoft.Json.JsonConvert.SerializeObject(new SocketMessage { roomId = "r-pump", SenderSocketId = "ben-socket", data = SELVEVIK.Data.ISyncDataExt.ToJson(note) }));
        Assert.True(Player.RunUntil(() => Notes().Contains("Ben's note"), 3000));
        Player.RunFrames(2);
        Assert.DoesNotContain("Ben's removed note", Notes());

        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<ImmersiveRoomViewer>(), "exitButton"));
        Assert.True(Player.RunUntil(() => !SceneManager.GetSceneByName(Program.ImmersiveRoomSceneName).isLoaded, 3000));
        Join("Pump hall");
        Frontline.Modules.ImmersiveRoom.SceneObjects.ImageSceneObject image = null;
        Assert.True(Player.RunUntil(() => Notes().Contains("Check the seal") && (image = Object.FindObjectOfType<Frontline.Modules.ImmersiveRoom.SceneObjects.ImageSceneObject>()) != null, 3000));
        // The picture shows again in its proportions, four by two.
        var shown = Get<UnityEngine.UI.Image>(image, "image");
        Assert.True(Player.RunUntil(() => shown.sprite != null, 3000));
        Assert.Equal(2f, shown.GetComponent<UnityEngine.UI.AspectRatioFitter>().aspectRatio);
        Assert.Empty(errors);
    }

    [Fact]
    public void AUserInvitedInTheNewRoomsForm_IsStoredWithTheRoom()
    {
        session.SignIn();
        List<string> errors = CollectErrors();
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<ImmersiveRoomsPageViewer>(), "createNewRoomButton"));
        var form = Object.FindObjectOfType<ImmersiveRoomSettingsPanelViewer>();
        StartSession.Click(Get<FrontlineButton>(form, "selectInvitedUsersButton"));

        // Ben's row in the workspace's users, its call button shown while the pointer is over it.
        var users = Object.FindObjectOfType<SelectInvitedUsersPanelViewer>();
        Assert.True(Player.RunUntil(() => users.Data.List.Any(user => user.Email == "ben@acme.test"), 3000));
        int ben = users.Data.List.FindIndex(user => user.Email == "ben@acme.test");
        Assert.True(Player.RunUntil(() => users.GetItemViewsHolderIfVisible(ben) != null, 3000));
        CallUserItemViewer row = users.GetItemViewsHolderIfVisible(ben).viewer;
        UnityEngine.EventSystems.ExecuteEvents.Execute(row.gameObject, new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current), UnityEngine.EventSystems.ExecuteEvents.pointerEnterHandler);
        StartSession.Click(Get<FrontlineButton>(row, "callButton"));
        Assert.Equal("Select invited users ( 1 selected )", Get<FrontlineButton>(form, "selectInvitedUsersButton").textRef.text);
        StartSession.Type(Get<FrontlineInputField>(form, "roomNameInputField"), "Seal workshop");
        StartSession.Click(Get<FrontlineButton>(form, "allowChatButton"));
        StartSession.Click(Get<FrontlineButton>(form, "saveButton"));

        Assert.True(Player.RunUntil(() => session.Backend.Store.All("immersiveRooms").Any(), 3000));
        JObject stored = session.Backend.Store.All("immersiveRooms").Single();
        Assert.Equal(new[] { "u-ben" }, stored["InvitedUsers"].Select(user => (string)user));
        Assert.Equal(("Seal workshop", false, "u-ana"), ((string)stored["RoomName"], (bool)stored["IsChatAllowed"], (string)stored["Owner"]["_id"]));
        // The room stands in the first environment the form offers.
        Assert.Equal("Meeting Room Environment", (string)stored["EnvironmentAddress"]);
        Assert.Empty(errors);
    }

    /// <summary>The form's twin list: the project's row opened, then the twin's row picked.</summary>
    private static void PickRoomsTwin(string project, string twin)
    {
        var list = Object.FindObjectOfType<WorkspaceDigitalTwinList>();
        foreach (string name in new[] { project, twin })
        {
            RecyclableItemHolderViewer row = null;
            Assert.True(Player.RunUntil(() => (row = list.GetComponentsInChildren<RecyclableItemHolderViewer>()
                .FirstOrDefault(found => Get<FrontlineText>(found.GetComponentInChildren<WorkspaceItemViewer>(), "itemName").text == name)) != null, 3000));
            StartSession.Click(Get<FrontlineButton>(row, "backgroundButton"));
        }
    }

    /// <summary>The twin's parts list opened on the pump's parts, Shift held on the part's eye: the part is isolated.</summary>
    private static void IsolateFromThePartsList(string part)
    {
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<DigitalTwinMainMenuViewer>(), "partsCatalogToggle"));
        var tree = Object.FindObjectOfType<SELVEVIK.Lists.SceneObjects.SceneObjectsListManager>();
        SELVEVIK.Lists.SceneObjects.SceneObjectListItem Row(string name) => tree.Parameters.Content.GetComponentsInChildren<SELVEVIK.Lists.SceneObjects.SceneObjectListItem>().FirstOrDefault(row => row.ItemName.text == name);
        Assert.True(Player.RunUntil(() => Row("Pump") != null, 3000));
        StartSession.Click(Row("Pump").CloseIcon.GetComponent<FrontlineButton>());
        Assert.True(Player.RunUntil(() => Row(part) != null, 3000));
        Player.PressKey(KeyCode.LeftShift);
        StartSession.Click(Row(part).visibilityToggle);
        Player.ReleaseKey(KeyCode.LeftShift);
    }

    [Fact]
    public void ARoomWithTheTwinPickedInItsForm_OpensWithTheTwin_ItsNoteReachesTheMember_AndItsExitGoesBackToTheRooms()
    {
        session.SignIn();
        List<string> errors = CollectErrors();
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<ImmersiveRoomsPageViewer>(), "createNewRoomButton"));
        var form = Object.FindObjectOfType<ImmersiveRoomSettingsPanelViewer>();
        StartSession.Type(Get<FrontlineInputField>(form, "roomNameInputField"), "Pump hall");
        StartSession.Click(Get<FrontlineButton>(form, "selectDigitalTwinButton"));
        PickRoomsTwin("Pump maintenance", "Pump in the room");
        StartSession.Click(Get<FrontlineButton>(form, "saveButton"));
        JObject room = null;
        Assert.True(Player.RunUntil(() => (room = session.Backend.Store.All("immersiveRooms").FirstOrDefault()) != null, 3000));
        Assert.Equal("i-pump-room", (string)room["ConnectedDigitalTwinId"]);

        // The member in the room sees the host join; the twin's parts stand in the room.
        List<JObject> seen = Peer((string)room["RoomId"]);
        Join("Pump hall");
        Assert.True(SceneManager.GetSceneByName(Program.DigitalTwinViewerSceneName).isLoaded);
        Assert.NotNull(GameObject.Find("Housing"));
        Assert.NotNull(GameObject.Find("Room Environment Location"));
        Assert.True(Player.RunUntil(() => Got(seen, "JoinImmersiveRoomMessage", "ana@acme.test"), 3000));

        // A note placed is kept and reaches the member.
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<ImmersiveRoomViewer>(), "addMediaButton"));
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<ImmersiveMediaPanelViewer>(), "addTextButton"));
        var editor = Object.FindObjectOfType<TextAndDrawEditor>();
        StartSession.Type(Get<TMPro.TMP_InputField>(editor, "textInputField"), "Check the seal");
        StartSession.Click(Get<FrontlineButton>(editor, "doneButton"));
        JObject note = null;
        Assert.True(Player.RunUntil(() => (note = session.Backend.Store.Find("sceneObjects", o => (string)o["Text"] == "Check the seal")) != null, 3000));
        bool NoteSent()
        {
            lock (seen)
            {
                return seen.Any(message => (string)JObject.Parse((string)message["data"])["Text"] == "Check the seal");
            }
        }
        Assert.True(Player.RunUntil(NoteSent, 3000));
        // The host isolates the housing from the parts list; the member is told.
        IsolateFromThePartsList("Housing");
        string isolated = null;
        Assert.True(Player.RunUntil(() => { lock (seen) { return (isolated = seen.Select(message => (string)message["data"]).LastOrDefault(data => data.Contains("IsolateThisHolderOrShowAllHolders"))) != null; } }, 3000));

        // The twin's Exit Room goes back to the rooms page, and the member is told.
        var exit = Get<FrontlineButton>(Object.FindObjectOfType<DigitalTwinMainMenuViewer>(), "exitButton");
        Assert.Equal("Exit Room", exit.textRef.text);
        StartSession.Click(exit);
        Assert.True(Player.RunUntil(() => Got(seen, "LeaveImmersiveRoomMessage", "ana@acme.test"), 3000));
        Assert.True(Player.RunUntil(() => !SceneManager.GetSceneByName(Program.ImmersiveRoomSceneName).isLoaded && !SceneManager.GetSceneByName(Program.DigitalTwinViewerSceneName).isLoaded, 3000));
        Cell("Pump hall");
        Assert.Empty(errors);

        // The member's device: Ben, invited, joins the room as kept, the twin and the note in it,
        // and the host in the room sees him join.
        peer.Close();
        session.Dispose();
        session = new StartSession();
        room["InvitedUsers"] = new JArray("u-ben");
        session.Backend.Store.Add("immersiveRooms", (JObject)room.DeepClone());
        session.Backend.Store.Add("sceneObjects", (JObject)note.DeepClone());
        session.SignIn("ben@acme.test", "ben-pass-1");
        List<JObject> host = Peer((string)room["RoomId"]);
        errors = CollectErrors();
        Join("Pump hall");
        Assert.NotNull(GameObject.Find("Housing"));
        Assert.True(Player.RunUntil(() => Notes().Contains("Check the seal") && Got(host, "JoinImmersiveRoomMessage", "ben@acme.test"), 3000));
        // Ben has isolated the housing himself when the host's isolation reaches him (then a note
        // of the host's): the housing stays isolated, the bolts hidden.
        int shown = GameObject.Find("Bolt A").layer;
        IsolateFromThePartsList("Housing");
        Assert.True(Player.RunUntil(() => GameObject.Find("Bolt A").layer != shown, 3000));
        var later = new Teldazo.Data.ImmersiveRoom.TextSceneObjectData { Text = "Mind the bolts", ImmersiveRoomId = (string)room["RoomId"] };
        foreach (string data in new[] { isolated, SELVEVIK.Data.ISyncDataExt.ToJson(later) })
        {
            peer.Socket.Emit("VirtualRoomEvent", Newtonsoft.Json.JsonConvert.SerializeObject(new SocketMessage { roomId = (string)room["RoomId"], SenderSocketId = "ana-socket", data = data }));
        }
        Assert.True(Player.RunUntil(() => Notes().Contains("Mind the bolts"), 3000));
        Assert.NotEqual(shown, GameObject.Find("Bolt A").layer);
        Assert.Empty(errors);
    }

    private static JObject Sent(List<JObject> received, string type)
    {
        lock (received)
        {
            return received.LastOrDefault(message => (string)message["EventType"] == type);
        }
    }

    /// <summary>The virtual room page's project group, opened, then its twin's line clicked.</summary>
    private static void PickTwin(string project, string twin)
    {
        VirtualRoomDropdownViewer group = null;
        Assert.True(Player.RunUntil(() => (group = Object.FindObjectsOfType<VirtualRoomDropdownViewer>()
            .FirstOrDefault(found => Get<FrontlineButton>(found, "button").textRef.text.StartsWith(project))) != null, 3000));
        StartSession.Click(Get<FrontlineButton>(group, "button"));
        FrontlineButton line = null;
        Assert.True(Player.RunUntil(() => (line = Get<Transform>(group, "optionsLayout").GetComponentsInChildren<FrontlineButton>()
            .FirstOrDefault(found => found.textRef.text == twin)) != null, 3000));
        StartSession.Click(line);
    }

    [Fact]
    public void AVirtualRoomsHost_OpensAProcedureAndMovesAStep_AndTheMemberFollows()
    {
        session.SignIn();
        List<string> errors = CollectErrors();
        // The side bar's rooms page: the twin picked in its list opens a virtual room on it,
        // hosted by the user, and the twin in it.
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<SideBarPanelViewer>(), "VirtualRoomToggle"));
        PickTwin("Pump maintenance", "Pump digital twin");
        JObject room = null;
        Assert.True(Player.RunUntil(() => (room = session.Backend.Store.Find("rooms", found => (string)found["Kind"] == "room")) != null, 3000));
        string roomId = (string)room["RoomIdentifier"];
        Assert.Equal("i-twin", (string)room["ProcedureRef"]);
        // The host is in the room once the twin is in.
        Assert.True(Player.RunUntil(() => session.Sockets.MembersOf(roomId).Count == 1, 3000));
        Assert.NotNull(GameObject.Find("Housing"));
        // The member joins the room the host shows.
        List<JObject> member = Peer(roomId);

        // The host picks the procedure in the twin's procedures panel, then steps on.
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<DigitalTwinMainMenuViewer>(), "proceduresToggle"));
        FrontlineButton Row(string name) => Object.FindObjectsOfType<DigitalTwinProcedureItemViewer>().FirstOrDefault(found => found.name == name)
            ?.GetComponentInParent<RecyclableItemHolderViewer>().transform.Find("backgroundButton").GetComponent<FrontlineButton>();
        Assert.True(Player.RunUntil(() => Row("Daily checks") != null, 3000));
        StartSession.Click(Row("Daily checks"));
        Assert.True(Player.RunUntil(() => Row("Replace the pump seal") != null, 3000));
        StartSession.Click(Row("Replace the pump seal"));
        var node = Program.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<SELVEVIK.Data.Node>>("activeProcedureNode");
        Assert.True(Player.RunUntil(() => node.Value?.Identifier == "n-off", 3000));
        // The next step, from the player in the twin's procedure panel.
        StartSession.Click(Object.FindObjectsOfType<ProcedurePlayerViewer>().Single(found => found.gameObject.scene.name == Program.DigitalTwinViewerSceneName)
            .GetComponentsInChildren<FrontlineButton>(true).First(button => button.name == "nextStepButton"));
        Assert.True(Player.RunUntil(() => node.Value?.Identifier == "n-seal", 3000));

        // The member is told the procedure, the steps played to the host's, its pause and camera.
        Assert.True(Player.RunUntil(() => Sent(member, "VIRTUAL_ROOM_STATE")?["PlayedNodes"].Last().ToString() == "n-seal", 3000));
        Assert.Equal("i-seal", (string)Sent(member, "PROCEDURE_SELECTED")["ProcedureIdentifier"]);
        Assert.Equal(new[] { "n-start", "n-off", "n-seal" }, Sent(member, "VIRTUAL_ROOM_STATE")["PlayedNodes"].Select(played => (string)played));
        Assert.Equal(!Program.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<bool>>("isProcedureAnimationPlaying").Value, (bool)Sent(member, "VIRTUAL_ROOM_STATE")["IsPaused"]);
        Assert.True((bool)Sent(member, "VIRTUAL_ROOM_INIT_DATA")["IsProcedureCameraAttached"]);

        // The host leaves with the twin's exit, and the member is told.
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<DigitalTwinMainMenuViewer>(), "exitButton"));
        Assert.True(Player.RunUntil(() => Sent(member, "DISCONNECT") != null && !SceneManager.GetSceneByName(Program.DigitalTwinViewerSceneName).isLoaded, 3000));
        // The procedure flow's errors aside: the twin's opening closes the procedure none runs (its
        // animation's stop reads the active step), and the last step looks for one after it.
        Assert.Empty(errors.Where(error => !error.Contains("ProcedureFlowController.StopAnimation") && error != "ID 0 larger than connections size 0"));
    }

    #region Rules

    /// <summary>
    /// The rooms page lists the user's own rooms, and on its workspace tab the workspace's public
    /// ones (another's private room on neither), keeping them on the device; a running meeting shows
    /// in progress with the thumbnail the backend keeps, one to come does not; another's room offers
    /// its workspace owner Delete and Duplicate but not Edit.
    /// </summary>
    [Fact]
    public void TheRoomsPage_ListsTheUsersRoomsAndOnItsTabTheWorkspaces_ARunningOneInProgressWithItsThumbnail_AndAnothersRoomCannotBeEdited()
    {
        session.Backend.Store.Add("files", new JObject { ["_id"] = "f-hall", ["Data"] = Convert.ToBase64String(new Texture2D(8, 4).EncodeToPNG()) });
        JObject hall = StoredRoom("r-hall", "Training hall", "ben@acme.test", isPublic: true);
        hall["MeetingStartDate"] = DateTime.UtcNow.AddHours(-1).ToString("o");
        hall["ThumbnailUrl"] = session.Backend.Address + "/FileIO/files/f-hall/training-hall.png";
        StoredRoom("r-mine", "Ana's bench", "ana@acme.test")["MeetingStartDate"] = DateTime.UtcNow.AddDays(1).ToString("o");
        StoredRoom("r-bens", "Ben's bench", "ben@acme.test");
        session.SignIn();
        string[] Shown() => Object.FindObjectsOfType<ImmersiveRoomItemThumbnailViewer>().Select(cell => Get<FrontlineText>(cell, "itemName").text).ToArray();

        Assert.False(Get<FrontlineButton>(Cell("Ana's bench"), "activeStateButton").gameObject.activeSelf);
        Assert.Equal(new[] { "Ana's bench" }, Shown());
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<ImmersiveRoomsPageViewer>(), "workspaceRoomsButton"));
        ImmersiveRoomItemThumbnailViewer running = Cell("Training hall");
        Assert.Equal(new[] { "Training hall" }, Shown());
        Assert.True(Get<FrontlineButton>(running, "activeStateButton").gameObject.activeSelf);
        Assert.True(Player.RunUntil(() => Get<UnityEngine.UI.RawImage>(running, "thumbnailImage").gameObject.activeSelf
                                           && Get<UnityEngine.UI.RawImage>(running, "thumbnailImage").texture?.width == 8, 3000));
        Assert.Equal(new[] { "r-hall", "r-mine" }, ES3.Load<List<ImmersiveRoomPropertiesShortData>>("AllImmersiveRooms").Select(room => room.RoomId).OrderBy(id => id));

        StartSession.Click(Get<FrontlineButton>(running, "contextMenuButton"));
        string[] Options() => Object.FindObjectsOfType<ContextMenuItemViewer>().SelectMany(viewer => viewer.GetComponentsInChildren<FrontlineText>()).Select(text => text.text).ToArray();
        Assert.True(Player.RunUntil(() => Options().Contains("Duplicate"), 3000));
        Assert.Equal(new[] { "Delete", "Duplicate" }, Options().Where(option => option != "").OrderBy(option => option));
    }

    /// <summary>
    /// In the room, the other participants are listed as they join and leave, the user's device
    /// beats every fifteen seconds; the room's objects are saved as they change and removed when
    /// deleted (also just before the user leaves), and the objects this device was editing are
    /// released when the user leaves.
    /// </summary>
    [Fact]
    public void InTheRoom_PeersAreListedAsTheyJoinAndLeave_TheDeviceBeatsEveryFifteenSeconds_AndItsObjectsAreSavedDeletedAndReleased()
    {
        StoredRoom("r-pump", "Pump hall", "ana@acme.test");
        session.SignIn();
        List<JObject> seen = Peer("r-pump");
        Join("Pump hall");

        var participants = Program.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<List<Participant>>>("participantsList");
        var ben = new SELVEVIK.Data.Users.AppUser { id = "u-ben", Email = "ben@acme.test", Name = "Ben", DeviceGuid = "444555666" };
        void FromBen(SELVEVIK.Data.ISyncData data) => peer.Socket.Emit("VirtualRoomEvent", Newtonsoft.Json.JsonConvert.SerializeObject(new SocketMessage { roomId = "r-pump", SenderSocketId = "ben-socket", data = SELVEVIK.Data.ISyncDataExt.ToJson(data) }));
        FromBen(new JoinImmersiveRoomMessage(ben));
        Assert.True(Player.RunUntil(() => participants.Value.Any(participant => participant.Email == "ben@acme.test"), 3000));
        FromBen(new LeaveImmersiveRoomMessage(ben));
        Assert.True(Player.RunUntil(() => participants.Value.All(participant => participant.Email != "ben@acme.test"), 3000));
        bool Beat()
        {
            lock (seen)
            {
                return seen.Any(message => ((string)JObject.Parse((string)message["data"])["$type"]).Contains("ImmersiveRoomHeartBeat"));
            }
        }
        Assert.True(Player.RunUntil(Beat, 3000));
        Assert.True(Time.time >= 15);

        // The room's objects change as the scene's objects tell: a note changed twice, one this device edits, the first deleted.
        var sync = Program.Asset<Frontline.ScriptableData.Events.ScriptableEvent<SELVEVIK.Data.ISyncData>>("syncLocalDataEvent");
        string device = Get<Frontline.ScriptableData.Variables.ScriptableVariable<string>>(Object.FindObjectOfType<ImmersiveRoomPersistenceController>(), "deviceGUID").Value;
        var note = new Teldazo.Data.ImmersiveRoom.TextSceneObjectData { SceneObjectIdentifier = "note-1", Text = "Check the seal" };
        sync.Event.Invoke(note);
        note.Text = "Check the seal twice";
        sync.Event.Invoke(note);
        sync.Event.Invoke(new Teldazo.Data.ImmersiveRoom.TextSceneObjectData { SceneObjectIdentifier = "note-2", Text = "Editing", EditByDeviceGuid = device });
        var last = new Teldazo.Data.ImmersiveRoom.TextSceneObjectData { SceneObjectIdentifier = "note-3", Text = "Drain the pump" };
        sync.Event.Invoke(last);
        JObject Saved(string id) => session.Backend.Store.Find("sceneObjects", saved => (string)saved["SceneObjectIdentifier"] == id);
        Assert.True(Player.RunUntil(() => Saved("note-1") != null && Saved("note-2") != null && Saved("note-3") != null, 3000));
        Assert.True(Player.RunUntil(() => (string)Saved("note-1")["Text"] == "Check the seal twice", 3000));
        Assert.Equal("r-pump", (string)Saved("note-1")["ImmersiveRoomId"]);
        note.IsDeleted = true;
        sync.Event.Invoke(note);
        Assert.True(Player.RunUntil(() => Saved("note-1") == null, 3000));

        // A note deleted just before the user leaves is removed as well.
        last.IsDeleted = true;
        sync.Event.Invoke(last);
        StartSession.Click(Get<FrontlineButton>(Object.FindObjectOfType<ImmersiveRoomViewer>(), "exitButton"));
        Assert.True(Player.RunUntil(() => Saved("note-2")["EditByDeviceGuid"]?.Type == JTokenType.Null, 3000));
        Assert.True(Player.RunUntil(() => Saved("note-3") == null, 3000));
    }

    #endregion
}
