using System.Collections.Generic;
using Microsoft.MixedReality.Toolkit;
using SELVEVIK.Managers.Panelmanager;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029, the app shells: the headset shell (ArStandaloneAppManager) switching between hands and
/// controller input and moving the call's content to a side panel while a meeting runs with the
/// digital twin open, and the split screen (DualScreenManager) with its cameras, canvases and the
/// UI hidden behind an open 3D view.
/// </summary>
public class Part029XrShellTests
{
    [Fact]
    public void ArStandaloneAppManager_SwitchesTheInputProfileAndDocksTheCallBesideTheTwinDuringAMeeting()
    {
        Player.Reset();
        GameObject cameraObject = new GameObject("Main Camera", typeof(Camera));
        cameraObject.tag = "MainCamera";
        var toolkit = new GameObject("Toolkit").AddComponent<MixedRealityToolkit>();
        GameObject callObject = new GameObject("Remote Connection Manager");
        callObject.SetActive(false);
        var call = callObject.AddComponent<RemoteConnectionManager>();
        WireAssets(call);
        callObject.SetActive(true);

        GameObject shellObject = new GameObject("AR Standalone App Manager");
        shellObject.SetActive(false);
        var shell = shellObject.AddComponent<ArStandaloneAppManager>();
        Dictionary<string, ScriptableObject> assets = WireAssets(shell);
        shell.HandsProfile = ScriptableObject.CreateInstance<MixedRealityToolkitConfigurationProfile>();
        shell.ControllerProfile = ScriptableObject.CreateInstance<MixedRealityToolkitConfigurationProfile>();
        shell.InitialRemoteSupportHolder = new GameObject("Call Holder").transform;
        shell.RemoteSupportContent = new GameObject("Call Content").transform;
        shell.RemoteSupportContent.SetParent(shell.InitialRemoteSupportHolder);
        shell.RemoteSupportAttachPoint = new GameObject("Attach Point").transform;
        shell.MainMenuControl = new GameObject("Main Menu").AddComponent<MainMenuControl>();
        shell.RemoteSupportSideMenuControl = new GameObject("Side Menu").AddComponent<MainMenuControl>();
        ((Variable<List<RemoteViewHolder>>)assets["remoteSupportVideos"]).Value = new List<RemoteViewHolder>();
        var sideHolder = new GameObject("Side Holder").transform;
        ((Variable<Transform>)assets["remoteSupportSmallTransform"]).Value = sideHolder;
        shellObject.SetActive(true);
        Player.Step();
        int inputChanges = 0;
        ArStandaloneAppManager.OnInputChange.AddListener(() => inputChanges++);

        shell.SetIsHandsProfile(false);
        shell.SetIsHandsProfile(false);
        Assert.Same(shell.ControllerProfile, toolkit.ActiveProfile);
        Assert.Equal(1, inputChanges);

        // A meeting joined.
        SetField(call, "isInMeeting", true);
        ((Variable<bool>)assets["isDigitalTwinOpen"]).Value = true;
        Player.Step();
        Assert.Same(sideHolder, shell.RemoteSupportContent.parent);
        Assert.Same(shell.RemoteSupportSideMenuControl, ArStandaloneAppManager.ActiveMainMenuControl);
        Assert.Equal(new Vector3(0, 0, 1.5f), shell.RemoteSupportSideMenuControl.transform.position);

        SetField(call, "isInMeeting", false);
        Player.Step();
        Assert.Same(shell.InitialRemoteSupportHolder, shell.RemoteSupportContent.parent);
        Assert.Same(shell.MainMenuControl, ArStandaloneAppManager.ActiveMainMenuControl);
        ArStandaloneAppManager.OnInputChange.RemoveAllListeners();
    }

    [Fact]
    public void DualScreenManager_SplitsTheScreenBetweenItsCamerasAndGoesBackToOne()
    {
        Player.Reset();
        DualScreenManager.IsDualScreenmode = false;
        DualScreenManager.Is3DOpen = false;
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        var main = new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>();
        var second = new GameObject("3D Camera", typeof(Camera)).GetComponent<Camera>();
        second.gameObject.SetActive(false);
        var canvas = new GameObject("3D Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        var hidden = new GameObject("Main UI Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        GameObject managerObject = new GameObject("Dual Screen Manager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<DualScreenManager>();
        WireAssets(manager);
        manager.MainUiPanelRef = new GameObject("Main UI").AddComponent<Panel>();
        manager.HideCanvasesOn3dSingleActive = new[] { hidden };
        manager.CameraHolderRefs = new List<CameraHolder>
        {
            new CameraHolder { Name = "Main", Camera = main, SplitScreenLandscapeMode = new Rect(0, 0, 0.5f, 1) },
            new CameraHolder
            {
                Name = "3D", Camera = second, ChangeActiveState = true, SplitScreenLandscapeMode = new Rect(0.5f, 0, 0.5f, 1),
                RelatedCanveses = new List<CanvasDataHolder> { new CanvasDataHolder { Name = "3D", CanvasRef = canvas, OrigRenderMode = RenderMode.ScreenSpaceOverlay, DualScreenRenderMode = RenderMode.ScreenSpaceCamera } }
            }
        };
        managerObject.SetActive(true);
        Player.Step();

        manager.SetDualScreenState(true);
        Assert.True(second.gameObject.activeSelf);
        Assert.Equal(new Rect(0, 0, 0.5f, 1), main.rect);
        Assert.Equal(new Rect(0.5f, 0, 0.5f, 1), second.rect);
        Assert.Equal(RenderMode.ScreenSpaceCamera, canvas.renderMode);
        Assert.Same(second, canvas.worldCamera);

        // The 3D view opens beside the UI, which stays; alone on one screen, it hides the UI.
        manager.On3DSceneState(true);
        Assert.False(DualScreenManager.IsDualScreenmode);
        Assert.False(hidden.enabled);

        manager.SetDualScreenState(false);
        Assert.False(second.gameObject.activeSelf);
        Assert.Equal(new Rect(0, 0, 1, 1), main.rect);
        Assert.Equal(RenderMode.ScreenSpaceOverlay, canvas.renderMode);
        manager.On3DSceneState(false);
        Assert.True(hidden.enabled);
    }
}
