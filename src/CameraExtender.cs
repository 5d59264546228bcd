/*
 * Briefly turns the attached camera off and on again after an orientation change, and holds
 * helpers that switch the AR camera between user-facing and world-facing. OnOrientationChange
 * starts a coroutine that waits DelayTime, disables CameraRef, waits 0.3 s and enables it again.
 * The direction toggle stops the AR session, waits one second, calls ToggleCameraDirection, waits
 * a frame and then restarts the session. ChangeCameraDirection turns the plane and raycast
 * managers off for the user-facing camera and on for the world-facing one. ToggleAnnotations
 * clears markings, sets the support AR mode and opens the draw menu only while the local view is
 * full screen.
 */
using System;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.XR.ARFoundation;

public class CameraExtender : MonoBehaviour
{
	[SerializeField]
	private ARCameraManager ARCameraManager;

	[SerializeField]
	private ScriptableVariable<bool> isMobileFrontCameraVariable;

	[SerializeField]
	private ScriptableVariable<bool> isLocalViewHolderFullScreenVariable;
	
	[SerializeField]
	private ScriptableVariable<bool> isRemoteSupportDrawMenuOpen;

    public float DelayTime = 0.5f;

    public Camera CameraRef;
    /// <summary>
    /// Falls back to a Camera on this same GameObject when none was assigned in the inspector, so
    /// OnOrientationChangeIe has a camera to toggle.
    /// </summary>
    public void OnEnable () {
        if (!CameraRef) {
            CameraRef = this.GetComponent<Camera>();
        }
    }

	private Coroutine toggleCameraDirectionCoroutine;
	/// <summary>
	/// Cached so every direction toggle reuses one one-second wait object instead of allocating a
	/// new one.
	/// </summary>
	private readonly WaitForSeconds waitForOneSecond = new WaitForSeconds(1);
	
	private void OnDisable()
	{
	}

    /// <summary>
    /// Each call starts its own coroutine, so two calls close together run overlapping off/on
    /// cycles on the same camera.
    /// </summary>
    public void OnOrientationChange () {
        StartCoroutine(OnOrientationChangeIe());
    }

    private void OnMobileCameraSelfieModeVariableChange(bool isSelfieMode)
	{
	}

	private System.Collections.IEnumerator ToggleCameraDirectionIE(bool isSelfieMode)
	{
		//Somehow ToggleCameraDirection doesn't work without ARSession disable and Enable
		SingletonMonoBehavior<XRIntegrationManager>.Instance.ARSession.requestedTrackingMode = TrackingMode.DontCare;
		SingletonMonoBehavior<XRIntegrationManager>.Instance.ARSession.enabled = false;

		yield return waitForOneSecond;
		
		ToggleCameraDirection(isSelfieMode);
		
		// Gives the direction change one frame before the session is enabled again.
		yield return null;
		
		SingletonMonoBehavior<XRIntegrationManager>.Instance.ARSession.requestedTrackingMode = TrackingMode.DontCare;
		SingletonMonoBehavior<XRIntegrationManager>.Instance.ARSession.enabled = true;

		// Cleared only after the session is back on, so a null handle means no toggle is in
		// progress.
		toggleCameraDirectionCoroutine = null;
	}
	
	private void ToggleCameraDirection(bool isSelfieMode)
	{
	}

	private void ToggleAnnotations(bool isFrontCameraMode)
	{
		// Returns without any change when either manager is absent: no markings are cleared and
		// the draw menu is left alone.
		if (SupportARManager.Instance == null || !SingletonMonoBehavior<RemoteSupportCallViewer>.HasInstance)
		{
			return;
		}
		
		SupportARManager.Instance.ClearAllMarkings(true);
		
		SupportARManager.Instance.SupportArSystemType = isFrontCameraMode ? SupportArSystemType.FrontCamera : SupportArSystemType.BackCamera;

		SetLocalDrawPanelState(isFrontCameraMode);
	}

	private void SetLocalDrawPanelState(bool isFrontCameraMode)
	{
		// Example: when the local view is not full screen, the draw menu keeps its state whichever
		// camera is active.
		if (!isLocalViewHolderFullScreenVariable.Value)
		{
			return;
		}
		
		isRemoteSupportDrawMenuOpen.Value = isFrontCameraMode;
	}

	private void ChangeCameraDirection(CameraFacingDirection direction)
	{
		switch (direction)
		{
			case CameraFacingDirection.User:
				SetNotSupportedSelfieARFeaturesState(false);
				break;
			case CameraFacingDirection.World:
				SetNotSupportedSelfieARFeaturesState(true);
				break;
			// None changes no AR features but is still written to requestedFacingDirection below;
			// any other value throws before the request is made.
			case CameraFacingDirection.None:
				break;
			default:
				throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
		}
		
		ARCameraManager.requestedFacingDirection = direction;
	}

	private void SetNotSupportedSelfieARFeaturesState(bool state)
	{
		SingletonMonoBehavior<XRIntegrationManager>.Instance.ARRaycastManager.enabled = state;
		SingletonMonoBehavior<XRIntegrationManager>.Instance.ARPlaneManager.enabled = state;
	}

    public System.Collections.IEnumerator OnOrientationChangeIe () {
        // Example: with DelayTime 0.5 the camera is off from about 0.5 s to 0.8 s after the
        // orientation call.
        yield return new WaitForSeconds(DelayTime);
        CameraRef.enabled = false;
        Debug.Log("CameraState " + CameraRef.enabled);
        yield return new WaitForSeconds(0.3f);
        CameraRef.enabled = true;
    }
}
