using System;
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
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Immersive rooms (part 029's files E to L): the admission of guests by the host, over the socket
/// stand-in, run as the room scene holds its controllers.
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
        var room = new Room { Backend = Part029Host.StartBackend(), Sockets = Part029Host.StartSocketServer() };
        AppUser user = Part029Host.SignIn(room.Backend, email, "acme");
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
        SocketNetworkManager socket = Part029Host.NewSocketManager();
        socket.JoinRoom(user.DeviceGuid);
        Part029Host.Asset<ScriptableVariable<ImmersiveRoomProperties>>("currentImmersiveRoomProperties").Value = new ImmersiveRoomProperties
        {
            RoomId = "room-1",
            RoomName = "Pump line walk-through",
            Owner = JsonConvert.DeserializeObject<AppUserShort>(Store.Public(room.Backend.Store.UserByEmail("ana@acme.test")).ToString())
        };
        Part029Host.Asset<ScriptableVariable<bool>>("isHostInImmersiveRoom").Value = isHost;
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
        Part029Host.Scene<ImmersiveRoomAdmissionController>("Admission");
        Player.Step();
        var asked = new List<AppUserShort>();
        Part029Host.Asset<ScriptableEvent<AppUserShort>>("admissionRequestedEvent").Event += asked.Add;
        string request = SyncMessage("u-ana", Admission("RequestAdmissionMessage", "room-1", Guest()));
        string otherRoom = SyncMessage("u-ana", Admission("RequestAdmissionMessage", "room-9", Guest()));

        room.Sockets.Emit("u-ana", "RoomMessage", otherRoom);
        room.Sockets.Emit("u-ana", "RoomMessage", request);
        Assert.True(Player.RunUntil(() => asked.Count == 1, 3000));
        Assert.Equal("ben@acme.test", asked[0].Email);

        Part029Host.Asset<ScriptableEvent<AppUserShort>>("approvedAdmissionRequestEvent").Event.Invoke(asked[0]);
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
        Part029Host.Scene<ImmersiveRoomAdmissionController>("Admission");
        Player.Step();
        var popups = new List<PopupData>();
        Part029Host.Asset<ScriptableEvent<PopupData>>("showChoiceMessagePopupEvent").Event += popups.Add;
        int cancelled = 0;
        Part029Host.Asset<ScriptableEvent>("cancelImmersiveRoomLoadingEvent").Event += () => cancelled++;

        Part029Host.Asset<ScriptableEvent>("sendAdmissionRequestEvent").Event.Invoke();
        Assert.True(Player.RunUntil(() => room.Sent().Count == 2, 6 * 60));
        Assert.All(room.Sent(), message => Assert.Equal("u-ana", message.roomId));
        Assert.Equal(("room-1", "ben@acme.test"), ((string)JObject.Parse(room.Sent()[0].data)["RoomId"], (string)JObject.Parse(room.Sent()[0].data)["User"]["Email"]));

        room.Sockets.Emit("444555666", "RoomMessage", SyncMessage("444555666", Admission("AdmissionResponseMessage", "room-1", Guest(), false)));
        Assert.True(Player.RunUntil(() => popups.Count == 1, 3000));

        Assert.Equal(2, Part029Host.Asset<ScriptableVariable<int>>("immersiveRoomWaitingState").Value);
        Assert.Equal("Access Denied", popups[0].Title);
        Assert.Equal(1, cancelled);
        Player.RunFrames(6 * 60);
        Assert.Equal(2, room.Sent().Count);
    }
}
