using System.Collections.Generic;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.Video;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037: the video player controller, preparing a requested video, playing it and reporting its
/// end.
/// </summary>
public class Part037VideoControllerTests
{
    private sealed class VideoScene
    {
        public VideoController Controller;
        public VideoPlayer Player;
        public ScriptableBoolVariable IsPlaying;
        public ScriptableFloatVariable Length;
        public ScriptableFloatVariable Progress;
        public ScriptableStringBoolEvent LoadRequest;
        public ScriptableEvent Finished;
        public readonly List<float> ReadyRatios = new List<float>();
        public int FinishedCount;
    }

    private static VideoScene NewVideoScene()
    {
        var scene = new VideoScene();
        var gameObject = new GameObject("Video");
        gameObject.SetActive(false);
        scene.Player = gameObject.AddComponent<VideoPlayer>();
        scene.Player.targetTexture = new RenderTexture(16, 16, 0);
        scene.Controller = gameObject.AddComponent<VideoController>();
        scene.Controller._mediaPlayer = scene.Player;

        scene.IsPlaying = Asset<ScriptableBoolVariable>("Is Video Playing");
        scene.Length = Asset<ScriptableFloatVariable>("Video Length");
        scene.Progress = Asset<ScriptableFloatVariable>("Video Progress");
        scene.LoadRequest = Asset<ScriptableStringBoolEvent>("Video Loading Request");
        scene.Finished = Asset<ScriptableEvent>("Video Finished");
        var ready = Asset<ScriptableFloatEvent>("Video Ready To Play");
        ready.Event += scene.ReadyRatios.Add;
        scene.Finished.Event += () => scene.FinishedCount++;

        SetField(scene.Controller, "isVideoPlaying", scene.IsPlaying);
        SetField(scene.Controller, "isVideoMuted", Asset<ScriptableBoolVariable>("Is Video Muted"));
        SetField(scene.Controller, "videoVolume", Asset<ScriptableFloatVariable>("Video Volume"));
        SetField(scene.Controller, "videoProgress", scene.Progress);
        SetField(scene.Controller, "videoLength", scene.Length);
        SetField(scene.Controller, "onVideoLoadingRequest", new ScriptableEventListener<string, bool>(scene.LoadRequest));
        SetField(scene.Controller, "onRewindVideo", new ScriptableEventListener(Asset<ScriptableEvent>("Rewind Video")));
        SetField(scene.Controller, "onVideoSliderChanged", new ScriptableEventListener<float>(Asset<ScriptableFloatEvent>("Video Slider Changed")));
        SetField(scene.Controller, "onResetVideo", new ScriptableEventListener(Asset<ScriptableEvent>("Reset Video")));
        SetField(scene.Controller, "onVideoStart", new ScriptableEventInvoker(Asset<ScriptableEvent>("Video Start")));
        SetField(scene.Controller, "onVideoFinished", new ScriptableEventInvoker(scene.Finished));
        SetField(scene.Controller, "onVideoReadyToPlay", new ScriptableEventInvoker<float>(ready));
        gameObject.SetActive(true);
        Player.Step();
        return scene;
    }

    [Fact]
    public void ARequestedVideo_IsPrepared_Played_AndReportedFinishedAtItsEnd()
    {
        Player.Reset();
        VideoPlayer.StandInUrls["https://files.test/pump.mp4"] = new VideoClip { length = 0.5d, width = 1920, height = 1080 };
        VideoScene scene = NewVideoScene();
        List<string> errors = CollectErrors();

        scene.LoadRequest.Event("https://files.test/pump.mp4", true);

        Assert.True(Player.RunUntil(() => scene.IsPlaying.Value, 3000));
        Assert.Equal(new[] { 0.5625f }, scene.ReadyRatios);
        Assert.Equal(0.5f, scene.Length.Value);
        Assert.Equal(1920, scene.Player.targetTexture.width);

        Assert.True(Player.RunUntil(() => scene.FinishedCount > 0, 3000));
        Player.RunFrames(5);
        Assert.Equal(1, scene.FinishedCount);
        Assert.False(scene.Player.isPlaying);
        Assert.Empty(errors);
    }
}
