using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Remote-support calls from the remote-support page, against the backend and the socket server
/// on this machine (the socket server is the media server too): the other party of a call is a
/// socket of the test's own.
/// </summary>
public class Part029RemoteSupportCallTests
{
    /// <summary>A call message as another device sends it on the app socket.</summary>
    private static string CallMessage(MessageId id, string toRoom, string email, string deviceGuid, string data = "")
    {
        return JsonConvert.SerializeObject(new SocketMessage
        {
            MessageIdRef = id,
            roomId = toRoom,
            data = data,
            SenderSocketId = "other-device",
            Sender = new AppUserShort { id = "u-" + deviceGuid, Name = "Ben", LastName = "Field", Email = email, DeviceGuid = deviceGuid }
        });
    }

    private static List<SocketMessage> RoomMessagesTo(Part029Host host, string room)
    {
        var sent = new List<SocketMessage>();
        host.Sockets.EventReceived += (client, name, args) =>
        {
            var message = name == "RoomMessage" ? JsonConvert.DeserializeObject<SocketMessage>((string)args[0]) : null;
            if (message?.roomId == room)
            {
                lock (sent) sent.Add(message);
            }
        };
        return sent;
    }

    [Fact]
    public void CallingADeviceRingsItUntilItAnswers()
    {
        using (var host = new Part029Host())
        {
            host.SignIn("ana@acme.test");
            var scene = new Part029CallScene(host);
            Assert.True(scene.Connect());
            List<SocketMessage> toDevice = RoomMessagesTo(host, "123456789");

            scene.CallDeviceButton.Click();
            TestHost.Get<FrontlineInputField>(scene.CallDevicePopup, "deviceIdInputField").TypeKeys("123456789");
            TestHost.Get<FrontlineButton>(scene.CallDevicePopup, "callButton").Click();

            // The meeting is made, then the device is rung once a second in the device's room.
            Assert.True(Player.RunUntil(() => { lock (toDevice) return toDevice.Count >= 2; }, 3000));
            SocketMessage ring = toDevice[0];
            Assert.Equal(MessageId.CallRequested, ring.MessageIdRef);
            Assert.Equal(scene.Connection.ActiveCallRoom.RoomIdentifier, JsonConvert.DeserializeObject<SupportRoomData>(ring.data).RoomIdentifier);
            Assert.Equal(ApplicationConfig.DeviceGUID, ring.Sender.DeviceGuid);
            Assert.NotNull(host.Backend.Store.Find("notifications", n => (string)n["DeviceId"] == "123456789" && (string)n["Type"] == "call"));

            // The device answers: the ringing stops.
            host.Sockets.Emit(ApplicationConfig.DeviceGUID, "RoomMessage", CallMessage(MessageId.CallStarted, ApplicationConfig.DeviceGUID, "device@acme.test", "123456789"));
            Assert.True(Player.RunUntil(() => !SupportARMeetingManager.Instance.IsCallingADevice(), 3000));
            int rings = toDevice.Count;
            Player.RunFrames(150);
            System.Threading.Thread.Sleep(200);
            Assert.Equal(rings, toDevice.Count);
            // The answer starts the call again: the session of the meeting so far is closed.
            host.AssertNoErrors("A new remote support session log was started before the previous was ended");
        }
    }

