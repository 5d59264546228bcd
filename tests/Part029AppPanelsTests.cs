using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using InnovationJam.UI.ScriptableData;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029 (subfolders): the app's 2D panels: the main menu's overlay canvas (the twin's loading
/// panel over the page while a twin loads) and the minimized remote support call.
/// </summary>
public class Part029AppPanelsTests : System.IDisposable
{
    private Backend.BackendHost backend;

    public void Dispose()
    {
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);
        backend?.Dispose();
    }

    [Fact]
    public void TheOverlayShowsTheTwinsLoadingPanelWhileATwinLoads_AndHidesTheProcedurePanelOverTheTwin()
    {
        Player.Reset();
        FreshDataFolder();
        backend = Part029ELHost.StartBackend();
        System.Environment.SetEnvironmentVariable(Program.BackendUrlSetting, backend.Address);
        Program.RegisterScenes();
        Part029ELHost.SignIn(backend, "ana@acme.test", "acme");
        // No login scene chose the server: the main menu's socket goes to this machine, not the shipped address.
        SELVEVIK.Static.ApplicationConfig.SocketServerEndPoint = "http://127.0.0.1:" + FreePort() + "/socket.io/";
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(5);
        List<string> errors = CollectErrors();
        var overlay = Object.FindObjectOfType<OverlayCanvasViewer>();
        GameObject loading = Get<GameObject>(overlay, "loadDigitalTwinPanel");
        Assert.False(loading.activeSelf);

        Program.Asset<ScriptableEvent<Procedure>>("loadingDigitalTwinEvent").Event.Invoke(new Procedure { ProcedureIdentifier = "i-twin" });
        Assert.True(loading.activeSelf);
        Program.Asset<ScriptableVariable<bool>>("isDigitalTwinOpen").Value = true;
        Assert.False(Get<GameObject>(overlay, "Procedure2DPanel").activeSelf);
        Program.Asset<ScriptableEvent>("CloseLoadingScreenEvent").Event.Invoke();
        Assert.False(loading.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheMinimizedCallShowsWhileMinimized_HidesItsVideo_AndMaximizes()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        GameObject viewerObject = Child("Minimized Remote Support", canvas, false);
        var viewer = viewerObject.AddComponent<MinimizedRemoteSupportViewer>();
        Dictionary<string, ScriptableObject> assets = Fill(viewer);
        Get<FrontlineButton>(viewer, "toggleVideoButton").SetToggle();
        viewerObject.SetActive(true);
        Player.Step();
        var minimized = (Variable<bool>)assets["isRemoteSupportMinimized"];
        GameObject content = Get<GameObject>(viewer, "contentHolder");
        Assert.False(content.activeSelf);

        minimized.Value = true;
        Assert.True(content.activeSelf);
        Click(Get<FrontlineButton>(viewer, "toggleVideoButton"));
        Assert.False(Get<GameObject>(viewer, "videoHolder").activeSelf);
        Click(Get<FrontlineButton>(viewer, "maximizeVideoButton"));
        Assert.False(minimized.Value);
        Assert.False(content.activeSelf);
    }
}
