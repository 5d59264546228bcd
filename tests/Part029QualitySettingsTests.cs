using SELVEVIK.QualitySettings;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029 (subfolders): the settings' data page: the frame rate counted over each half second and
/// the SDK's version from the build's commit file.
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
}
