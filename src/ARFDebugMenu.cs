/*
 * Holds the references a debug menu for the AR session would use: AR Foundation manager
 * components, shared scriptable bool settings for scanning, plane, point cloud and XR debug
 * display, and the UI panels, buttons and diagnostic text fields. The class declares fields only
 * and has no Unity callbacks, so nothing here assigns the manager fields or wires the buttons.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;
using UnityEngine.XR.ARFoundation;
using Frontline.ScriptableData.Variables;

public class ARFDebugMenu : MonoBehaviour
{
    /// <summary>
    /// These manager fields are private and not serialized, so the Inspector cannot set them, and
    /// they stay null until code assigns them.
    /// </summary>
    private ARInputManager m_InputManager = default;
    private ARSessionOrigin m_SessionOrigin = default;
    private ARPlaneManager m_PlaneManager = default;
    private ARPointCloudManager m_PointCloudManager = default;
    private ARRaycastManager m_RaycastManager = default;
    private ARAnchorManager m_AnchorManager = default;
    private ARSession m_Session = default;
    private ARCameraManager m_CameraManager = default;

    // ScriptableData Variables
    [Header("Scriptable Variables")]
    [SerializeField] ScriptableVariable<bool> isNeedUserScanVariable;
    /// <summary>
    /// Each of these assets holds a shared bool, so any other component referencing the same asset
    /// sees the same setting.
    /// </summary>
    [SerializeField] ScriptableVariable<bool> isScanModeVariable;
    [SerializeField] ScriptableVariable<bool> isShowPlanesVariable;
    [SerializeField] ScriptableVariable<bool> isShowPlanesBoundsVariable;
    [SerializeField] ScriptableVariable<bool> isShowPlanesWhenUpdatedVariable;
    [SerializeField] ScriptableVariable<bool> isShowPointCloudVariable;
    [SerializeField] ScriptableVariable<bool> isDebugXrVariable;

    // UI
    [Header("UI")]
    [SerializeField] private GameObject debugMenuContainer = default;
    [SerializeField] private GameObject debugMenuButton = default;
    [SerializeField] private GameObject debugMenuMain = default;
    [SerializeField] private GameObject lightDataInfoPanel = default;
    [SerializeField] private GameObject aRSessionInfoPanel = default;
    [SerializeField] private FrontlineButton b_debugMenuButton = default;
    [SerializeField] private FrontlineButton b_ARFPlanesToggleButton = default;
    [SerializeField] private FrontlineButton b_ARFPointCloudToggleButton = default;
    [SerializeField] private FrontlineButton b_ARFStartScanButton = default;
    [SerializeField] private FrontlineButton b_ARFResetButton = default;
    [SerializeField] private FrontlineButton b_lightDataToggleButton = default;
    [SerializeField] private FrontlineButton b_aRSessionToggleButton = default;
    [SerializeField] private UnityEngine.UI.Text aRSessionDiagnosticsDataText = default;
    [SerializeField] private UnityEngine.UI.Text lightDataDiagnosticsDataText = default;
}
