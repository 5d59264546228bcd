/*
 * Holds Inspector-assigned references to the AR Foundation session managers and to shared
 * scriptable flags for scan need, scan mode, tracking mode and which camera or app view is active.
 * The shown members are serialized fields only, plus a last session state that starts at None so
 * the first real state reads as a change.
 */
using Frontline.ScriptableData.Variables;


using UnityEngine;
using UnityEngine.XR.ARFoundation;

using XRSettings = UnityEngine.XR.XRSettings;

/// <summary>
/// Holds the AR Foundation managers plus the scan and camera-mode flags that decide when scanning
/// is needed.
/// </summary>
public class ARScanningController : MonoBehaviour
{
    #region Properties

    /// <summary>
    /// The manager references are set only through serialization here, so each must be wired in the
    /// Inspector.
    /// </summary>
    [Header("ARFoundation Session Components")]
    [SerializeField]
    private ARInputManager aRInputManager;
    [SerializeField]
    private ARSessionOrigin aRSessionOrigin;
    [SerializeField]
    private ARPlaneManager aRPlaneManager;
    [SerializeField]
    private ARPointCloudManager aRPointCloudManager;
    [SerializeField]
    private ARRaycastManager aRRaycastManager;
    [SerializeField]
    private ARAnchorManager aRAnchorManager;
    [SerializeField]
    private ARSession aRSession;
    [SerializeField]
    private ARCameraManager aRCameraManager;

    /// <summary>
    /// The two scan flags share their names with fields in ARFSessionViewer; assigning the same
    /// assets to both components makes them read one value.
    /// </summary>
    [Header("Scriptable Variables")]
    [SerializeField]
    private ScriptableVariable<bool> isNeedUserScanVariable;
    [SerializeField]
    private ScriptableVariable<bool> isScanModeVariable;
    [SerializeField]
    private ScriptableVariable<bool> isScanOverlayButtonAvailableInRSVariable;
    /// <summary>
    /// The tracking mode is kept as a string, so its values are not checked at compile time.
    /// </summary>
    [SerializeField]
    private ScriptableVariable<string> trackingModeVariable;

    /// <summary>
    /// These camera and view flags are plain booleans, and several can be true at once; nothing
    /// shown here enforces a single active mode.
    /// </summary>
    [Header("App camera variables")]
    [SerializeField]
    private ScriptableVariable<bool> isProcessingVideoRemoteSupportVariable;
    [SerializeField]
    private ScriptableVariable<bool> isMobileFrontCameraVariable;
    [SerializeField]
    private ScriptableVariable<bool> isPlacingArVariable;
    [SerializeField]
    private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField]
    private ScriptableVariable<bool> isArOpenVariable;
    [SerializeField]
    private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField]
    private ScriptableVariable<bool> isRemoteSupportOpen;

    #endregion


    #region Methods

    /// <summary>
    /// Starts at None so the first real session state always counts as a change.
    /// </summary>
    private ARSessionState lastARSessionState = ARSessionState.None;

    #endregion
}
