/*
 * Drives a pulse shader on a spatial mesh in one of two ways: as a repeating pulse whose origin
 * follows the main camera, or as a single pulse from a given point.
 */
using Microsoft.MixedReality.Toolkit.UI.PulseShader;
using Microsoft.MixedReality.Toolkit.Utilities;

using UnityEngine;

public class ARFPulseShaderSpatialPlaneMeshHandler : PulseShaderHandler
{
    #region Properties

    [SerializeField]
    [Tooltip("Set the origin of the pulse animation to the main camera location.")]
    private bool originFollowCamera = false;

    public bool OriginFollowCamera
    {
        get => originFollowCamera;
        set
        {
            if (originFollowCamera != value)
            {
                originFollowCamera = value;
            }
        }
    }

    #endregion

    #region Function


    public void SetLocalOriginToCamera()
    {
        SetLocalOrigin(CameraCache.Main.transform.position);
    }

    public void StartPulsingAnimation()
    {
        // The origin moves to the camera at once and then every half second, until
        // StopPulsingAnimation cancels the repeat by the same method name.
        InvokeRepeating("SetLocalOriginToCamera", 0.0f, 0.5f);
        StartPulsing();
    }


    public void StopPulsingAnimation()
    {
        CancelInvoke("SetLocalOriginToCamera");
        StopPulsing(true);
    }


    public void TriggerAnimationOnSpatialMesh(Vector3 pulseAnimationOrigin)
    {
        SetLocalOrigin(pulseAnimationOrigin);
        PulseOnce(true);
    }

    #endregion
}
