using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.Avatars;
using SELVEVIK.Static;
using SocketServer;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using Xunit;
using static Part037SzHost;

/// <summary>
/// Part 037's rooms from a participant's side: the host's device switches reaching the others
/// (SubsystemsSynchronizer), the room's call channel (VirtualRoomRPC) on the socket server
/// stand-in, another participant's avatar following what the room says of them
/// (UserAvatarManager), and the headset's room panel by role (XRImmersiveRoomSidePanel,
/// XRImmersiveRoomActionLocker).
/// </summary>
public class Part037RoomPeersTests
{
    /// <summary>The immersive room scene as the start builds it, after the main menu.</summary>
    private static void LoadImmersiveRoom()
    {
        Player.Reset();
        TestHost.FreshDataFolder();
        Program.RegisterScenes();
        UnityEngine.SceneManagement.SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        UnityEngine.SceneManagement.SceneManager.LoadScene(Program.ImmersiveRoomSceneName);
        Player.RunFrames(3);
    }

    [Fact]
    public void TheHostsDeviceSwitch_IsOneRoomRecordRemovedWhenSwitchedOff_AndAReceivedOneSwitchesTheDeviceHere()
    {
        LoadImmersiveRoom();
        var isHost = Asset<ScriptableVariable<bool>>("isHostInImmersiveRoom");
        Assert.NotNull(Object.FindObjectOfType<SubsystemsSynchronizer>());
        var sent = new List<(IPersistentSyncData Record, bool Deleted)>();
        var sync = new ScriptableEventListener<ISyncData>(Asset<ScriptableEvent<ISyncData>>("syncLocalDataEvent"));
        sync += data => sent.Add(((IPersistentSyncData)data, ((IPersistentSyncData)data).IsDeleted));
        var switched = new List<(int, bool)>();
        var remote = new ScriptableEventListener<int, bool>(Asset<ScriptableEvent<int, bool>>("deviceChangedRemoteEvent"));
        remote += (device, on) => switched.Add((device, on));
        var local = new ScriptableEventInvoker<int, bool>(Asset<ScriptableEvent<int, bool>>("deviceChangedLocallyEvent"));

        local.Invoke(2, true);
        Assert.Empty(sent);

        isHost.Value = true;
        local.Invoke(2, true);
        Assert.Equal(new[] { true, false }, sent.Select(s => s.Deleted));
        IPersistentSyncData record = sent[1].Record;
        sent.Clear();
        local.Invoke(2, false);
        Assert.Equal(new[] { true, false, true }, sent.Select(s => s.Deleted));
        Assert.All(sent, s => Assert.Same(record, s.Record));

        // The room hands a participant the host's record.
        local.Invoke(3, true);
        record.OnDataReceived();
        Assert.Equal(new[] { (3, true) }, switched);
    }

    [Fact]
    public void TheRoomsCallChannel_JoinsTheRoomOnTheSocketServer()
    {
        Player.Reset();
        using var sockets = new SocketServerHost();
        sockets.Start(TestHost.FreePort());
        ApplicationConfig.SocketServerEndPoint = sockets.Address + "socket.io/";

        new GameObject("Virtual Room RPC").AddComponent<VirtualRoomRPC>().InitiateSocket("room-9");

        Assert.True(Player.RunUntil(() => sockets.MembersOf("room-9").Count == 1, 3000));
        Assert.Empty(sockets.MembersOf("room-1"));
    }

