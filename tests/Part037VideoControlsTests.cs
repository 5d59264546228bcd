using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using static Part037SzHost;

/// <summary>
/// Part 037: a step's video overlay (VideoControlsViewer) over its player (VideoController), as the
/// media panel pairs them on the shared video variables: play, seek, volume and mute, the
/// controls fading while the video plays, and the rewind of a pair given its own variables as a
/// room's video is.
/// </summary>
public class Part037VideoControlsTests
{
    [Fact]
    public void TheOverlayPlaysSeeksAndMutesTheVideo_AndFadesWhileItPlays()
    {
        Player.Reset();
        AppManagers();
        VideoPlayer.StandInUrls["https://files.test/pump.mp4"] = new VideoClip { length = 10d, width = 1920, height = 1080 };
        var muted = Asset<ScriptableBoolVariable>("Is Video Muted");
        var progress = Asset<ScriptableFloatVariable>("Video Progress");
        var length = Asset<ScriptableFloatVariable>("Video Length");

        var controller = SceneObject<VideoController>("Video", video =>
        {
            video._mediaPlayer = video.gameObject.AddComponent<VideoPlayer>();
            video._mediaPlayer.targetTexture = new RenderTexture(16, 16, 0);
            TestHost.SetField(video, "isVideoMuted", muted);
        });
        var controls = SceneObject<VideoControlsViewer>("Video Controls", viewer =>
        {
            TestHost.SetField(viewer, "playButton", Toggle("Play", viewer.transform));
            TestHost.SetField(viewer, "videoScreenPlayButton", Toggle("Screen Play", viewer.transform));
            TestHost.SetField(viewer, "muteToggle", Toggle("Mute", viewer.transform));
            TestHost.SetField(viewer, "videoMuted", muted);
            TestHost.SetField(viewer, "videoProgressSeconds", progress);
            TestHost.SetField(viewer, "videoLengthSeconds", length);
        });
        var volumeSlider = TestHost.Get<Slider>(controls, "audioVolumeSlider");
        volumeSlider.onValueChanged.AddListener(_ => controls.OnAudioVolumeSlider());
        var seekSlider = TestHost.Get<Slider>(controls, "videoSeekSlider");
        var playing = Asset<ScriptableVariable<bool>>("isVideoPlaying");
        Player.Step();

        Asset<ScriptableEvent<string, bool>>("onVideoLoadingRequest").Event("https://files.test/pump.mp4", false);
        Assert.True(Player.RunUntil(() => TestHost.Get<AspectRatioFitter>(controls, "aspectRatioFitter").aspectRatio > 1f, 3000));
        Assert.Equal(1920f / 1080f, TestHost.Get<AspectRatioFitter>(controls, "aspectRatioFitter").aspectRatio, 3);
        Assert.True(TestHost.Get<GameObject>(controls, "pausedVideoIndicator").activeSelf);
        Player.RunFrames(3);
        Assert.False(controller._mediaPlayer.isPlaying);

        TestHost.Get<FrontlineButton>(controls, "playButton").Click();
        Assert.True(Player.RunUntil(() => controller._mediaPlayer.isPlaying && progress.Value > 0f, 3000));
        Assert.True(playing.Value);
        Assert.False(TestHost.Get<GameObject>(controls, "pausedVideoIndicator").activeSelf);
        Player.Step();
        Assert.Equal(progress.Value / 10f, seekSlider.value, 2);
        Assert.Equal("00:00 / 00:10", TestHost.Get<FrontlineText>(controls, "playbackTimeText").text);

        // The user drags the seek bar to the middle and lets go: the video goes on from there.
        controls.OnVideoSliderDown();
        Assert.False(controller._mediaPlayer.isPlaying);
        seekSlider.value = 0.5f;
        controls.OnVideoSliderUp();
        Assert.Equal(5d, controller._mediaPlayer.time, 1);
        Assert.True(Player.RunUntil(() => controller._mediaPlayer.isPlaying, 3000));

        TestHost.Get<FrontlineButton>(controls, "muteToggle").Click();
        Assert.True(muted.Value);
        Assert.Equal(0f, volumeSlider.value);
        Assert.True(controller._mediaPlayer.GetDirectAudioMute(0));
        Assert.Equal(0f, Asset<ScriptableVariable<float>>("videoVolume").Value);

        // Nobody touches the controls while it plays: they fade out and stop taking clicks.
        var controlsGroup = TestHost.Get<CanvasGroup>(controls, "controlsHolderCanvasGroup");
        Assert.True(Player.RunUntil(() => controlsGroup.alpha == 0f && !controlsGroup.interactable, 3000));

        // Given their own variables as a room's video gets them, the pair still rewinds: paused and
        // dragged to the end, the video's rewind control plays it again from the start.
        TestHost.Get<RectTransform>(controls, "videoDisplayRect").gameObject.AddComponent<RawImage>();
        controls.MakeUnique(controller.MakeUnique());
        TestHost.Get<FrontlineButton>(controls, "playButton").Click();
        Assert.True(Player.RunUntil(() => !controller._mediaPlayer.isPlaying, 30));
        controls.OnVideoSliderDown();
        seekSlider.value = 1f;
        controls.OnVideoSliderUp();
        var rewind = TestHost.Get<FrontlineButton>(controls, "rewindButton");
        Assert.True(rewind.gameObject.activeSelf);
        Assert.Equal(10d, controller._mediaPlayer.time, 1);
        rewind.Click();
        Assert.True(controller._mediaPlayer.isPlaying && controller._mediaPlayer.time == 0d, "The rewind control did not play the video again from the start.");
    }
}
