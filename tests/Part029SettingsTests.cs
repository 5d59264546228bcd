using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using SceneCamera = SELVEVIK.RuntimeManagment.camera;

/// <summary>
/// The application's settings: what the settings panel sets is applied to the scene's cameras and
/// kept in the player preferences for the next run, and the account settings open in the browser.
/// </summary>
public class Part029SettingsTests
{
    [Fact]
    public void SettingsApplyToTheCamerasAreKeptForTheNextRunAndTheAccountSettingsOpenWithTheSession()
    {
        using (var host = new Part029Host(servers: false))
        {
            ApplicationConfig.ActiveDomain = "acme";
            ApplicationConfig.ApplicationToken = "session-1";
            var settings = host.Add<SettingsController>("Settings Controller");
            var sceneCamera = TestHost.Child("Scene Camera", null, false).AddComponent<SceneCamera>();
            host.Asset<ScriptableVariable<List<SceneCamera>>>("camerasList").Value = new List<SceneCamera> { sceneCamera };
            host.Asset<ScriptableVariable<string>>("applicationServerEndpoint").Value = "https://api.teldazo.example";
            host.Asset<ScriptableVariable<float>>("maximumUiScale").Value = 1.5f;
            host.Asset<ScriptableVariable<float>>("minimumUiScale").Value = 0.5f;

            // The panel's sliders and choices.
            host.Asset<ScriptableVariable<float>>("zoomSensitivity").Value = 0.01f;
            host.Asset<ScriptableVariable<float>>("rotationSensitivity").Value = 1f;
            host.Asset<ScriptableVariable<float>>("uiScale").Value = 3f;
            host.Asset<ScriptableVariable<ScriptableQualityEnumVariable.Quality>>("currentQuality").Value = ScriptableQualityEnumVariable.Quality.MEDIUM;
            Assert.Equal(10f, sceneCamera.turnspeed, 3);
            Assert.Equal(1.5f, PlayerPrefs.GetFloat("UIScale"));
            Assert.Equal((1, 0), (PlayerPrefs.GetInt("AO"), PlayerPrefs.GetInt("SSR")));

            ((Frontline.ScriptableData.Events.ScriptableEvent)host.Assets["onManageAccountClicked"]).Event();
            Assert.Equal($"https://acme.teldazo.example/account-settings?deviceId_v2={ApplicationConfig.DeviceID}&token=session-1", Player.OpenedURLs[Player.OpenedURLs.Count - 1]);

            // The application quits; the next run reads them back.
            Application.Quit();
            Player.Reset();
            Player.PersistentDataPath = host.DataFolder;
            host.Assets.Clear();
            host.Add<SettingsController>("Settings Controller");
            Assert.Equal(0.05f, host.Asset<ScriptableVariable<float>>("zoomSensitivity").Value);
            Assert.Equal(1f, host.Asset<ScriptableVariable<float>>("rotationSensitivity").Value);
            Assert.Equal(ScriptableQualityEnumVariable.Quality.MEDIUM, host.Asset<ScriptableVariable<ScriptableQualityEnumVariable.Quality>>("currentQuality").Value);
        }
    }

    [Fact]
    public void TheWindowOpensAtItsSavedSizeF11TogglesFullScreenAndQuittingKeepsTheSize()
    {
        using (var host = new Part029Host(servers: false))
        {
            Player.SetScreen(1280, 720);
            PlayerPrefs.SetInt("ResolutionWidth", 1024);
            PlayerPrefs.SetInt("ResolutionHeight", 700);
            host.Add<ResolutionController>("Resolution Controller");
            Player.RunFrames(3);
            Assert.Equal((1024, 700, false), (Screen.width, Screen.height, Screen.fullScreen));

            Player.PressKey(KeyCode.F11);
            Player.Step();
            Player.ReleaseKey(KeyCode.F11);
            Assert.True(Screen.fullScreen);
            Assert.Equal("Press F11 to exit full screen", MaterialUI.ToastManager.LastToast.content);

            Player.PressKey(KeyCode.LeftAlt);
            Player.PressKey(KeyCode.Return);
            Player.Step();
            Player.ReleaseKey(KeyCode.Return);
            Player.ReleaseKey(KeyCode.LeftAlt);
            // Back to the size the window had when the controller woke.
            Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));

            Application.Quit();
            Player.Run();
            Assert.Equal((1280, 720), (PlayerPrefs.GetInt("ResolutionWidth"), PlayerPrefs.GetInt("ResolutionHeight")));
        }
    }
}