    [Fact]
    public void AnotherParticipantsAvatar_MovesToWhereTheRoomSaysTheyAre_TalksAndPointsWithTheirHand()
    {
        Player.Reset();
        var avatar = SceneObject<UserAvatarManager>("Ben", manager =>
        {
            manager.avatarImporter = manager.gameObject.AddComponent<AvatarImporter>();
            manager.HeadTarget = new GameObject("Head Target").transform;
            manager.TargetRight = new GameObject("Right Target");
            manager.RightHandPointer = SceneObject<VirtualRoomPointer>("Right Pointer", pointer =>
            {
                pointer.scale = 0.01f;
                pointer.material = new Material(Shader.Find("Standard"));
            });
            manager.OnTalking = new UnityEvent();
            manager.OnStopTalking = new UnityEvent();
            manager.OnRightPointerEvent = new UnityEventBool();
            manager.OnLeftPointerEvent = new UnityEventBool();
            manager.UserAvatarInfo = new UserAvatarInfo();
        });
        var pointing = new List<bool>();
        avatar.OnRightPointerEvent.AddListener(pointing.Add);
        int talks = 0;
        avatar.OnTalking.AddListener(() => talks++);
        avatar.transformToRoot = false;
        Player.Step();

        avatar.UpdateUserAvatarInfo(new UserAvatarInfo
        {
            avatarType = AvatarType.Head, IsRightHanded = true, AvatarPos = new Vector3(1, 0, 2), HeadTarget = new Vector3(1, 1.6f, 3),
            IsTalking = true, PointerActive = true, PointerLocation = new Vector3(1, 1, 6)
        });
        Player.RunFrames(2);

        Assert.True(Vector3.Distance(new Vector3(1, 0, 2), avatar.transform.localPosition) < 1e-4f);
        Assert.True(Vector3.Distance(new Vector3(1, 1.6f, 3), avatar.HeadTarget.position) < 1e-4f);
        Assert.Equal(1, talks);
        Assert.Equal(new[] { true }, pointing);
        Assert.True(avatar.RightHandPointer.gameObject.activeSelf);
        // The beam runs from the participant (no hand model yet) to where they point.
        Transform beam = avatar.RightHandPointer.transform.Find("PointerBody");
        Vector3 middle = (new Vector3(1, 0, 2) + new Vector3(1, 1, 6)) / 2;
        Assert.True(Vector3.Distance(middle + new Vector3(0, 1, 4).normalized * 0.025f, beam.position) < 1e-4f);
        Assert.True(Vector3.Distance(new Vector3(0, 1, 4).normalized, beam.up) < 1e-4f);

        avatar.UserAvatarInfo.PointerActive = false;
        Player.Step();
        Assert.False(avatar.RightHandPointer.gameObject.activeSelf);
        Assert.Equal(new[] { true, false }, pointing);
    }

    [Fact]
    public void TheHeadsetsRoomPanel_ShowsTheRoomsButtonsWhileInARoom_MutesTheMic_AndLocksActionsForAGuest()
    {
        LoadImmersiveRoom();
        var inRoom = Asset<ScriptableVariable<bool>>("isImmersiveRoomOpen");
        var isHost = Asset<ScriptableVariable<bool>>("isHostInImmersiveRoom");
        var panel = Object.FindObjectOfType<XRImmersiveRoomSidePanel>();
        var locker = Object.FindObjectOfType<XRImmersiveRoomActionLocker>();
        inRoom.Value = false;
        Player.Step();
        FrontlineButton mic = TestHost.Get<FrontlineButton>(panel, "ToggleMic");
        Assert.False(mic.gameObject.activeSelf);
        Assert.True(TestHost.Get<GameObject>(locker, "actionHolder").activeSelf);

        inRoom.Value = true;
        Assert.True(mic.gameObject.activeSelf);
        Assert.True(mic.isOn);
        Assert.False(TestHost.Get<GameObject>(locker, "actionHolder").activeSelf);
        Assert.True(TestHost.Get<GameObject>(locker, "actionLocker").activeSelf);
        isHost.Value = true;
        Assert.True(TestHost.Get<GameObject>(locker, "actionHolder").activeSelf);

        mic.Click();
        Assert.True(Asset<ScriptableVariable<bool>>("isMicMuted").Value);
        Asset<ScriptableVariable<bool>>("isPointerAllowed").Value = false;
        Assert.False(TestHost.Get<FrontlineButton>(panel, "PointerButton").gameObject.activeSelf);
        Asset<ScriptableVariable<bool>>("isMicrophoneDisabled").Value = true;
        Assert.False(mic.gameObject.activeSelf);

        // A room opened while the pointer is not allowed and the microphones are off offers neither.
        inRoom.Value = false;
        inRoom.Value = true;
        Assert.False(TestHost.Get<FrontlineButton>(panel, "PointerButton").gameObject.activeSelf);
        Assert.False(mic.gameObject.activeSelf);
    }
}
