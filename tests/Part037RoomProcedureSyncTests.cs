using System;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Static;
using SELVEVIK.VirtualRooms;
using SocketServer;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Part037SzHost;

/// <summary>
/// Part 037: a room's procedure kept in step (VirtualRoomProcedureSynchronizer) through the room's
/// socket against the socket server stand-in, with another participant in the same room: a guest
/// takes the host's project and follows its pause and play; a host's play and camera lock reach
/// the room.
/// </summary>
public class Part037RoomProcedureSyncTests : IDisposable
{
    private readonly SocketServerHost sockets = new SocketServerHost();
    private BestHTTP.SocketIO.SocketManager other;

    public void Dispose()
    {
        other?.Close();
        ApplicationConfig.virtualRoomId = null;
        sockets.Dispose();
        Player.Reset();
    }

    /// <summary>
    /// The room as the twin scene holds it once a room starts: its manager (woken, its synchronizer
    /// started as the manager's start does), the room's socket, and another app in the room.
    /// </summary>
    private (VirtualRoomManager Room, VirtualRoomProcedureSynchronizer Sync, List<JObject> Received) NewRoom(bool isHost)
    {
        Player.Reset();
        AppManagers();
        sockets.Start(FreePort());
        ApplicationConfig.SocketServerEndPoint = sockets.Address + "socket.io/";
        ApplicationConfig.ActiveUser = new SELVEVIK.Data.Users.AppUser { Email = "ana@acme.test", Name = "Ana" };
        ApplicationConfig.virtualRoomId = "room-1";
        var sync = ScriptableObject.CreateInstance<VirtualRoomProcedureSynchronizer>();
        Complete(sync);
        Asset<ScriptableVariable<Dictionary<string, Procedure>>>("projectItems").Value = new Dictionary<string, Procedure>();
        var room = new GameObject("Virtual Room Manager").AddComponent<VirtualRoomManager>();
        room.gameObject.SetActive(false);
        TestHost.SetField(room, "procedureSynchronizer", sync);
        room.isHost = isHost;
        var socket = new GameObject("Virtual Room Socket").AddComponent<VirtualRoomSocketManager>();
        room.sockMan = socket;
        socket.vroomMan = room;
        socket.roomId = "room-1";
        sync.Init();

        var received = new List<JObject>();
        other = new BestHTTP.SocketIO.SocketManager(new Uri(ApplicationConfig.SocketServerEndPoint), new BestHTTP.SocketIO.SocketOptions { AutoConnect = true });
        other.Socket.On(BestHTTP.SocketIO.SocketIOEventTypes.Connect, (s, p, a) => other.EmitAll("JoinRoom", "room-1"));
        other.Socket.On("VirtualRoomEvent", (s, p, a) =>
        {
            lock (received)
            {
                received.Add(JObject.Parse(a[0].ToString()));
            }
        });
        other.Open();
        Assert.True(Player.RunUntil(() => other.Socket.IsOpen, 300));
        socket.InitiateSocket();
        Assert.True(Player.RunUntil(() => sockets.MembersOf("room-1").Count == 2 && socket.sockId != null, 300));
        return (room, sync, received);
    }

    private void FromHost(string eventType, JObject data)
    {
        data["EventType"] = eventType;
        data["roomId"] = "room-1";
        data["senderId"] = "host-socket";
        data["sendTo"] = new JArray();
        other.Socket.Emit("VirtualRoomEvent", data.ToString());
    }

    [Fact]
    public void AGuest_TakesTheHostsProject_AndPausesAndPlaysWithTheHost()
    {
        var (_, _, _) = NewRoom(isHost: false);
        var items = Asset<ScriptableVariable<Dictionary<string, Procedure>>>("projectItems");
        var playing = Asset<ScriptableVariable<bool>>("isProcedureAnimationPlaying");
        int stepsPlayed = 0;
        var playStep = new ScriptableEventListener(Asset<ScriptableEvent>("playActiveNodeStepEvent"));
        playStep += () => stepsPlayed++;

        FromHost("PROJECT_DATA", new JObject
        {
            ["ProjectKey"] = "p-plant4",
            ["ProjectProcedures"] = new JArray(new JObject { ["ProcedureIdentifier"] = "p-seal", ["ProcedureName"] = "Replace the seal" }, new JObject { ["ProcedureIdentifier"] = "p-valve", ["ProcedureName"] = "Check the valve" }),
        });
        Assert.True(Player.RunUntil(() => items.Value.Count == 2, 300));
        Assert.Equal("Replace the seal", items.Value["p-seal"].ProcedureName);
        Assert.Equal("p-plant4", ApplicationConfig.RuntimeProjectRef);
        Assert.Equal(2, ApplicationConfig.ProjectProcedures.Count);

        playing.Value = true;
        FromHost("CHANGE_PAUSE_STATE", new JObject { ["IsPaused"] = true });
        Assert.True(Player.RunUntil(() => !playing.Value, 300));
        FromHost("CHANGE_PAUSE_STATE", new JObject { ["IsPaused"] = false });
        Assert.True(Player.RunUntil(() => stepsPlayed == 1, 300));
    }

    [Fact]
    public void TheHostsPlayAndCameraLock_ReachTheRoom_WhileAGuestsStayHome()
    {
        var (room, _, received) = NewRoom(isHost: true);
        var playing = Asset<ScriptableVariable<bool>>("isProcedureAnimationPlaying");
        var cameraLocked = Asset<ScriptableVariable<bool>>("isCameraLocked");
        JObject Sent(string type)
        {
            lock (received)
            {
                return received.Find(message => (string)message["EventType"] == type);
            }
        }

        playing.Value = true;
        Assert.True(Player.RunUntil(() => Sent("CHANGE_PAUSE_STATE") != null, 300));
        Assert.False((bool)Sent("CHANGE_PAUSE_STATE")["IsPaused"]);
        Assert.Equal(room.sockMan.sockId, (string)Sent("CHANGE_PAUSE_STATE")["senderId"]);
        cameraLocked.Value = true;
        Assert.True(Player.RunUntil(() => Sent("PROCEDURE_CAMERA_STATE") != null, 300));
        Assert.True((bool)Sent("PROCEDURE_CAMERA_STATE")["IsAttached"]);

        lock (received)
        {
            received.Clear();
        }
        room.isHost = false;
        playing.Value = false;
        playing.Value = true;
        cameraLocked.Value = false;
        Player.RunFrames(30);
        Assert.Null(Sent("CHANGE_PAUSE_STATE"));
        Assert.Null(Sent("PROCEDURE_CAMERA_STATE"));
    }
}
