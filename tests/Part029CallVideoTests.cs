using System.Collections.Generic;
using FM.LiveSwitch;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029, a call's video: the virtual camera a call turns on (VirtualCamera) asks the device's
/// camera for frames (XRCameraService) and, on a handheld device, renders and sends a frame each
/// step until the call turns it off; the decoder bridge picks the codec the encoders use.
/// </summary>
public class Part029CallVideoTests
{
    [Fact]
    public void VirtualCamera_ACallTurnsTheCameraOnAndItsFramesAreSentUntilItIsTurnedOff()
    {
        Player.Reset();
        Player.DeviceType = DeviceType.Handheld;
        Player.SetScreen(1280, 720);
        VirtualCamera.RequireSeparateRendering = false;
        var processCamera = ScriptableObject.CreateInstance<Variable<bool>>();
        Transform canvas = NewCanvas();
        GameObject cameraObject = new GameObject("Main Camera", typeof(Camera));
        cameraObject.tag = "MainCamera";

        GameObject serviceObject = new GameObject("XR Camera Service");
        serviceObject.SetActive(false);
        var service = serviceObject.AddComponent<XRCameraService>();
        SetField(service, "OnProcessCameraChangeVar", processCamera);
        SetField(service, "OnProcessObjectTrackingCameraChangeVar", ScriptableObject.CreateInstance<Variable<bool>>());
        serviceObject.SetActive(true);

        GameObject virtualObject = new GameObject("Virtual Camera");
        virtualObject.SetActive(false);
        var virtualCamera = virtualObject.AddComponent<VirtualCamera>();
        virtualCamera._Camera = cameraObject.GetComponent<Camera>();
        var background = Widget<RawImage>("Background", Widget<RectTransform>("Background Holder", canvas));
        virtualCamera.VirtualCameraBackground = background;
        virtualCamera.CopySizeTo = new RectTransform[0];
        virtualCamera.OnProcessCameraChange = new UnityEventBool();
        SetField(virtualCamera, "OnProcessCameraChangeVar", processCamera);
        virtualObject.SetActive(true);
        new GameObject("Conference App").AddComponent<ConferenceApp>();
        Player.Step();
        int sent = 0;
        System.Action onSent = () => sent++;
        VirtualCamera.OnNewFrameSent += onSent;
        try
        {
            virtualCamera.SetProcessCamera(true);

            Assert.True(service.cameraImplementation.isCapturing);
            Assert.True(VirtualCamera.RequireSeparateRendering);
            Assert.Equal((720, 404), (virtualCamera._Width, virtualCamera._Height));
            Assert.Same(virtualCamera.mRtBuffer, virtualCamera._Camera.targetTexture);
            Player.RunFrames(5);
            Assert.InRange(sent, 3, 5);

            virtualCamera.SetProcessCamera(false);
            int before = sent;
            Player.RunFrames(5);
            Assert.False(service.cameraImplementation.isCapturing);
            Assert.InRange(sent - before, 0, 1);
        }
        finally
        {
            VirtualCamera.OnNewFrameSent -= onSent;
            VirtualCamera.RequireSeparateRendering = false;
        }
    }

    [Fact]
    public void DecoderBridge_DecodesWithTheEncodersCodecAndSwitchesToVP8WhenForced()
    {
        bool forced = EncoderBridge.ForceVP8;
        try
        {
            EncoderBridge.ForceVP8 = false;
            var bridge = new DecoderBridge { width = 640, height = 360 };
            bridge.Init();
            Assert.IsType<H264DecoderWrapper>(bridge.Decoder);
            Assert.Equal((640, 360), (bridge.Decoder.width, bridge.Decoder.height));

            EncoderBridge.ForceVP8 = true;
            bridge.Decode(new byte[] { 0, 0, 0, 1 });
            Assert.IsType<VP8Decoder>(bridge.Decoder);
            Assert.Equal((640, 360), (bridge.Decoder.width, bridge.Decoder.height));
            bridge.Stop();
        }
        finally
        {
            EncoderBridge.ForceVP8 = forced;
        }
    }
}
