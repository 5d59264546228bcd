using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELVEVIK;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The remote-support jobs from the start, a signed-in user against the backend and
/// socket stand-ins, the other party a socket client of the socket stand-in: a marker clicked onto
/// a peer's video, a chat message, a picture note, captions and screen share.
/// </summary>
public class RemoteSupportJobsTests
{
    /// <summary>Another party on the socket stand-in: its own socket, which records the events it gets.</summary>
    private sealed class Peer
    {
        public readonly string Sid = "peer-" + Guid.NewGuid().ToString("N");
        public readonly BestHTTP.SocketIO.SocketManager Manager;
        public readonly List<(string Event, string Text)> Received = new List<(string, string)>();

        public Peer(StartSession session, string token, params string[] events)
        {
            var options = new BestHTTP.SocketIO.SocketOptions { AdditionalQueryParams = new PlatformSupport.Collections.ObjectModel.ObservableDictionary<string, string> { { "token", token } } };
            Manager = new BestHTTP.SocketIO.SocketManager(new Uri(session.Sockets.Address + "socket.io/"), options);
            foreach (string name in events)
            {
                Manager.Socket.On(name, (socket, packet, args) =>
                {
                    lock (Received)
                    {
                        Received.Add((name, args[0].ToString()));
                    }
                });
            }
            Manager.Socket.Emit("JoinRoom", Sid);
        }

        public bool Got(string name, Func<JObject, bool> match = null)
        {
            lock (Received)
            {
                return Received.Any(r => r.Event == name && (match == null || match(JObject.Parse(r.Text))));
            }
        }

        /// <summary>A binary message: the length of the JSON header, the header, the payload.</summary>
        public void SendBinary(string eventName, object header, byte[] payload)
        {
            byte[] json = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(header));
            var data = new List<byte>(BitConverter.GetBytes(json.Length));
            data.AddRange(json);
            data.AddRange(payload);
            Manager.Socket.Emit(eventName, data.ToArray());
        }

