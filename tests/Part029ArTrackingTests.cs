using System.Collections.Generic;
using System.IO;
using System.Linq;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.XR.ARFoundation;
using Visometry.VisionLib.SDK.Core;
using Visometry.VisionLib.SDK.Core.API.Native;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029, AR tracking on the device's stand-ins: the tracking licence (which the backend
/// stand-in does not issue, so tracking stays without one), the camera the remote-support call and
/// object tracking ask for, the AR Foundation plane and pulse helpers, and the camera's restart when
/// the screen turns.
/// </summary>
public class Part029ArTrackingTests
{
    [Fact]
    public void ARLicensingManager_TheAppConfigCarriesNoLicenceSoTrackingGetsNone()
    {
        using var session = new Part029AdSession();
        List<string> errors = CollectErrors();
        new GameObject("AR Licensing Manager").AddComponent<ARLicensingManager>();
        Player.Step();
        Assert.Contains(errors, error => error.StartsWith("failed to find Local license file at "));

        bool answered = false;
        LoginNetworkManager.GetAppConfig().Then(config => answered = true);
        Assert.True(Player.RunUntil(() => answered, 3000));

        Assert.Null(TrackingConfiguration.PathToLicenseFile);
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "*License*", SearchOption.AllDirectories));
    }

    [Fact]
    public void ARLicensingManager_ALicenceThatIsNotBase64IsRefusedAndNothingIsStored()
    {
        Player.Reset();
        FreshDataFolder();
        List<string> errors = CollectErrors();
        var manager = new GameObject("AR Licensing Manager").AddComponent<ARLicensingManager>();
        Player.Step();

        // With no licence kept from before, the code's own fallback fails as well.
        Assert.ThrowsAny<System.Exception>(() => manager.SetLicense(new Dictionary<string, string> { ["value"] = "not a licence!" }));

        Assert.Contains("failed to set license for Windows", errors);
        Assert.Null(TrackingConfiguration.PathToLicenseFile);
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "*License*", SearchOption.AllDirectories));
    }

    [Fact]
    public void CameraImplementation_RunsWhileTheCallOrObjectTrackingAsksUnlessVideoIsPaused()
    {
        Player.Reset();
        var remoteSupport = ScriptableObject.CreateInstance<Variable<bool>>();
        var objectTracking = ScriptableObject.CreateInstance<Variable<bool>>();
        GameObject serviceObject = new GameObject("XR Camera Service");
        serviceObject.SetActive(false);
        var service = serviceObject.AddComponent<XRCameraService>();
        SetField(service, "OnProcessCameraChangeVar", remoteSupport);
        SetField(service, "OnProcessObjectTrackingCameraChangeVar", objectTracking);
        serviceObject.SetActive(true);
        Player.Step();
        CameraImplementationBase camera = service.cameraImplementation;
        Assert.IsType<GenericCameraImplementation>(camera);
        Assert.False(VirtualCamera.RequireSeparateRendering);

        remoteSupport.Value = true;
        Assert.True(camera.isCapturing);
        objectTracking.Value = true;
        remoteSupport.Value = false;
        Assert.True(camera.isCapturing);
        camera.ForcePauseVideo = true;
        camera.CheckStatus();
        Assert.False(camera.isCapturing);

        // Frames reach the tracker only once it runs, which the device's tracker never does here.
        var tracker = new GameObject("Tracking").AddComponent<SynchronousTrackingManager>();
        camera.PushFrame(new byte[4 * 4 * 4], 4, 4, new IntrinsicData(), CameraImplementationBase.CameraMatrixToExtrinsicData(Matrix4x4.identity));
        Assert.Null(tracker.LastFrame);
    }

    [Fact]
    public void ARFHelpers_ThePlaneMeshShowsWithItsVariableAndThePulseFollowsTheCamera()
    {
        Player.Reset();
        var visualizerOn = ScriptableObject.CreateInstance<Variable<bool>>();
        GameObject planeObject = new GameObject("Plane");
        planeObject.SetActive(false);
        var plane = planeObject.AddComponent<ARFPlaneController>();
        WireAssets(plane);
        SetField(plane, "isPlaneMeshVisualizerOnVariable", visualizerOn);
        planeObject.SetActive(true);
        ARPlaneMeshVisualizer visualizer = planeObject.GetComponent<ARPlaneMeshVisualizer>();

        visualizerOn.Value = false;
        Assert.False(visualizer.enabled);
        visualizerOn.Value = true;
        Assert.True(visualizer.enabled);

        GameObject cameraObject = new GameObject("Main Camera", typeof(Camera));
        cameraObject.tag = "MainCamera";
        var pulse = new GameObject("Spatial Mesh").AddComponent<ARFPulseShaderSpatialPlaneMeshHandler>();
        pulse.StartPulsingAnimation();
        Player.Step();
        Assert.True(pulse.IsPulsing);
        cameraObject.transform.position = new Vector3(1, 2, 3);
        Player.RunFrames(35);
        Assert.Equal(new Vector3(1, 2, 3), pulse.LocalOrigin);

        pulse.StopPulsingAnimation();
        cameraObject.transform.position = Vector3.zero;
        Player.RunFrames(35);
        Assert.False(pulse.IsPulsing);
        Assert.Equal(new Vector3(1, 2, 3), pulse.LocalOrigin);
    }

    [Fact]
    public void CameraExtender_TheARCameraRestartsWhenTheScreenTurns()
    {
        Player.Reset();
        Screen.orientation = ScreenOrientation.Portrait;
        GameObject cameraObject = new GameObject("AR Camera", typeof(Camera));
        var extender = cameraObject.AddComponent<CameraExtender>();
        var rotation = new GameObject("Rotate State Manager").AddComponent<RotateStateManager>();
        rotation.OnOrientationChange.AddListener(extender.OnOrientationChange);
        Player.Step();
        Camera camera = cameraObject.GetComponent<Camera>();
        var states = new List<bool>();

        Screen.orientation = ScreenOrientation.LandscapeLeft;
        for (int frame = 0; frame < 80; frame++)
        {
            Player.Step();
            if (states.Count == 0 || states.Last() != camera.enabled)
            {
                states.Add(camera.enabled);
            }
        }

        Assert.Equal(new[] { true, false, true }, states);
    }
}
