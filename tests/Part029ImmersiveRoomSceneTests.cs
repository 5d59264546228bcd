using System;
using System.Collections.Generic;
using Frontline.Data;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using MaterialUI;
using SELVEVIK.Data.Users;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029 E-L in the immersive room scene the start builds: the room's toolbar, its info panel,
/// the pointer placed with a click, the twin's root swapped for the room's and the XR manager's
/// holder.
/// </summary>
public class Part029ImmersiveRoomSceneTests
{
    /// <summary>The room scene the start builds; before it loads, the host may set the room's flags.</summary>
    private static T Room<T>(Action before = null) where T : Component
    {
        Player.Reset();
        Program.RegisterScenes();
        TestHost.NewThemeManager();
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("Runtime Xr Manager").AddComponent<SELVEVIK.RuntimeManagment.VR.RuntimeXrManager>());
        // The room opens over the signed-in user and the main menu's socket.
        SignedInWithSocket();
        before?.Invoke();
        SceneManager.LoadScene(Program.ImmersiveRoomSceneName);
        Player.RunFrames(5);
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    private static ScriptableVariable<TValue> Var<TValue>(Component owner, string field) => Get<ScriptableVariable<TValue>>(owner, field);

    [Fact]
    public void Toolbar_TogglesSetTheRoomsFlags_AMutedUserSeesTheMicOffAndOneClickUnmutes()
    {
        // The user comes into the room muted.
        var toolbar = Room<ImmersiveRoomViewer>(() => Program.Asset<ScriptableBoolVariable>("isMicMuted").Value = true);
        var mic = Get<FrontlineButton>(toolbar, "muteMicButton");
        Assert.False(mic.isOn);

        Part029ELHost.Click(mic.gameObject);
        Assert.False(Var<bool>(toolbar, "isMicMuted").Value);
        Assert.Equal("You are unmuted", ToastManager.LastToast?.content);

        Part029ELHost.Click(Get<FrontlineButton>(toolbar, "chatButton").gameObject);
        Assert.True(Var<bool>(toolbar, "isChatOpen").Value);
        Var<bool>(toolbar, "isParticipantsOpen").Value = true;
        Assert.True(Get<FrontlineButton>(toolbar, "participantsListButton").isOn);
        Var<List<Participant>>(toolbar, "participantsList").Value = new List<Participant> { new Participant(), new Participant(), new Participant() };
        Assert.Equal("3", Get<FrontlineButton>(toolbar, "participantsListButton").textRef.text);
        Var<bool>(toolbar, "isDigitalTwinOpen").Value = true;
        Assert.False(Get<FrontlineButton>(toolbar, "exitButton").gameObject.activeSelf);
    }

    [Fact]
    public void InfoPanel_ShowsTheRoomAndItsCountdown_TheOwnerOpensItNow()
    {
        var panel = Room<ImmersiveRoomInfoPanelViewer>();
        Var<AppUser>(panel, "activeUser").Value = new AppUser { id = "u-ana" };
        Var<List<Participant>>(panel, "participantsList").Value = new List<Participant> { new Participant() };
        Var<ImmersiveRoomProperties>(panel, "currentImmersiveRoomProperties").Value = new ImmersiveRoomProperties
        {
            RoomName = "Pump hall",
            Owner = new AppUserShort { id = "u-ana", Name = "Ana", LastName = "Lind" },
            MeetingStartDate = DateTime.UtcNow.AddDays(2).AddMinutes(1),
        };
        var updated = 0;
        Get<Frontline.ScriptableData.Events.ScriptableEvent>(Get<object>(panel, "updateImmersiveRoomEvent"), "_event").Event += () => updated++;

        Var<bool>(panel, "isImmersiveRoomInfoPanelOpen").Value = true;
        Assert.True(Get<RectTransform>(panel, "roomInfoPanelHolder").gameObject.activeSelf);
        Assert.Equal("Pump hall", Get<FrontlineText>(panel, "roomNameText").text);
        Assert.Equal("The room owner is Ana Lind", Get<FrontlineText>(panel, "roomOwnerText").text);
        Assert.Equal("You are currently alone in the room.", Get<FrontlineText>(panel, "roomUserCountText").text);
        Assert.StartsWith("Time until room opens: 2d 0h", Get<FrontlineText>(panel, "roomTimeText").text);

        var openNow = Get<FrontlineButton>(panel, "openRoomNowButton");
        Assert.True(openNow.gameObject.activeSelf);
        Part029ELHost.Click(openNow.gameObject);
        Assert.False(openNow.gameObject.activeSelf);
        Assert.Equal(1, updated);
        Assert.Equal("Room opened, invited users can join now", ToastManager.LastToast?.content);
        Assert.True(Player.RunUntil(() => Get<FrontlineText>(panel, "roomTimeText").text.StartsWith("Time since room opened: 0h:0m:"), 3000));
    }

    [Fact]
    public void Pointer_AClickPlacesItWhereTheRayHits_ADragDoesNot()
    {
        var pointers = Room<ImmersiveRoomPointersController>();
        var machine = new GameObject("Pump", typeof(BoxCollider));
        machine.transform.position = new Vector3(0, 0, 10);
        Var<bool>(pointers, "isPointerShowing").Value = true;
        Assert.True(Get<Transform>(pointers, "localPointer").gameObject.activeSelf);

        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Player.SetMouse(centre);
        Player.PressMouseButton(0);
        Player.Step();
        Player.ReleaseMouseButton(0);
        Player.Step();
        Assert.Equal(new Vector3(0, 0, 9.5f), Var<Vector3>(pointers, "pointerPosition").Value);
        Player.Step();
        Assert.Equal(new Vector3(0, 0, 9.5f), Get<Transform>(pointers, "localPointer").localPosition);

        machine.transform.position = new Vector3(0, 0, 20);
        Player.PressMouseButton(0);
        Player.Step();
        Player.SetMouse(centre + new Vector2(40, 0));
        Player.Step();
        Player.SetMouse(centre);
        Player.ReleaseMouseButton(0);
        Player.Step();
        Assert.Equal(new Vector3(0, 0, 9.5f), Var<Vector3>(pointers, "pointerPosition").Value);
    }

    [Fact]
    public void Roots_ALoadedTwinsPartsMoveUnderTheRoomsRoot_TheXRManagerFollowsItsFlag()
    {
        var swap = Room<ImmersiveRoomRootSwapController>();
        Transform roomRoot = Var<Transform>(swap, "immersiveRoomRootTransform").Value;
        var twinRoot = new GameObject("Twin Root").transform;
        new GameObject("Pump").transform.SetParent(twinRoot);
        new GameObject("Valve").transform.SetParent(twinRoot);

        Var<Transform>(swap, "digitalTwinRootTransform").Value = twinRoot;
        Assert.Equal(0, twinRoot.childCount);
        Assert.NotNull(roomRoot.Find("Pump"));
        Assert.NotNull(roomRoot.Find("Valve"));
        Assert.Same(roomRoot, Var<Transform>(swap, "digitalTwinRootTransform").Value);

        var holder = UnityEngine.Object.FindObjectOfType<ImmersiveRoomRuntimeXRManagerHolderController>();
        GameObject manager = holder.transform.GetChild(0).gameObject;
        Assert.False(manager.activeSelf);
        Var<bool>(holder, "isImmersiveRoomRuntimeXrManagerOpen").Value = true;
        Assert.True(manager.activeSelf);
    }
}
