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
}
