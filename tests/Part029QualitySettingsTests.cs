using Frontline.ScriptableData.Variables;
using SELVEVIK.QualitySettings;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029 (subfolders): the settings' data page: the frame rate counted over each half second and
/// the SDK's version from the build's commit file; the quality the user picks in the main menu
/// the start builds, set on the engine through the memory helper for the device's tier.
/// </summary>
public class Part029QualitySettingsTests
{
    [Fact]
    public void TheSettingsDataShowTheFrameRateAndTheSdksVersion()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        Player.AddResource("SDKGitCommit", new TextAsset("4f2c9e1"));
        GameObject viewerObject = Child("Settings Data", canvas, false);
        var viewer = viewerObject.AddComponent<SettingsDataViewer>();
        viewer.frameRateText = Child("Frame Rate", viewerObject.transform).AddComponent<FrontlineText>();
        viewer.sdkVersion = Child("SDK Version", viewerObject.transform).AddComponent<FrontlineText>();
        viewerObject.SetActive(true);

        Player.RunFrames(2);
        Assert.Equal("SDK version 4f2c9e1", viewer.sdkVersion.text);
        Assert.Equal("Frame Rate: 0 FPS", viewer.frameRateText.text);
        // The player steps 60 frames a second: the first half second's count.
        Player.RunFrames(40);
        Assert.InRange(int.Parse(viewer.frameRateText.text.Split(' ')[2]), 58, 60);
    }

    [Fact]
    public void AQualityPickedInTheMainMenu_SetsTheEnginesLevelForTheDevicesTier_AndSavesIt()
    {
        Player.Reset();
        Player.PersistentDataPath = FreshDataFolder();
        Program.RegisterScenes();
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        // The main menu starts at the highest level.
        Assert.Equal(4, QualitySettings.GetQualityLevel());

        var quality = Program.Asset<ScriptableVariable<ScriptableQualityEnumVariable.Quality>>("currentQuality");
        quality.Value = ScriptableQualityEnumVariable.Quality.HIGH;
        quality.Value = ScriptableQualityEnumVariable.Quality.MEDIUM;
        Assert.Equal(SystemInfo.systemMemorySize <= 4 * 1024 ? 1 : 2, QualitySettings.GetQualityLevel());
        Assert.Equal("MEDIUM", PlayerPrefs.GetString("LastQualitySettings"));
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("AO"), PlayerPrefs.GetInt("SSR")));
    }
}
