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
/// the room; a guest's step controls locked by the room's polling (VirtualRoomUIPermissions).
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
        sockets.Start(TestHost.FreePort());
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
        Assert.True(Player.RunUntil(() => other.Socket.IsOpen, 3000));
        socket.InitiateSocket();
        Assert.True(Player.RunUntil(() => sockets.MembersOf("room-1").Count == 2 && socket.sockId != null, 3000));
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
        Assert.True(Player.RunUntil(() => items.Value.Count == 2, 3000));
        Assert.Equal("Replace the seal", items.Value["p-seal"].ProcedureName);
        Assert.Equal("p-plant4", ApplicationConfig.RuntimeProjectRef);
        Assert.Equal(2, ApplicationConfig.ProjectProcedures.Count);

        playing.Value = true;
        FromHost("CHANGE_PAUSE_STATE", new JObject { ["IsPaused"] = true });
        Assert.True(Player.RunUntil(() => !playing.Value, 3000));
        FromHost("CHANGE_PAUSE_STATE", new JObject { ["IsPaused"] = false });
        Assert.True(Player.RunUntil(() => stepsPlayed == 1, 3000));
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
        Assert.True(Player.RunUntil(() => Sent("CHANGE_PAUSE_STATE") != null, 3000));
        Assert.False((bool)Sent("CHANGE_PAUSE_STATE")["IsPaused"]);
        Assert.Equal(room.sockMan.sockId, (string)Sent("CHANGE_PAUSE_STATE")["senderId"]);
        cameraLocked.Value = true;
        Assert.True(Player.RunUntil(() => Sent("PROCEDURE_CAMERA_STATE") != null, 3000));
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

    /// <summary>
    /// The room's UI locking as the twin's procedure UI wires it: each permission group's buttons,
    /// panels and canvas groups (the media info button opening its panel), the step's video
    /// controls, and the room's synchronizer.
    /// </summary>
    private static VirtualRoomUIPermissions NewUIPermissions(VirtualRoomProcedureSynchronizer sync)
    {
        new GameObject("Scene Refs").AddComponent<SceneRefs>();
        var video = SceneObject<VideoControlsViewer>("Video Controls", viewer =>
        {
            foreach (string toggle in new[] { "playButton", "videoScreenPlayButton", "muteToggle" })
            {
                TestHost.SetField(viewer, toggle, Toggle(toggle, viewer.transform));
            }
        });
        return SceneObject<VirtualRoomUIPermissions>("Virtual Room UI Permissions", permissions =>
        {
            foreach (string name in new[] { "generalMedia", "video", "PDF", "proceduresUI", "proceduresVRUI" })
            {
                object group = TestHost.Get<object>(permissions, name);
                Complete(group);
                foreach (System.Reflection.FieldInfo field in group.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    Type type = field.FieldType;
                    if (field.GetValue(group) != null && !(field.GetValue(group) is UnityEngine.Object o && o == null))
                    {
                        continue;
                    }
                    GameObject child = TestHost.Child(name + " " + field.Name, permissions.transform);
                    if (type == typeof(FrontlineButton))
                    {
                        field.SetValue(group, child.AddComponent<FrontlineButton>());
                        if (field.Name == "procedureMediaInfo")
                        {
                            child.AddComponent<SELVEVIK.Managers.Panelmanager.Panel>();
                        }
                    }
                    else if (type == typeof(Transform))
                    {
                        child.AddComponent<CanvasGroup>();
                        field.SetValue(group, child.transform);
                    }
                    else if (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(GameObject).Assembly)
                    {
                        field.SetValue(group, child.AddComponent(type));
                    }
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        field.SetValue(group, Activator.CreateInstance(type));
                    }
                }
            }
            TestHost.Get<VTRVideoPermissions>(permissions, "video").videoViewer = video;
            TestHost.SetField(TestHost.Get<VTRVideoPermissions>(permissions, "video"), "synchronizer", sync);
        });
    }

    [Fact]
    public void AGuestsStepControlsAreLockedUntilTheHostEnablesThem_AndFreedForTheHost()
    {
        var (room, sync, _) = NewRoom(isHost: false);
        VirtualRoomUIPermissions permissions = NewUIPermissions(sync);
        var video = TestHost.Get<VTRVideoPermissions>(permissions, "video").videoViewer;
        FrontlineButton play = TestHost.Get<FrontlineButton>(video, "playButton");
        Asset<ScriptableVariable<bool>>("isProcedureOpen").Value = true;

        Assert.True(Player.RunUntil(() => !play.interactable, 3000));
        Assert.False(TestHost.Get<FrontlineButton>(video, "muteToggle").interactable);
        var media = TestHost.Get<VTRPGeneralMediaPermissions>(permissions, "generalMedia");
        Assert.False(TestHost.Get<FrontlineButton>(media, "nextProcedureAttachmentButton").interactable);
        Assert.False(TestHost.Get<CanvasGroup>(media, "procedurePanel").interactable);

        // The host lets the guests use the step's buttons.
        sync.MediaState.IsButtonsEnabled = true;
        Assert.True(Player.RunUntil(() => play.interactable, 3000));
        Assert.True(TestHost.Get<FrontlineButton>(media, "maximizeProcedureMedia").interactable);
        Assert.False(TestHost.Get<CanvasGroup>(media, "procedurePanel").interactable);

        // Becoming the host frees everything; the host's playing video is what the room is told.
        sync.MediaState.IsButtonsEnabled = false;
        room.isHost = true;
        Asset<ScriptableVariable<bool>>("isVideoPlaying").Value = true;
        Assert.True(Player.RunUntil(() => TestHost.Get<CanvasGroup>(media, "procedurePanel").interactable && sync.MediaState.IsVideoPlaying, 3000));
        Assert.True(play.interactable);
    }
}
