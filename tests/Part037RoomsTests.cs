using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SELVEVIK.Static;
using SELVEVIK.VirtualRooms;
using SocketServer;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 037's shared rooms: the room's socket (one "VirtualRoomEvent" carrying every kind of
/// message) against the socket server stand-in, with another participant in the same room.
/// </summary>
public class Part037RoomsTests
{
    [Fact]
    public void TheRoomsSocketAnnouncesTheUser_AppliesAnotherUsersIsolation_AndSendsItsOwnHiding()
    {
        using var host = new Part037Host(false, Part037TwinRuntimeTests.TwinGlobals);
        using var sockets = new SocketServerHost();
        sockets.Start(TestHost.FreePort());
        ApplicationConfig.SocketServerEndPoint = sockets.Address + "socket.io/";
        ApplicationConfig.ActiveUser = new SELVEVIK.Data.Users.AppUser { Email = "ana@acme.test", Name = "Ana" };
        Part037TwinRuntimeTests.Twin twin = Part037TwinRuntimeTests.NewTwin();

        // The room's scene: its manager, which knows the model's parts, and the socket it talks through.
        var roomObject = new GameObject("Virtual Room Manager");
        roomObject.SetActive(false);
        var room = roomObject.AddComponent<VirtualRoomManager>();
        var socket = Part037Host.Add<VirtualRoomSocketManager>("Virtual Room Socket");
        room.sockMan = socket;
        socket.vroomMan = room;
        socket.roomId = "room-1";
        room.PopulateInteractables();

        // Another participant of the room, in another app.
        var received = new List<JObject>();
        var other = new BestHTTP.SocketIO.SocketManager(new Uri(ApplicationConfig.SocketServerEndPoint), new BestHTTP.SocketIO.SocketOptions { AutoConnect = true });
        other.Socket.On(BestHTTP.SocketIO.SocketIOEventTypes.Connect, (s, p, a) => other.EmitAll("JoinRoom", "room-1"));
        other.Socket.On("VirtualRoomEvent", (s, p, a) => received.Add(JObject.Parse(a[0].ToString())));
        other.Open();
        Assert.True(Player.RunUntil(() => other.Socket.IsOpen, 3000));

        socket.InitiateSocket();
        Assert.True(Player.RunUntil(() => received.Exists(e => (string)e["EventType"] == "NEW_USER"), 3000));
        JObject newUser = received.Find(e => (string)e["EventType"] == "NEW_USER");
        Assert.Equal(("ana@acme.test", socket.sockId), ((string)newUser["userId"], (string)newUser["senderId"]));

        string sealId = twin.Seal.GetComponent<SELVEVIK.Tools.InteractableObject>().Identifier;
        other.Socket.Emit("VirtualRoomEvent", new JObject
        {
            ["EventType"] = "OBJECT_ISOLATE", ["roomId"] = "room-1", ["senderId"] = "other-user", ["sendTo"] = new JArray(),
            ["guids"] = new JArray(sealId), ["isIsolated"] = true
        }.ToString());
        Assert.True(Player.RunUntil(() => !Part037TwinRuntimeTests.Holder(twin.Impeller).IsVisible, 3000));
        Assert.True(Part037TwinRuntimeTests.Holder(twin.Seal).IsVisible);

        // The other user's hiding of the parts it names (not what is selected here), and then its
        // showing of them again, apply here too.
        void Hide(bool setHidden) => other.Socket.Emit("VirtualRoomEvent", new JObject
        {
            ["EventType"] = "OBJECT_ISOLATE", ["roomId"] = "room-1", ["senderId"] = "other-user", ["sendTo"] = new JArray(),
            ["guids"] = new JArray(sealId), ["isIsolated"] = false, ["setHidden"] = setHidden
        }.ToString());
        Hide(true);
        Assert.True(Player.RunUntil(() => !Part037TwinRuntimeTests.Holder(twin.Seal).IsVisible, 3000));
        Hide(false);
        Assert.True(Player.RunUntil(() => Part037TwinRuntimeTests.Holder(twin.Seal).IsVisible, 3000));

        received.Clear();
        socket.SendHide(new List<string> { sealId }, true);
        Assert.True(Player.RunUntil(() => received.Exists(e => (string)e["EventType"] == "OBJECT_ISOLATE"), 3000));
        JObject hide = received.Find(e => (string)e["EventType"] == "OBJECT_ISOLATE");
        Assert.Equal((sealId, true, "room-1"), ((string)hide["guids"][0], (bool)hide["setHidden"], (string)hide["roomId"]));

        other.Close();
    }
}