    [Fact]
    public void AnIncomingCallAcceptedTellsTheCallerAndJoinsItsRoom()
    {
        using (var host = new Part029Host())
        {
            host.SignIn("ana@acme.test");
            var ben = host.Backend.Store.UserByEmail("ben@acme.test");
            var scene = new Part029CallScene(host);
            Assert.True(scene.Connect());
            Assert.True(Player.RunUntil(() => host.Sockets.MembersOf(ApplicationConfig.DeviceGUID).Count == 1, 3000));
            List<SocketMessage> toCaller = RoomMessagesTo(host, "987654321");
            // The caller's meeting, as its app stored it.
            var room = new SupportRoomData("Ben Meeting", "555666777", "123456", false, "") { RoomServerId = host.Sockets.Address + "socket.io/" };
            host.Backend.Store.Add("rooms", Newtonsoft.Json.Linq.JObject.FromObject(room));

            // Calls are taken once the page has been open for ten seconds.
            Player.RunFrames(610);
            host.Sockets.Emit(ApplicationConfig.DeviceGUID, "RoomMessage",
                CallMessage(MessageId.CallRequested, ApplicationConfig.DeviceGUID, (string)ben["Email"], "987654321", JsonConvert.SerializeObject(room)));
            Assert.True(Player.RunUntil(() => Object.FindObjectOfType<IncomingCallPopupViewer>() != null, 3000));
            TestHost.Get<FrontlineButton>(Object.FindObjectOfType<IncomingCallPopupViewer>(), "acceptButton").Click();

            Assert.True(Player.RunUntil(() => { lock (toCaller) return toCaller.Count == 1; }, 3000));
            Assert.Equal(MessageId.CallStarted, toCaller[0].MessageIdRef);
            Assert.True(Player.RunUntil(() => host.Sockets.MembersOf("555666777").Count == 1, 3000));
            Assert.Equal("555666777", scene.Connection.ActiveCallRoom.RoomIdentifier);
            Assert.Null(Object.FindObjectOfType<IncomingCallPopupViewer>());
            host.AssertNoErrors();
        }
    }

    /// <summary>A meeting another user made, as the backend keeps it.</summary>
    private static SupportRoomData StoreRoom(Part029Host host, string id, string password)
    {
        var room = new SupportRoomData("Ben Meeting", id, password, false, "") { RoomServerId = host.Sockets.Address + "socket.io/" };
        var stored = Newtonsoft.Json.Linq.JObject.FromObject(room);
        stored["Kind"] = "support-room";
        stored["Workspace"] = "acme";
        host.Backend.Store.Add("rooms", stored);
        return room;
    }