        /// <summary>A room message from this party's app.</summary>
        public void Send(string eventName, string roomId, MessageId id, string data = "") => Manager.Socket.Emit(eventName, JsonConvert.SerializeObject(new SocketMessage
        {
            roomId = roomId, data = data, MessageIdRef = id, SenderSocketId = Sid,
            Sender = new SELVEVIK.Data.Users.AppUserShort { id = "u-ben", Name = "Ben", LastName = "Okafor", Email = "ben@acme.test", DeviceGuid = "987654321" }
        }));
    }

    /// <summary>Signs in, creates a meeting from the remote-support page and waits for its media room.</summary>
    private static string CreateMeeting(StartSession session)
    {
        session.SignIn();
        Assert.True(Player.RunUntil(() => SocketNetworkManager.Instance != null && SocketNetworkManager.Instance.isConnected, 3000));
        StartSession.Click(TestHost.Get<FrontlineButton>(Object.FindObjectOfType<RemoteSupportPageViewer>(true), "RemoteSupportCreateMeeting"));
        Assert.True(Player.RunUntil(() => Singleton<RemoteConnectionManager>.HasInstance && Singleton<RemoteConnectionManager>.Instance.IsInMeeting
                                           && RemoteSupportManager.Instance != null && RemoteSupportManager.Instance.IsConnected, 3000));
        string room = Singleton<RemoteConnectionManager>.Instance.ActiveCallRoom.RoomIdentifier;
        Assert.True(Player.RunUntil(() => session.Sockets.MembersOf(room).Count == 1, 3000));
        // The meeting is stored as the user's, its call logged, and the user pings it as a participant.
        JObject stored = session.Backend.Store.Find("rooms", found => (string)found["RoomIdentifier"] == room);
        Assert.Equal((9, "u-ana"), (room.Length, (string)stored["CreatedBy"]["_id"]));
        Assert.Equal(room, (string)session.Backend.Store.Find("supportSessions", found => true)["RoomIdentifier"]);
        Assert.True(Player.RunUntil(() => stored["Participants"].HasValues, 3000));
        return room;
    }

    /// <summary>The other party joins the meeting's room on the socket stand-in, recording the event named.</summary>
    private static Peer JoinedPeer(StartSession session, string room, string recorded)
    {
        var peer = new Peer(session, "", recorded);
        peer.Manager.Socket.Emit("JoinRoom", room);
        Assert.True(Player.RunUntil(() => session.Sockets.MembersOf(room).Count == 2, 3000));
        return peer;
    }

    [Fact]
    public void AMarkerClickedOntoAPeersVideoReachesThePeer()
    {
        using var session = new StartSession();
        string room = CreateMeeting(session);
        Peer peer = JoinedPeer(session, room, "OnRoomMessage");
        peer.Send("OnHeartbeat", room, MessageId.HeartBeat, "OnHeartbeat");
        Assert.True(Player.RunUntil(() => ConferenceApp.Instance.AllVideosData.Count == 2, 3000));
        RemoteViewHolder tile = ConferenceApp.Instance.AllVideosData.Single(video => video.ConnectionId.SID == peer.Sid).RemoteViewHolderRef;

        // The peer's camera sends a key frame: its video shows.
        peer.SendBinary("dynamic" + peer.Sid + "Half", new FrameInfo { sid = peer.Sid, Width = 64, Height = 48, frameId = 1 }, new byte[] { 0x10, 0, 0, 0x9d, 0x01, 0x2a, 64, 0, 48, 0 });
        Assert.True(Player.RunUntil(() => tile.VideoHolderRef.gameObject.activeInHierarchy, 3000));

        // The user maximizes the peer's tile, opens the draw menu from it (its pen on) and clicks
        // the video: the line starts at that point of the peer's picture.
        StartSession.Click(TestHost.Get<FrontlineButton>(tile, "maximizeButton"));
        Player.RunFrames(2);
        StartSession.Click(TestHost.Get<FrontlineButton>(tile, "drawButton"));
        Player.RunFrames(2);
        // The video drawn 800 by 450 from the screen's corner, clicked three quarters of the way
        // across and up: the peer's plain camera (no AR frame) is shown mirrored, so is the point.
        var video = (RectTransform)tile.VideoHolderRef.transform;
        video.sizeDelta = new Vector2(800, 450);
        video.position = new Vector3(400, 225, 0);
        Player.SetMouse(new Vector2(600, 337.5f));
        StartSession.Click(tile.VideoHolderRef);

        Assert.True(Player.RunUntil(() => peer.Got("OnRoomMessage", message => (string)message["roomId"] == peer.Sid
            && JObject.Parse((string)message["data"])["RayOutPos"] is JToken at && ((float)at["x"], (float)at["y"]) == (0.25f, 0.25f)), 3000));
    }

    [Fact]
    public void TheCallBarsMuteShowsOnTheOwnTile_AndCaptionsTurnOnInAMeetingMadeOnTheStandIn()
    {
        using var session = new StartSession();
        string room = CreateMeeting(session);
        Peer peer = JoinedPeer(session, room, "OnRoomMessage");

        // The call bar's microphone toggle: the user's own tile shows the mute as it changes.
        RemoteViewHolder own = ConferenceApp.Instance.AllVideosData.Single(video => video.RemoteViewHolderRef.IsLocal).RemoteViewHolderRef;
        bool muted = own.IsMutedGameObject.activeSelf;
        StartSession.Click(TestHost.Get<FrontlineButton>(Object.FindObjectOfType<RemoteSupportCallViewer>(), "microphoneToggle"));
        Assert.True(Player.RunUntil(() => own.IsMutedGameObject.activeSelf != muted, 3000));

        // The room the server issued has captions: the call bar offers them, and the user turns them on.
        FrontlineButton captions = TestHost.Get<FrontlineButton>(Object.FindObjectOfType<RemoteSupportCallViewer>(), "captionsToggle");
        Assert.True(Player.RunUntil(() => captions.gameObject.activeInHierarchy, 3000));
        StartSession.Click(captions);

        // The speech service runs with the room's token, and the peers are told that captions are on.
        TranslationController controller = Object.FindObjectOfType<TranslationController>();
        Assert.True(Player.RunUntil(() => controller.SpeechToTextService.IsServiceWorking(), 3000));
        Assert.True(Player.RunUntil(() => peer.Got("OnRoomMessage", message => (string)message["roomId"] == room && (int)JObject.Parse((string)message["data"])["MessageId"] == 10), 3000));

        // Captions turned off again stop the speech service.
        StartSession.Click(captions);
        Assert.True(Player.RunUntil(() => !controller.SpeechToTextService.IsServiceWorking(), 3000));

        // The user ends the call and makes a second meeting: a peer's caption there scrolls away
        // one line at a time.
        StartSession.Click(TestHost.Get<FrontlineButton>(Object.FindObjectOfType<RemoteSupportCallViewer>(), "endCallButton"));
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<RemoteSupportIntegrationManager>() == null, 3000));
        StartSession.Click(TestHost.Get<FrontlineButton>(Object.FindObjectOfType<RemoteSupportPageViewer>(true), "RemoteSupportCreateMeeting"));
        Assert.True(Player.RunUntil(() => Singleton<RemoteConnectionManager>.HasInstance && Singleton<RemoteConnectionManager>.Instance.IsInMeeting
                                           && RemoteSupportManager.Instance != null && RemoteSupportManager.Instance.IsConnected, 3000));
        string second = Singleton<RemoteConnectionManager>.Instance.ActiveCallRoom.RoomIdentifier;
        JoinedPeer(session, second, "OnRoomMessage").Send("OnRoomMessage", second, MessageId.ChatMessage, JsonConvert.SerializeObject(new TranslationMessage
        {
            Translations = new Dictionary<string, string> { ["en-US"] = "Close the inlet valve first, then drain the pump housing" },
            Sender = new ChatSender { id = "987654321", Name = "Ben" }
        }));
        var lines = TestHost.Get<Frontline.ScriptableData.Variables.ScriptableVariable<TranslationLinesHolderData>>(controller, "currentTranslationLinesHolderData").Value;
        Assert.True(Player.RunUntil(() => lines.translationLines?.Count > 2, 3000));
        int shown = lines.translationLines.Count;
        Assert.True(Player.RunUntil(() => lines.translationLines.Count != shown, 3000));
        Assert.Equal(shown - 1, lines.translationLines.Count);
    }

    [Fact]
    public void ScreenSharePickedFromTheCallBarsScreenListTellsThePeers()
    {
        using var session = new StartSession();
        string room = CreateMeeting(session);
        Peer peer = JoinedPeer(session, room, "OnShareScreenStarted");

        // The call bar's screen choice lists this machine's monitor; the user picks it.
        var call = Object.FindObjectOfType<RemoteSupportCallViewer>();
        StartSession.Click(TestHost.Get<FrontlineButton>(call, "chooseScreenToggle"));
        GameObject screens = TestHost.Get<GameObject>(call, "screensPanel");
        Assert.True(Player.RunUntil(() => screens.GetComponentsInChildren<UnityEngine.UI.Toggle>().Any(toggle => toggle.name == "Button Screen 1"), 3000));
        StartSession.Click(screens.GetComponentsInChildren<UnityEngine.UI.Toggle>().Single(toggle => toggle.name == "Button Screen 1"));

        // The share starts and the peers are told.
        Assert.True(Player.RunUntil(() => peer.Got("OnShareScreenStarted"), 3000));
    }

    /// <summary>A knowledge base card's button by the item's name.</summary>
    private static FrontlineButton Card(string name) => Object.FindObjectsOfType<KnowledgeBaseItemViewer>()
        .FirstOrDefault(item => item.GetComponentsInChildren<FrontlineText>(true).First(text => text.name == "itemName").text == name)?.transform.Find("backgroundButton").GetComponent<FrontlineButton>();

    [Fact]
    public void TwoPictureNotesTakenInAProcedureAreListed()
    {
        using var session = new StartSession();
        session.SignIn();
        foreach (string card in new[] { "Pump maintenance", "Daily checks", "Replace the pump seal" })
        {
            Assert.True(Player.RunUntil(() => Card(card) != null, 3000));
            StartSession.Click(Card(card));
        }
        Player.RunFrames(10);
        StartSession.Click(Object.FindObjectOfType<ItemLoadingPageViewer>().transform.Find("start2DProcedureButton").GetComponent<FrontlineButton>());
        var procedurePage = Object.FindObjectOfType<ProcedurePageViewer>();
        Assert.True(Player.RunUntil(() => procedurePage.transform.Find("topBarHolder").gameObject.activeInHierarchy, 3000));

        // The user adds a note from the procedure's top bar and picks its picture.
        StartSession.Click(procedurePage.transform.Find("topBarHolder/Add Note").GetComponent<FrontlineButton>());
        var notes = Object.FindObjectOfType<AddPicNoteMgr>();
        Assert.True(notes.AddNotePanel.panel.IsPanelOpen);
        var picture = new Texture2D(8, 4);
        SFB.StandaloneFileBrowser.OpenPaths = new[] { System.IO.Path.Combine(Application.persistentDataPath, "gauge.png") };
        System.IO.File.WriteAllBytes(SFB.StandaloneFileBrowser.OpenPaths[0], picture.EncodeToPNG());
        StartSession.Click(notes.AddNotePanel.GetComponentInChildren<PictureTaker>().openGalleryButton);

        // The approval shows it; OK lists the note in the gallery.
        Assert.True(Player.RunUntil(() => notes.NoteApprovePanel.GetComponent<SELVEVIK.Managers.Panelmanager.Panel>().IsPanelOpen, 3000));
        StartSession.Type(TestHost.Get<TMPro.TMP_InputField>(notes.NoteApprovePanel, "input"), "Corroded flange");
        // A second tap on OK adds nothing more.
        StartSession.Click(notes.NoteApprovePanel.transform.Find("OK").GetComponent<FrontlineButton>());
        StartSession.Click(notes.NoteApprovePanel.transform.Find("OK").GetComponent<FrontlineButton>());
        Assert.True(notes.MediaGalleryPanel.panel.IsPanelOpen);
        Assert.Equal((8, "Corroded flange"), (notes.GetNotesList().Single().sprite.texture.width, notes.GetNotesList().Single().note));
        Assert.Single(notes.MediaGalleryPanel.GetComponentsInChildren<NoteItem>());

        // A second note in the same run is listed beside the first.
        StartSession.Click(procedurePage.transform.Find("topBarHolder/Add Note").GetComponent<FrontlineButton>());
        StartSession.Click(notes.AddNotePanel.GetComponentInChildren<PictureTaker>().openGalleryButton);
        Assert.True(Player.RunUntil(() => notes.NoteApprovePanel.GetComponent<SELVEVIK.Managers.Panelmanager.Panel>().IsPanelOpen, 3000));
        StartSession.Type(TestHost.Get<TMPro.TMP_InputField>(notes.NoteApprovePanel, "input"), "Loose bolt");
        StartSession.Click(notes.NoteApprovePanel.transform.Find("OK").GetComponent<FrontlineButton>());
        Assert.Equal(new[] { "Corroded flange", "Loose bolt" }, notes.GetNotesList().Select(note => note.note));
        Assert.Equal(2, notes.MediaGalleryPanel.GetComponentsInChildren<NoteItem>().Length);
    }

    [Fact]
    public void AChatMessageReachesTheOtherUser_AndTheChatsKnowledgeBaseOpens()
    {
        using var session = new StartSession();
        session.SignIn();
        Assert.True(Player.RunUntil(() => SocketIONetworkManager.SocketManager != null && SocketIONetworkManager.SocketManager.Socket.IsOpen, 3000));
        // Ben has his chat with Ana open on his app.
        var ben = new Peer(session, session.Backend.Store.NewSession(session.Backend.Store.UserByEmail("ben@acme.test"), "acme"), "fromServer/initiateConversation", "fromServer/addMessage");
        ben.Manager.Socket.Emit("toServer/initiateConversation", new JObject { ["db"] = "acme", ["recipients"] = new JArray("u-ana") }.ToString());
        Assert.True(Player.RunUntil(() => ben.Got("fromServer/initiateConversation"), 3000));

        // Ana lists her conversations from the top bar and opens the one with Ben.
        StartSession.Click(GameObject.Find("Top Bar").transform.Find("Chat Button").GetComponent<FrontlineButton>());
        var contacts = Object.FindObjectOfType<ContactsManager>();
        Assert.True(Player.RunUntil(() => contacts.ContentList.GetComponentsInChildren<ConversationListItem>().Length == 1, 3000));
        StartSession.Click(contacts.ContentList.GetComponentInChildren<ConversationListItem>().transform.Find("Open").GetComponent<FrontlineButton>());
        ChatManager chat = ChatManager.Instance;
        Assert.True(Player.RunUntil(() => chat.Status.activeSelf, 3000));
        Assert.Equal("Connected", chat.Status.GetComponent<TMPro.TextMeshProUGUI>().text);

        // She types a message: Ben gets it, and her chat shows it.
        StartSession.Type(chat.AddComment.GetComponentInChildren<FrontlineInputField>(), "Is the pump off?\n");
        Assert.True(Player.RunUntil(() => ben.Got("fromServer/addMessage", added => (string)added["Message"]["MessageText"] == "Is the pump off?" && (string)added["Message"]["Sender"]["_id"] == "u-ana"), 3000));
        Assert.True(Player.RunUntil(() => chat.MessagesManager.ContentList.GetComponentsInChildren<MessageData>().Any(bubble => bubble.Text.text == "Is the pump off?"), 3000));

        // The chat's knowledge base button opens its panel.
        StartSession.Click(chat.AddComment.transform.Find("Knowledge Base").GetComponent<FrontlineButton>());
        Assert.Equal(1f, Object.FindObjectOfType<ChatKnowledgeBaseViewer>().GetComponent<CanvasGroup>().alpha);
    }
}
