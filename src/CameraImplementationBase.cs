/*
 * Holds the capture settings and request flags shared by camera sources and turns them into start
 * and stop calls. Awake copies the render resolution, texture format and separate-rendering flag
 * into VirtualCamera, so a subclass that changes these must do so before base.Awake runs. The two
 * request setters store a flag and call CheckStatus. CheckStatus captures only while at least one
 * request is set and ForcePauseVideo is false, and it calls SetState only when that result
 * changes. SetState drives StartCamera or StopCamera, which are empty here for subclasses to fill,
 * and the simulator hook. PushFrame hands captured images with their intrinsics and extrinsics to
 * the synchronous tracking manager.
 */
using FM.LiveSwitch;
using Microsoft.MixedReality.Toolkit.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Serialization;
using Visometry.VisionLib.SDK.Core;
using Visometry.VisionLib.SDK.Core.API.Native;
using Visometry.VisionLib.SDK.Core.Details;

public class CameraImplementationBase : MonoBehaviour
{
    public int MRCCaptureMulti = 2;

    public Vector2Int MRCCaptureResolution = new Vector2Int(1280, 720);

    public string DeviceName = "";

    public RenderTextureFormat MRCCaptureFormat;

    public bool RequireSeparateRendering = false;

    public bool IsRemoteSupportCameraRequested;
    public bool IsObjectTrackingCameraRequested;

    public bool isCapturing;

    /// <summary>
    /// Changing this field alone starts or stops nothing; CheckStatus must be called afterwards for
    /// it to take effect.
    /// </summary>
    public bool ForcePauseVideo;

    public Matrix4x4 Camera2WorldMatrix;
    public Matrix4x4 ProjectionMatrix;


    private int VideoFPS = 20;
    public float SimFps = 0.05f;

    private float mLastSample = 0.0f;
    private bool IsSimulatorOn = false;

    /// <summary>
    /// Fixed at 1280 x 720 here no matter what MRCCaptureResolution holds; subclasses may override
    /// it.
    /// </summary>
    public virtual Vector2Int Resolution => new Vector2Int(1280, 720);

    public void UpdateVirtualCamera()
    {
        VirtualCamera.RequireSeparateRendering = RequireSeparateRendering;
        VirtualCamera.ScreenRes = MRCCaptureResolution;
        VirtualCamera.MRCRenderTextureFormat = MRCCaptureFormat;
    }

    public virtual void Awake()
    {
        UpdateVirtualCamera();
    }

    #region InternalState


    public virtual void SetObjectTrackingCameraRequest(bool state)
    {
        IsObjectTrackingCameraRequested = state;
        CheckStatus();
    }

    public virtual void SetRemoteSupportCameraRequest(bool state)
    {
        IsRemoteSupportCameraRequested = state;
        CheckStatus();
    }

    #endregion

    #region Frame Handling

    /// <summary>
    /// Drops frames silently until TrackingManager reports the tracker initialized. After that it
    /// wraps the raw buffer in an Image, attaches both calibration sets and pushes the frame
    /// synchronously.
    /// </summary>
    public virtual void PushFrame(byte[] output, int width, int height,
        IntrinsicData intrinsics, ExtrinsicData extrinsics)
    {
        Frame f = new Frame();

        if (!TrackingManager.Instance.GetTrackerInitialized())
        {
            return;
        }

        f.image = Image.CreateFromBuffer(output, width, height);
        f.intrinsicData = intrinsics;
        f.extrinsicData = extrinsics;

        SynchronousTrackingManager.Instance.Push(f);

        Debug.Log("Frame Pushed");
    }

    #endregion

    #region Static Util methods

    /// <summary>
    /// Treats cameraMatrix as a camera pose in world space and uses only its position and rotation,
    /// so any scale in it is ignored. It rebuilds the pose with z scaled by -1 and inverts it to
    /// get world-to-camera, applies CameraHelper.flipXY, and lets CameraHelper split the result
    /// into position and orientation.
    /// </summary>
    public static ExtrinsicData CameraMatrixToExtrinsicData(Matrix4x4 cameraMatrix)
    {
        var orientation = Quaternion.identity;
        var position = Vector4.zero;
        CameraHelper.WorldToCameraMatrixToVLPose(
            (Matrix4x4.TRS(cameraMatrix.GetPosition(),
                    cameraMatrix.rotation,
                    new Vector3(1, 1, -1))
                .inverse
             * CameraHelper.flipXY), out position, out orientation);
        return new ExtrinsicData(orientation, position);
    }

    #endregion

    #region Camera Control

    /// <summary>
    /// Example: remote support requested, tracking not requested and no pause gives true; if
    /// capture is already on, nothing is called.
    /// </summary>
    public virtual void CheckStatus()
    {
        bool newStatus = (IsRemoteSupportCameraRequested || IsObjectTrackingCameraRequested) && (ForcePauseVideo == false);

        if (isCapturing != newStatus)
            SetState(newStatus);
    }

    /// <summary>
    /// The flag is stored before StartCamera or StopCamera runs, so an override already sees the
    /// new state.
    /// </summary>
    public virtual void SetState(bool state)
    {
        isCapturing = state;
        if (isCapturing)
        {
            StartCamera();
        }
        else
        {
            StopCamera();
        }

        SetSimulatorState(state);
    }

    public virtual void StartCamera()
    {
    }

    public virtual void StopCamera()
    {
    }

    #endregion

    #region VIRTUAL CAMERA HANDLING

    public void SetMRCCameraTransform(Vector3 pos, Vector3 rot)
    {
        VirtualCamera.Instance.SetMRCCameraTransform(pos, rot);
    }

    public void SetMRCCameraTransform(Vector3 pos, Quaternion rot)
    {
        VirtualCamera.Instance.SetMRCCameraTransform(pos, rot);
    }

    public void SetMRCFOV(float fov)
    {
        VirtualCamera.Instance.MRCCamera.fieldOfView = fov;
    }

    #endregion

    #region Simulator Preview

    /// <summary>
    /// Called by SetState on every change of capture state; it has no body here.
    /// </summary>
    [ContextMenu("SetSimulatorState")]
    public void SetSimulatorState(bool state)
    {
    }

    #endregion
}
