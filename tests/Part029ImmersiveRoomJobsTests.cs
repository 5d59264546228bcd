using System;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System.Linq;
using Backend;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Modules.Popups;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Immersive rooms (part 029's files E to L): the admission of guests by the host, the host's
/// permissions and the lobby's asking for the room, over the socket stand-in, run as the room scene
/// holds its controllers.
/// </summary>
public class Part029ImmersiveRoomJobsTests
{
    private sealed class Room : IDisposable
    {
        public BackendHost Backend;
        public SocketServer.SocketServerHost Sockets;
        public readonly List<SocketMessage> Told = new List<SocketMessage>();

        public List<SocketMessage> Sent(string eventName = "RoomMessage")
        {
            lock (Told)
            {
                return Told.ToList();
            }
        }

        public void Dispose()
        {
            // The media server's address a room call takes stays in a static: the next tests' calls
            // would try this room's server, gone with it.
            ApplicationConfig.GetDefaultConferenceAppSocketEndPoint = null;
            Sockets.Dispose();
            Backend.Dispose();
        }
    }

    /// <summary>
    /// The room scene for the signed-in user: the socket manager connected, the room's properties
    /// (owned by Ana), the room socket service, and what the socket server stand-in is told.
    /// </summary>
    private static Room NewRoom(string email, bool isHost)
    {
        Player.Reset();
        var room = new Room { Backend = Part029ELHost.StartBackend(), Sockets = Part029ELHost.StartSocketServer() };
        AppUser user = Part029ELHost.SignIn(room.Backend, email, "acme");
        user.DeviceGuid = isHost ? "111222333" : "444555666";
        room.Sockets.EventReceived += (client, name, args) =>
        {
            if (name == "RoomMessage")
            {
                lock (room.Told)
                {
                    room.Told.Add(JsonConvert.DeserializeObject<SocketMessage>((string)args[0]));
                }
            }
        };
        SocketNetworkManager socket = Part029ELHost.NewSocketManager();
        socket.JoinRoom(user.DeviceGuid);
        Part029ELHost.Asset<ScriptableVariable<ImmersiveRoomProperties>>("currentImmersiveRoomProperties").Value = new ImmersiveRoomProperties
        {
            RoomId = "room-1",
            RoomName = "Pump line walk-through",
            Owner = JsonConvert.DeserializeObject<AppUserShort>(Store.Public(room.Backend.Store.UserByEmail("ana@acme.test")).ToString())
        };
        Part029ELHost.Asset<ScriptableVariable<bool>>("isHostInImmersiveRoom").Value = isHost;
        Assert.True(Player.RunUntil(() => room.Sockets.MembersOf(user.DeviceGuid).Count == 1, 3000));
        return room;
    }

    /// <summary>What a peer's device sends in the room: a sync message on the socket.</summary>
    private static string SyncMessage(string to, ISyncData data) => JsonConvert.SerializeObject(new SocketMessage
    {
        roomId = to,
        MessageIdRef = MessageId.SyncData,
        SenderSocketId = "peer-socket",
        data = data.ToJson()
    });

    private static ISyncData Admission(string kind, params object[] args) =>
        (ISyncData)Activator.CreateInstance(typeof(ImmersiveRoomAdmissionController).GetNestedType(kind, System.Reflection.BindingFlags.NonPublic), args);

    private static AppUserShort Guest()
    {
        var guest = new AppUserShort { id = "u-ben", Email = "ben@acme.test", Name = "Ben", DeviceGuid = "444555666" };
        return guest;
    }

    [Fact]
    public void Admission_TheHostIsAskedOnceForAGuest_AndTheApprovalGoesToTheGuestsDevice()
    {
        using Room room = NewRoom("ana@acme.test", isHost: true);
        Part029ELHost.Scene<ImmersiveRoomAdmissionController>("Admission");
        Player.Step();
        var asked = new List<AppUserShort>();
        Part029ELHost.Asset<ScriptableEvent<AppUserShort>>("admissionRequestedEvent").Event += asked.Add;
        string request = SyncMessage("u-ana", Admission("RequestAdmissionMessage", "room-1", Guest()));
        string otherRoom = SyncMessage("u-ana", Admission("RequestAdmissionMessage", "room-9", Guest()));

        room.Sockets.Emit("u-ana", "RoomMessage", otherRoom);
        room.Sockets.Emit("u-ana", "RoomMessage", request);
        Assert.True(Player.RunUntil(() => asked.Count == 1, 3000));
        Assert.Equal("ben@acme.test", asked[0].Email);

        Part029ELHost.Asset<ScriptableEvent<AppUserShort>>("approvedAdmissionRequestEvent").Event.Invoke(asked[0]);
        Assert.True(Player.RunUntil(() => room.Sent().Count == 1, 3000));
        SocketMessage answer = room.Sent()[0];
        Assert.Equal(("444555666", MessageId.SyncData), (answer.roomId, answer.MessageIdRef));
        JObject response = JObject.Parse(answer.data);
        Assert.Equal(("room-1", true), ((string)response["RoomId"], (bool)response["IsApproved"]));

        // The guest's retries meanwhile are already answered.
        room.Sockets.Emit("u-ana", "RoomMessage", request);
        Player.RunFrames(30);
        Assert.Single(asked);
    }

    [Fact]
    public void Admission_TheGuestAsksTheOwnerEveryFiveSecondsUntilAnswered_AndADenialLeavesWithAMessage()
    {
        using Room room = NewRoom("ben@acme.test", isHost: false);
        Part029ELHost.Scene<ImmersiveRoomAdmissionController>("Admission");
        Player.Step();
        var popups = new List<PopupData>();
        Part029ELHost.Asset<ScriptableEvent<PopupData>>("showChoiceMessagePopupEvent").Event += popups.Add;
        int cancelled = 0;
        Part029ELHost.Asset<ScriptableEvent>("cancelImmersiveRoomLoadingEvent").Event += () => cancelled++;

        Part029ELHost.Asset<ScriptableEvent>("sendAdmissionRequestEvent").Event.Invoke();
        Assert.True(Player.RunUntil(() => room.Sent().Count == 2, 3000));
        Assert.All(room.Sent(), message => Assert.Equal("u-ana", message.roomId));
        Assert.Equal(("room-1", "ben@acme.test"), ((string)JObject.Parse(room.Sent()[0].data)["RoomId"], (string)JObject.Parse(room.Sent()[0].data)["User"]["Email"]));

        room.Sockets.Emit("444555666", "RoomMessage", SyncMessage("444555666", Admission("AdmissionResponseMessage", "room-1", Guest(), false)));
        Assert.True(Player.RunUntil(() => popups.Count == 1, 3000));

        Assert.Equal(2, Part029ELHost.Asset<ScriptableVariable<int>>("immersiveRoomWaitingState").Value);
        Assert.Equal("Access Denied", popups[0].Title);
        Assert.Equal(1, cancelled);
        Player.RunFrames(6 * 60);
        Assert.Equal(2, room.Sent().Count);
    }

    private static JObject StoredRoom(BackendHost backend, string id, string name, string ownerEmail, bool isPublic) =>
        backend.Store.Add("immersiveRooms", new JObject
        {
            ["Workspace"] = "acme", ["RoomId"] = id, ["RoomName"] = name, ["IsPublic"] = isPublic,
            ["Owner"] = Store.Public(backend.Store.UserByEmail(ownerEmail)), ["MeetingStartDate"] = "2024-01-01T00:00:00Z"
        });

    [Fact]
    public void Permissions_TheHostsToggleIsSavedWithTheRoom_AndSentToThePeers()
    {
        using Room room = NewRoom("ana@acme.test", isHost: true);
        StoredRoom(room.Backend, "room-1", "Pump line walk-through", "ana@acme.test", false);
        var sent = new List<ISyncData>();
        Part029ELHost.Asset<ScriptableEvent<ISyncData>>("syncLocalDataEvent").Event += sent.Add;
        Part029ELHost.Scene<ImmersiveRoomPermissionsController>("Permissions");
        Player.Step();

        Part029ELHost.Asset<ScriptableVariable<bool>>("isChatAllowed").Value = true;

        Assert.True(Player.RunUntil(() => (bool?)room.Backend.Store.Find("immersiveRooms", r => (string)r["RoomId"] == "room-1")["IsChatAllowed"] == true, 3000));
        var message = (ImmersiveRoomPermissionsController.UpdateImmersiveRoomPropertiesMessage)sent.Single();
        Assert.True(message.properties.IsChatAllowed);
    }

    private static ISyncData Lobby(string kind, params object[] args) =>
        (ISyncData)Activator.CreateInstance(typeof(ImmersiveRoomLobbyController).GetNestedType(kind, System.Reflection.BindingFlags.NonPublic), args);

    [Fact]
    public void Lobby_AsksTheOwnerEverySecondForTheRoom_ShowsTheCountTheHostAnswers_AndTheOwnerAloneIsTheHost()
    {
        using Room room = NewRoom("ben@acme.test", isHost: false);
        Part029ELHost.Asset<ScriptableVariable<string>>("deviceGUID").Value = "444555666";
        Part029ELHost.Asset<ScriptableVariable<List<Participant>>>("participantsList").Value = new List<Participant>();
        Part029ELHost.Scene<ImmersiveRoomLobbyController>("Lobby");
        var lobbyOpen = Part029ELHost.Asset<ScriptableVariable<bool>>("isImmersiveRoomLobbyOpen");
        var isHost = Part029ELHost.Asset<ScriptableVariable<bool>>("isHostInImmersiveRoom");

        lobbyOpen.Value = true;
        Assert.True(Player.RunUntil(() => room.Sent().Count == 2, 3000));
        Assert.All(room.Sent(), message => Assert.Equal("u-ana", message.roomId));
        Assert.Equal(("444555666", "room-1"), ((string)JObject.Parse(room.Sent()[0].data)["DeviceId"], (string)JObject.Parse(room.Sent()[0].data)["RoomId"]));

        room.Sockets.Emit("444555666", "RoomMessage", SyncMessage("444555666", Lobby("RoomDataMessage", 3, "host-socket")));
        var count = Part029ELHost.Asset<ScriptableVariable<int>>("immersiveRoomUsersCount");
        Assert.True(Player.RunUntil(() => count.Value == 3, 3000));
        Player.RunFrames(70);
        Assert.False(isHost.Value);
        lobbyOpen.Value = false;

        // The owner's device, with no host answering, takes the room.
        Part029ELHost.Asset<ScriptableVariable<ImmersiveRoomProperties>>("currentImmersiveRoomProperties").Value.Owner = new AppUserShort { id = "u-ben" };
        lobbyOpen.Value = true;
        Assert.True(Player.RunUntil(() => isHost.Value, 3000));
    }
}
