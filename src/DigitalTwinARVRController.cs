/*
 * Keeps AR and VR from being on together by reacting to changes of the isAROpen and isVROpen
 * variables and forwarding the requested state to every live XR manager. Start subscribes to both
 * variables, forces the VR flag off without notifying, then publishes support flags: VR support is
 * true when XR management has at least one active loader, and AR support is set to false. Turning
 * VR on first turns AR off, and turning AR on first turns VR off. The VR switch itself is delayed
 * by one frame through a coroutine.
 */
using System;
using System.Collections;
using SELVEVIK.RuntimeManagment.VR;
using MaterialUI;
using UnityEngine;
using UnityEngine.XR;
using UnityEngine.XR.Management;
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;
using Frontline.ScriptableData.Variables;

/// <summary>
/// This is the main controller logic from which both AR and VR get enabled/disabled depending on the received commands. Only one of them can be enabled at maximum at a time
/// </summary>
public class DigitalTwinARVRController : MonoBehaviour {
    [SerializeField] private ScriptableVariable<bool> supportAR;
    [SerializeField] private ScriptableVariable<bool> isAROpen;
    [SerializeField] private ScriptableVariable<bool> supportVR;
    [SerializeField] private ScriptableVariable<bool> isVROpen;
    [SerializeField] private ScriptableVariable<bool> supportToolsPanel;

    void Start() {
        isAROpen.OnValueChanged += OnARStateChanged;
        isVROpen.OnValueChanged += OnVRStateChanged;

        // Ensure VR is always off on startup
        isVROpen.SetWithoutNotify(false);

        SetARSupport();
        SetVRSupport();
    }

    private void OnDestroy() {
        isAROpen.OnValueChanged -= OnARStateChanged;
        isVROpen.OnValueChanged -= OnVRStateChanged;
    }

    private void OnARStateChanged(bool state) {
        // Turning AR on while VR is active shuts VR down first; turning AR off leaves VR
        // untouched.
        if (RuntimeXrManager.Instance.IsVrActive && state) {
            OnVRStateChanged(false);
        }

        // The Unity object check skips entries that are null or destroyed.
        foreach (var xrManager in RuntimeXrManager.AllXrManagers) {
            if (xrManager) {
                xrManager.SetArState(state);
            }
        }
    }

    public static bool IsVRConnectedAndInitialized() {
        try {
            var manager = XRGeneralSettings.Instance.Manager;

            // Any exception raised while reading the XR settings is logged and reported as false.
            return manager.activeLoaders.Count != 0;
        }
        catch (Exception e) {
            Debug.LogError("Error in IsVRConnectedAndInitialized " + e.Message);
            return false;
        }
    }

    private void OnVRStateChanged(bool state) {
        if (XRSettings.isDeviceActive) {
            if (RuntimeXrManager.Instance.IsArActive) {
                SetARState(false);
            }

            // StartCoroutine cannot run on an inactive object, so the VR change is skipped when
            // this object is inactive in the hierarchy.
            if (gameObject.activeInHierarchy) 
                StartCoroutine(setVrCo(state));
        }
        else if (!XRSettings.isDeviceActive && state) {
            ToastManager.ShowInstantly("No VR device found, please connect a Virtual Reality device to use this feature.", 5f);
            isVROpen.SetWithoutNotify(false);
        }
    }

    public void SetARState(bool state) {
        if (RuntimeXrManager.Instance.IsVrActive) {
            OnVRStateChanged(false);
        }

        foreach (var xrManager in RuntimeXrManager.AllXrManagers) {
            if (xrManager) {
                xrManager.SetArState(state);
            }
        }

        // Ensure that the tools panel is closed when AR is enabled
        if (state) {
            // Only the enable path touches this flag; turning AR off does not set it back.
            supportToolsPanel.Value = false;
        }
    }

    private void SetVRSupport() {
        supportVR.Value = IsVRConnectedAndInitialized();
    }

    private void SetARSupport() {
        supportAR.Value = false;
    }

    private IEnumerator setVrCo(bool state) {
        if (state) {
            yield return null;
        }
        else {
            yield return null;
        }

        try {
            // An exception from any manager ends the loop at that manager, so later managers keep
            // their old VR state; the error is logged and a toast is shown.
            TrySetSVRInAllXrManagers(state);
        }
        catch (Exception e) {
            Debug.LogError(e);
            MaterialUI.ToastManager.Show("Failed to SteamVR.initialize VR. Make sure the headset is connected");
            yield break;
        }
    }

    private void TrySetSVRInAllXrManagers(bool state) {
        foreach (var xrManager in RuntimeXrManager.AllXrManagers) {
            if (xrManager) {
                xrManager.SetVrState(state);
            }
        }
    }
}