    private static GeneralMessagePopupViewer TypeInPopup(string keys)
    {
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<GeneralMessagePopupViewer>() != null, 3000));
        var popup = Object.FindObjectOfType<GeneralMessagePopupViewer>();
        TestHost.Get<FrontlineInputField>(popup, "inputfield").TypeKeys(keys);
        TestHost.Get<FrontlineButton>(popup, "confirmationButton").Click();
        return popup;
    }

    [Fact]
    public void JoinMeetingAsksForTheIdThenThePasswordAndJoinsTheRoom()
    {
        using (var host = new Part029Host())
        {
            host.SignIn("ana@acme.test");
            StoreRoom(host, "444555666", "135790");
            var scene = new Part029CallScene(host);
            Assert.True(scene.Connect());

            scene.JoinMeetingButton.Click();
            TypeInPopup("444555666");
            // The room wants its password: a second popup asks for it.
            Player.RunUntil(() => Object.FindObjectOfType<GeneralMessagePopupViewer>() == null, 100);
            TypeInPopup("135790");

            Assert.True(Player.RunUntil(() => host.Sockets.MembersOf("444555666").Count == 1, 3000));
            Assert.Equal("135790", scene.Connection.ActiveCallRoom.Password);
            host.AssertNoErrors();
        }
    }

    [Fact]
    public void AMeetLinkJoinsTheMeetingWithTheLinksPasswordOnceTheMainMenuIsLoaded()
    {
        using (var host = new Part029Host())
        {
            host.SignIn("ana@acme.test");
            StoreRoom(host, "444555666", "135790");
            var scene = new Part029CallScene(host);
            var connector = host.Add<SceneConnector>("Scene Connector");
            Assert.True(scene.Connect());
            DeepLinkManager.Instance.HandleDelayedLinks();

            DeepLinkManager.Instance.linkActivated("https://app.vendor.example/links/meet/444555666/135790");
            // The main menu (build index 1) comes in.
            connector.invokeSceneDelayedActions(1);

            Assert.True(Player.RunUntil(() => host.Sockets.MembersOf("444555666").Count == 1, 3000));
            Assert.Equal("135790", scene.Connection.ActiveCallRoom.Password);
        }
    }

    [Fact]
    public void TheCallsContactListShowsTheWorkspacesOtherUsers_AndTheSearchFiltersThem()
    {
        using (var host = new Part029Host())
        {
            host.SignIn("ana@acme.test");
            var scene = new Part029CallScene(host);
            CreateMeeting(host, scene);
            ContactList contacts = scene.Connection.ContactList;

            contacts.GetContacts();
            Assert.True(Player.RunUntil(() => contacts.AllContactsGameObjects.Count > 0, 3000));
            Assert.Equal(new[] { "ben@acme.test" }, contacts.AllContactsGameObjects.Select(row => row.UserEmail.text));
            ContactListItem ben = contacts.AllContactsGameObjects[0];
            contacts.SearchContacts("ANA");
            Assert.False(ben.gameObject.activeSelf);
            contacts.SearchContacts("Ben");
            Assert.True(ben.gameObject.activeSelf);
            Assert.False(contacts.ContactPrefab.gameObject.activeSelf);
        }
    }

    /// <summary>Creates a meeting from the page and waits until the call is in its media room.</summary>
    private static string CreateMeeting(Part029Host host, Part029CallScene scene)
    {
        Assert.True(scene.Connect());
        scene.CreateMeetingButton.Click();
        Assert.True(Player.RunUntil(() => scene.Connection != null && scene.Connection.IsInMeeting && RemoteSupportManager.Instance != null && RemoteSupportManager.Instance.IsConnected, 3000));
        string room = scene.Connection.ActiveCallRoom.RoomIdentifier;
        Assert.True(Player.RunUntil(() => host.Sockets.MembersOf(room).Count == 1, 3000));
        return room;
    }

    /// <summary>A meeting made from the page with a peer in its media room that has its tile.</summary>
    private static (string Room, Part029MediaPeer Peer, RemoteViewHolder Tile) MeetingWithPeer(Part029Host host, Part029CallScene scene)
    {
        string room = CreateMeeting(host, scene);
        // A socket id of its own: the media manager keeps a left peer's id for five seconds.
        var peer = new Part029MediaPeer(host, "peer-" + Guid.NewGuid().ToString("N"), "RequestKeyframe", "OnRoomMessage");
        peer.Manager.Socket.Emit("JoinRoom", room);
        Assert.True(Player.RunUntil(() => host.Sockets.MembersOf(room).Count == 2, 3000));
        // The peer's first message makes it a participant with a tile of its own.
        peer.Send("OnHeartbeat", room, "OnHeartbeat", MessageId.HeartBeat);
        Assert.True(Player.RunUntil(() => ConferenceApp.Instance.AllVideosData.Count == 2, 3000));
        return (room, peer, ConferenceApp.Instance.AllVideosData.Single(video => video.ConnectionId.SID == peer.Sid).RemoteViewHolderRef);
    }

    [Fact]
    public void TheMeetingsParticipantsAreTheDevicesPingingItsRoomHostFirst_AndAPeerJoiningTheMediaAsksAtOnce()
    {
        using (var host = new Part029Host())
        {
            var ana = host.SignIn("ana@acme.test");
            var scene = new Part029CallScene(host);
            string room = CreateMeeting(host, scene);
            var participants = host.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<List<Frontline.Data.Participant>>>("participantsList");
            Assert.True(Player.RunUntil(() => participants.Value.Any(p => p.Email == ana.Email), 3000));

            // Ben's tablet pings the room, then its media joins the call.
            string token = host.Backend.Store.NewSession(host.Backend.Store.UserByEmail("ben@acme.test"), "acme");
            using (var client = new System.Net.Http.HttpClient())
            {
                var ping = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, host.Backend.Address + "/room-management/support-room/ping")
                {
                    Content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(new ParticipantData { roomIdentifier = room, password = scene.Connection.ActiveCallRoom.Password, deviceId = "ben-tablet" }), System.Text.Encoding.UTF8, "application/json")
                };
                ping.Headers.Add("token", token);
                Assert.True(client.SendAsync(ping).Result.IsSuccessStatusCode);
            }
            var peer = new Part029MediaPeer(host, "peer-" + Guid.NewGuid().ToString("N"));
            peer.Manager.Socket.Emit("JoinRoom", room);
            peer.Send("OnHeartbeat", room, "OnHeartbeat", MessageId.HeartBeat);

            // Listed well before the next ping of the fifteen-second round.
            Assert.True(Player.RunUntil(() => participants.Value.Count == 2, 3000));
            Assert.Equal(new[] { ana.Email, "ben@acme.test" }, participants.Value.Select(p => p.Email));
            Assert.True(participants.Value[0].IsHost);
            Assert.Equal("ben-tablet", participants.Value[1].DeviceID);
            Assert.True(SupportARMeetingManager.Instance.IsHost());
        }
    }

    [Fact]
    public void TheCallsInvitePanelMailsAUserTheMeetingsInvitation_AndTheEndOfTheCallEmptiesTheParticipants()
    {
        using (var host = new Part029Host())
        {
            host.SignIn("ana@acme.test");
            var scene = new Part029CallScene(host);
            // The page's users list has the workspace's users (the lists share what they fetched).
            Assert.True(Player.RunUntil(() => Object.FindObjectsOfType<CallUserItemViewer>().Any(item => item.name == "Ben Okafor"), 3000));
            string room = CreateMeeting(host, scene);
            var invite = Object.FindObjectOfType<RemoteSupportInvitePanelController>();
            Assert.Equal(9, TestHost.Get<FrontlineInputField>(invite, "deviceNumberInputField").characterLimit);

            Assert.True(Player.RunUntil(() => invite.usersList.GetComponentsInChildren<CallUserItemViewer>().Any(item => item.name == "Ben Okafor"), 3000));
            CallUserItemViewer ben = invite.usersList.GetComponentsInChildren<CallUserItemViewer>().Single(item => item.name == "Ben Okafor");
            TestHost.Get<FrontlineButton>(ben, "emailInvitationButton").Click();
            string benId = (string)host.Backend.Store.UserByEmail("ben@acme.test")["_id"];
            Assert.True(Player.RunUntil(() => host.Backend.Store.Find("invitations", i => (string)i["userId"] == benId && (string)i["roomIdentifier"] == room) != null, 3000));

            var participants = host.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<List<Frontline.Data.Participant>>>("participantsList");
            Assert.True(Player.RunUntil(() => participants.Value.Count == 1, 3000));
            var manager = SupportARMeetingManager.Instance;
            scene.Connection.EndCall();
            Assert.True(Player.RunUntil(() => participants.Value.Count == 0, 3000));

            // The call's objects close: the meeting manager no longer holds the panel's users list.
            Player.RunFrames(1);
            Assert.False(invite);
            Delegate[] handlers = manager.OnParticipantSlotEndDialing?.GetInvocationList() ?? new Delegate[0];
            Assert.DoesNotContain(handlers, h => ReferenceEquals(h.Target, invite) || ReferenceEquals(h.Target, invite.usersList));
            host.AssertNoErrors();
        }
    }

    [Fact]
    public void APeerOfTheMediaRoomGetsATileIsAskedForKeyFramesSendsFramesAndLeaves()
    {
        using (var host = new Part029Host())
        {
            host.SignIn("ana@acme.test");
            var scene = new Part029CallScene(host);
            (string room, Part029MediaPeer peer, RemoteViewHolder tile) = MeetingWithPeer(host, scene);

            // The tile subscribes to the peer's video and asks the peer for a key frame.
            Assert.True(Player.RunUntil(() => peer.Received.Any(r => r.Event == "RequestKeyframe") && host.Sockets.MembersOf("dynamic" + peer.Sid + "Half").Count == 1, 3000));
            Assert.Equal(peer.Sid, peer.Received.First(r => r.Event == "RequestKeyframe").Message.roomId);
            peer.SendBinary("dynamic" + peer.Sid + "Half", new FrameInfo { sid = peer.Sid, Width = 64, Height = 48, frameId = 3 }, new byte[] { 1, 2, 3 });
            // The frame reaches the tile's decoder, made for the frame's size.
            Assert.True(Player.RunUntil(() => tile.VP8DecoderRef != null, 3000));
            Assert.Equal(2, tile.ActiveFrameId);
            Assert.Equal((64, 48), (tile.VP8DecoderRef.width, tile.VP8DecoderRef.height));

            // The peer leaves: its tile goes.
            peer.Send("OnUserLeft", room, "", MessageId.UserLeft);
            Assert.True(Player.RunUntil(() => ConferenceApp.Instance.AllVideosData.Count == 1, 3000));
            Assert.True(tile == null);
            host.AssertNoErrors();
        }
    }

    [Fact]
    public void AHighResolutionFrameFreezesTheTileAndItsDownloadSavesItAsPng()
    {
        string home = Environment.GetEnvironmentVariable("HOME");
        using (var host = new Part029Host())
        {
            host.SignIn("ana@acme.test");
            var scene = new Part029CallScene(host);
            (string room, Part029MediaPeer peer, RemoteViewHolder tile) = MeetingWithPeer(host, scene);
            peer.SendBinary("dynamic" + peer.Sid + "Half", new FrameInfo { sid = peer.Sid, Width = 64, Height = 48, frameId = 1 }, new byte[] { 1 });
            Assert.True(Player.RunUntil(() => tile.VP8DecoderRef != null, 3000));

            // The peer sends a still on the room's data channel: a 3x2 picture.
            var picture = new Texture2D(3, 2, TextureFormat.RGBA32, false);
            picture.SetPixels32(Enumerable.Repeat(new Color32(200, 10, 10, 255), 6).ToArray());
            byte[] json = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new SupportARFrameInformation { SupportArSystemType = SupportArSystemType.MobileAR, DeviceGUID = "987654321" }));
            var still = new List<byte> { 4 };
            still.AddRange(BitConverter.GetBytes(json.Length));
            still.AddRange(json);
            still.AddRange(picture.EncodeToPNG());
            peer.SendBinary("DataMessage-" + room, new DataMessage { sid = peer.Sid }, still.ToArray());
            Assert.True(Player.RunUntil(() => tile.IsFreezed, 3000));

            string documents = System.IO.Path.Combine(host.DataFolder, "home", "Documents");
            System.IO.Directory.CreateDirectory(documents);
            Environment.SetEnvironmentVariable("HOME", System.IO.Path.Combine(host.DataFolder, "home"));
            try
            {
                TestHost.Get<FrontlineButton>(tile, "downloadButton").Click();
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
            }

            string saved = System.IO.Directory.GetFiles(System.IO.Path.Combine(documents, Application.productName, "Recordings"), "*.png").Single();
            var image = new Texture2D(2, 2);
            Assert.True(image.LoadImage(System.IO.File.ReadAllBytes(saved)));
            Assert.Equal((3, 2), (image.width, image.height));
            Assert.Equal(new Color32(200, 10, 10, 255), (Color32)image.GetPixel(1, 1));
            host.AssertNoErrors();
        }
    }

    [Fact]
    public void EndCallTellsTheRoomClosesTheSessionAndRemovesTheCall()
    {
        using (var host = new Part029Host())
        {
            host.SignIn("ana@acme.test");
            var scene = new Part029CallScene(host);
            (string room, Part029MediaPeer peer, RemoteViewHolder tile) = MeetingWithPeer(host, scene);
            var peerHears = new Part029MediaPeer(host, "listener-sid", "OnUserLeft");
            peerHears.Manager.Socket.Emit("JoinRoom", room);
            Assert.True(Player.RunUntil(() => host.Sockets.MembersOf(room).Count == 3, 3000));

            TestHost.Get<FrontlineButton>(Object.FindObjectOfType<RemoteSupportCallViewer>(), "endCallButton").Click();

            Assert.True(Player.RunUntil(() => peerHears.Received.Any(r => r.Event == "OnUserLeft"), 3000));
            Assert.Equal(ApplicationConfig.SessionId, peerHears.Received.Single().Message.SenderSocketId);
            Assert.True(Player.RunUntil(() => Object.FindObjectOfType<RemoteSupportIntegrationManager>() == null && host.Sockets.MembersOf(room).Count == 2, 3000));
            Assert.False(scene.Connection != null && scene.Connection.IsInMeeting);
            Assert.Empty(ConferenceApp.Instance == null ? new List<ConferenceApp.VideoData>() : ConferenceApp.Instance.AllVideosData);
            var session = host.Backend.Store.Find("supportSessions", s => (string)s["RoomIdentifier"] == room);
            Assert.NotNull(session["EndTimeStamp"]);
            Assert.NotEqual(Newtonsoft.Json.Linq.JTokenType.Null, session["EndTimeStamp"].Type);
            host.AssertNoErrors();
        }
    }

    [Fact]
    public void AMaximizedTileIsShownAloneAtFullResolutionAndTheGridButtonBringsBackTheRows()
    {
        using (var host = new Part029Host())
        {
            host.SignIn("ana@acme.test");
            var scene = new Part029CallScene(host);
            (string room, Part029MediaPeer peer, RemoteViewHolder tile) = MeetingWithPeer(host, scene);
            var videos = Object.FindObjectOfType<SupportARVideosHolder>();
            Transform row1 = TestHost.Get<HorizontalLayoutGroup>(videos, "row1").transform;
            Transform smallRow = TestHost.Get<HorizontalLayoutGroup>(videos, "smallVideosRow").transform;
            RemoteViewHolder local = RemoteViewHolder.LocalRemoteViewHolder;

            TestHost.Get<FrontlineButton>(tile, "maximizeButton").Click();
            Assert.True(Player.RunUntil(() => tile.transform.parent == row1 && local.transform.parent == smallRow, 3000));
            Assert.True(Player.RunUntil(() => host.Sockets.MembersOf("dynamic" + peer.Sid + "Full").Count == 1, 3000));

            TestHost.Get<FrontlineButton>(tile, "toGridButton").Click();
            Assert.True(Player.RunUntil(() => tile.transform.parent == row1 && local.transform.parent == row1, 3000));
            host.AssertNoErrors();
        }
    }

    [Fact]
    public void AssistanceCommandsGoBetweenTheTileAndItsPeer()
    {
        using (var host = new Part029Host())
        {
            host.SignIn("ana@acme.test");
            var scene = new Part029CallScene(host);
            (string room, Part029MediaPeer peer, RemoteViewHolder tile) = MeetingWithPeer(host, scene);

            // The tile in the grid asks its peer for video at half resolution, in the peer's room.
            Assert.True(Player.RunUntil(() => peer.Received.Any(r => r.Event == "OnRoomMessage" && r.Message.roomId == peer.Sid), 3000));
            var asked = JsonConvert.DeserializeObject<CommandMessage>(peer.Received.First(r => r.Event == "OnRoomMessage" && r.Message.roomId == peer.Sid).Message.data);
            Assert.Equal(("SetRequestedRes", "3"), (asked.Command, asked.Args.Single()));

            // The peer asks this device for its video at full resolution.
            peer.Send("OnRoomMessage", room, JsonConvert.SerializeObject(new CommandMessage { Command = "SetRequestedRes", Args = new[] { "4" } }));
            ConferenceApp.VideoData video = ConferenceApp.Instance.AllVideosData.Single(v => v.RemoteViewHolderRef == tile);
            Assert.True(Player.RunUntil(() => video.RequestedRes == ConferenceApp.RequestedRes.Full, 3000));

            // The peer clears what this device tracks: its AR session resets and drops its anchors.
            var anchor = new GameObject("Anchor").AddComponent<UnityEngine.XR.ARFoundation.ARAnchor>();
            peer.Send("OnRoomMessage", room, JsonConvert.SerializeObject(new CommandMessage { Command = "ClearTrackables" }));
            Assert.True(Player.RunUntil(() => anchor == null, 3000));

            // The peer sends images only: pausing its maximized tile from the draw menu asks the peer to freeze.
            peer.Send("OnRoomMessage", room, JsonConvert.SerializeObject(new SupportARFrameInformation { SupportArSystemType = SupportArSystemType.ImageOnly, DeviceGUID = "987654321" }));
            Assert.True(Player.RunUntil(() => tile.ActiveArFrameInformation?.SupportArSystemType == SupportArSystemType.ImageOnly, 3000));
            TestHost.Get<FrontlineButton>(tile, "maximizeButton").Click();
            Player.RunFrames(2);
            TestHost.Get<FrontlineButton>(tile, "drawButton").Click();
            var pause = TestHost.Get<FrontlineButton>(Object.FindObjectOfType<InnovationJam.UI.ScriptableData.RemoteSupportDrawMenuViewer>(), "pauseButton");
            Assert.True(Player.RunUntil(() => pause.gameObject.activeInHierarchy, 3000));
            pause.Click();
            string freeze = JsonConvert.SerializeObject(new CommandMessage { Command = "Freeze", Args = new[] { "True" } });
            Assert.True(Player.RunUntil(() => peer.Received.Any(r => r.Event == "OnRoomMessage" && r.Message.roomId == peer.Sid && r.Message.data == freeze), 3000));
            host.AssertNoErrors();
        }
    }

    [Fact]
    public void CallingAUserFromTheListRingsTheUserUntilTheUserDeclines()
    {
        using (var host = new Part029Host())
        {
            host.SignIn("ana@acme.test");
            string benId = (string)host.Backend.Store.UserByEmail("ben@acme.test")["_id"];
            var scene = new Part029CallScene(host);
            Assert.True(scene.Connect());
            List<SocketMessage> toBen = RoomMessagesTo(host, benId);

            Assert.True(Player.RunUntil(() => Object.FindObjectsOfType<CallUserItemViewer>().Any(item => item.name == "Ben Okafor"), 3000));
            TestHost.Get<FrontlineButton>(Object.FindObjectsOfType<CallUserItemViewer>().Single(item => item.name == "Ben Okafor"), "callButton").Click();

            // Ben is rung in his room and shows among the participants as dialing.
            Assert.True(Player.RunUntil(() => { lock (toBen) return toBen.Count >= 1; }, 3000));
            Assert.Equal(MessageId.CallRequested, toBen[0].MessageIdRef);
            var participants = host.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<List<Frontline.Data.Participant>>>("participantsList");
            Assert.True(participants.Value.Single(p => p.Email == "ben@acme.test").IsDialing);
            Assert.NotNull(host.Backend.Store.Find("notifications", n => (string)n["UserId"] == benId && (string)n["Type"] == "call"));

            // Ben declines: the ringing stops and he leaves the list.
            host.Sockets.Emit(ApplicationConfig.DeviceGUID, "RoomMessage", CallMessage(MessageId.CallRejected, ApplicationConfig.DeviceGUID, "ben@acme.test", "987654321"));
            Assert.True(Player.RunUntil(() => !participants.Value.Any(p => p.Email == "ben@acme.test"), 3000));
            int rings = toBen.Count;
            Player.RunFrames(150);
            System.Threading.Thread.Sleep(200);
            Assert.Equal(rings, toBen.Count);
            host.AssertNoErrors();
        }
    }
}
