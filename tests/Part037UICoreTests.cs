using System;
using Backend;
using Newtonsoft.Json.Linq;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Part 037's bootstrap in the start's login scene: the UI core layer handing the UI modules and
/// the shared network client the app's server, session, device and workspace
/// (UICoreIntegrationLayer), and the canvases scaled to the screen's width with the screen's data
/// kept (UIResolutionFixer, ScreenData).
/// </summary>
public class Part037UICoreTests : IDisposable
{
    private BackendHost backend;

    public void Dispose()
    {
        Environment.SetEnvironmentVariable(Program.BackendUrlSetting, null);
        backend?.Dispose();
        Player.Reset();
    }

    /// <summary>The login scene as the start builds it, against the backend's stand-in, once its start-up is over.</summary>
    private void StartLoginScene(int screenWidth = 1920, int screenHeight = 1080, float dpi = 96f)
    {
        Player.Reset();
        Player.SetScreen(screenWidth, screenHeight, dpi);
        TestHost.FreshDataFolder();
        backend = TestHost.StartBackend();
        Environment.SetEnvironmentVariable(Program.BackendUrlSetting, backend.Address);
        Program.RegisterScenes();
        SceneManager.LoadScene(Program.LoginSceneName);
        Player.Step();
        bool started = false;
        LoginManager.Instance.RunIfFinishedCheckForUpdates(() => started = true);
        Assert.True(Player.RunUntil(() => started && ApplicationConfig.ServerEndPoint == backend.Address, 3000));
    }

    [Fact]
    public void TheLoginScenesCoreLayer_HandsTheSharedClientTheServerAndTheSignedInSession()
    {
        StartLoginScene();
        Assert.Equal(backend.Address, GenericNetwork.GetServerEndPoint());
        Assert.NotNull(ViewersManager.IsSmallMobile);
        Assert.NotNull(FrontlineCustomImage.AddUIElementToIgnore);
        Assert.NotNull(UIThemeLoader.LoadFileFromServerHttpRequest);

        ApplicationConfig.ActiveDomain = "acme";
        ApplicationConfig.RuntimeWorkspace = new SELVEVIK.Data.Workspace("acme");
        bool signedIn = false;
        LoginNetworkManager.Login("ana@acme.test", "ana-pass-1").Then(ok => signedIn = ok);
        Assert.True(Player.RunUntil(() => signedIn, 3000));
        Assert.Equal(ApplicationConfig.ApplicationToken, GenericNetwork.GetApplicationToken());
        Assert.Equal("acme", GenericNetwork.GetActiveWorkspace());
        Assert.Equal(ApplicationConfig.DeviceID, GenericNetwork.GetDeviceID());

        // A request of the shared client goes to that server as that user, in that workspace.
        bool created = false;
        SupportRoomNetworkManager.CreateVirtualRoom(new SupportRoomData("Training", "v-train")).Then(_ => created = true);
        Assert.True(Player.RunUntil(() => created, 3000));
        JObject room = backend.Store.Find("rooms", stored => (string)stored["RoomIdentifier"] == "v-train");
        Assert.Equal(("u-ana", "acme"), ((string)room["CreatedBy"]["_id"], (string)room["Workspace"]));
    }

    [Fact]
    public void ConstantPixelCanvases_AreScaledToTheScreenWidth_WhenTheScreenChanges_AndTheScreensDataKept()
    {
        StartLoginScene(3840, 2160, 160f);
        var login = UnityEngine.Object.FindObjectOfType<CanvasScaler>();
        Assert.Equal(CanvasScaler.ScaleMode.ConstantPhysicalSize, login.uiScaleMode);
        Assert.Equal((3840f, 2160f), (ScreenData.screenWidth, ScreenData.screenHeight));
        Assert.Equal(3840f / 2160f, ScreenData.aspectRation, 3);
        Assert.Equal(Mathf.Sqrt(3840f * 3840f + 2160f * 2160f) / 160f, ScreenData.diagonalInches, 3);
        float loginScale = login.scaleFactor;
        var overlay = new GameObject("Overlay Canvas", typeof(RectTransform), typeof(Canvas)).AddComponent<CanvasScaler>();

        Player.SetScreen(1080, 1920, 400f);
        Player.Step();

        Assert.Equal(1080f / 1920f, overlay.scaleFactor, 3);
        Assert.Equal(loginScale, login.scaleFactor);
        Assert.Equal(1920f / 1080f, ScreenData.aspectRation, 3);
        Assert.Equal(400f, ScreenData.dpi);
    }
}
