using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.Video;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037's widgets that fit one element to another: the video's picture fitted into its frame
/// with its controls shown once there is a picture (VideoFitter), and an element that steps out of
/// the way of another while that one is shown over it (UIHOverlapResolver), and a window dragged
/// by its handle, kept inside the screen (UIElementDragger).
/// </summary>
public class Part037FittingWidgetsTests
{
    [Fact]
    public void TheVideoPictureFillsItsFramesWidthAtTheVideosShape_AndItsControlsShowOnceItPlays()
    {
        Player.Reset();
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        var frame = (RectTransform)Child("Video Frame", canvas.transform).transform;
        frame.sizeDelta = new Vector2(1000, 1000);
        GameObject picture = Child("Picture", canvas.transform, false);
        var player = picture.AddComponent<VideoPlayer>();
        var controls = (RectTransform)Child("Controls", canvas.transform).transform;
        var fitter = picture.AddComponent<VideoFitter>();
        SetField(fitter, "uGui", frame);
        SetField(fitter, "videoPlayer", player);
        SetField(fitter, "controlsRectTrans", controls);
        picture.SetActive(true);
        Player.Step();
        Assert.False(controls.gameObject.activeSelf);

        player.clip = new VideoClip { length = 10d, width = 1920, height = 1080 };
        player.Play();
        Player.RunFrames(5);

        Assert.True(controls.gameObject.activeSelf);
        Assert.Equal(1000, ((RectTransform)picture.transform).rect.width, 2);
        Assert.Equal(562.5f, ((RectTransform)picture.transform).rect.height, 2);
        Assert.Equal(frame.position, picture.transform.position);
    }

    [Fact]
    public void AnElementStepsUpOverAnotherShownBelowIt_AndBackWhenThatOneIsHidden()
    {
        Player.Reset();
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        var banner = (RectTransform)Child("Banner", canvas.transform).transform;
        banner.sizeDelta = new Vector2(200, 50);
        banner.gameObject.AddComponent<CanvasRenderer>();
        var hint = (RectTransform)Child("Hint", canvas.transform, false).transform;
        hint.sizeDelta = new Vector2(100, 30);
        hint.localPosition = new Vector3(0, 5, 0);
        hint.gameObject.AddComponent<UIHOverlapResolver>().targetRectTransform = banner;
        hint.gameObject.SetActive(true);
        Player.RunFrames(2);
        Assert.Equal(65f, hint.localPosition.y, 3);

        banner.gameObject.SetActive(false);
        Player.RunFrames(2);
        Assert.Equal(5f, hint.localPosition.y, 3);
    }

    [Fact]
    public void AWindowFollowsThePointerByItsHandle_StaysInsideTheScreen_AndStopsWhenLetGo()
    {
        Player.Reset();
        Player.SetScreen(800, 600);
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        var screen = (RectTransform)Child("Screen", canvas.transform).transform;
        screen.sizeDelta = new Vector2(800, 600);
        screen.localPosition = new Vector3(400, 300, 0);
        var window = (RectTransform)Child("Window", screen).transform;
        window.sizeDelta = new Vector2(200, 100);
        var dragger = Child("Handle", window, false).AddComponent<UIElementDragger>();
        dragger.MovedObj = window;
        dragger.gameObject.SetActive(true);
        Player.SetMouse(new Vector2(400, 300));
        Player.Step();

        dragger.OnPointerDown();
        Player.SetMouse(new Vector2(500, 350));
        Player.Step();
        Assert.Equal(new Vector3(100, 50, 0), window.localPosition);
        Player.SetMouse(new Vector2(790, 300));
        Player.Step();
        Assert.Equal(new Vector3(300, 0, 0), window.localPosition);

        dragger.OnPointerUp();
        Player.SetMouse(new Vector2(400, 300));
        Player.Step();
        Assert.Equal(new Vector3(300, 0, 0), window.localPosition);
    }
}
