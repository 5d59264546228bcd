using Frontline.ScriptableData.Variables;
using Mediapipe.SelfieSegmentation;
using Teldazo.ScriptableData;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestHost;

/// <summary>
/// Part 003: the web camera service that replaces the camera's background, driven each frame by a
/// host as the remote feed does. The camera and the segmentation model are the device stand-ins:
/// the test checks what the service routes where, not the pixels a model would produce.
/// </summary>
public class Part003ProcessWebCameraTests
{
    /// <summary>The remote feed's part: Init on start, a frame processed each Update, the model released on quit.</summary>
    private sealed class FeedHost : MonoBehaviour
    {
        public ProcessWebCameraService Service;
        public WebCamTexture WebCamTexture;
        public RawImage CameraFeedHolder;
        public RenderTexture CameraFeed = new RenderTexture(1280, 720, 0);

        private void Start() => Service.Init();

        private void Update() => CameraFeed = Service.ProcessWebCam(CameraFeed, WebCamTexture, CameraFeedHolder);

        private void OnApplicationQuit() => Service.DisposeSegmentationOnQuit();
    }

    [Fact]
    public void ProcessWebCam_BlitsThePlainFeed_ThenCompositesOverTheChosenBackground()
    {
        Player.Reset();
        var background = ScriptableObject.CreateInstance<TextureScriptableVariable>();
        var service = ScriptableObject.CreateInstance<ProcessWebCameraService>();
        SetField(service, "backgroundTextureVariable", background);
        SetField(service, "resource", ScriptableObject.CreateInstance<SelfieSegmentationResource>());
        SetField(service, "shader", Shader.Find("Frontline/Background Replacement"));
        var webCam = new WebCamTexture();
        webCam.Play();
        var host = new GameObject("Remote Feed").AddComponent<FeedHost>();
        host.Service = service;
        host.WebCamTexture = webCam;
        host.CameraFeedHolder = new GameObject("Camera Feed").AddComponent<RawImage>();
        var firstFeed = host.CameraFeed;

        Player.Step();
        Assert.False(firstFeed.IsCreated());
        Assert.Equal((webCam.width, webCam.height), (host.CameraFeed.width, host.CameraFeed.height));
        Assert.Same(host.CameraFeed, host.CameraFeedHolder.texture);
        Assert.Null(host.CameraFeedHolder.material);

        var room = new Texture2D(4, 4);
        background.Value = room;
        Player.Step();
        var material = host.CameraFeedHolder.material;
        Assert.NotNull(material);
        Assert.NotSame(webCam, host.CameraFeedHolder.texture);
        Assert.Equal(webCam.width, host.CameraFeedHolder.texture.width);
        Assert.Same(webCam, material.GetTexture("_inputImage"));
        Assert.Same(room, material.GetTexture("_backImage"));

        // On quit the model is released and a later background change no longer switches the mode.
        Application.Quit();
        Player.Run();
        background.Value = null;
        Assert.False(background.HasListeners);
    }
}
