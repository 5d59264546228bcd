/*
 * Holds the inspector settings for an AR session view and has no methods of its own. The settings
 * are the plane and point cloud materials, the shared flags for scanning and plane display, the
 * exit and call-end listeners, the fade duration, the HUD and AR canvas objects, and the camera
 * state flags.
 */
using DG.Tweening;

using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;


using UnityEngine;
using UnityEngine.XR.ARFoundation;
using UnityEngine.XR.ARSubsystems;

public class ARFSessionViewer : MonoBehaviour
{
    #region Properties

    [Header("AR Foundation Materials")]
    [SerializeField]
    private Material featheredPlaneMaterial;
    [SerializeField]
    private Material defaultPointCloudMaterial;

    /// <summary>
    /// These flags live in shared ScriptableVariable assets, so every component that reads the same
    /// asset sees the same value.
    /// </summary>
    [Header("Scriptable Variables")]
    [SerializeField]
    private ScriptableVariable<bool> isNeedUserScanVariable;
    [SerializeField]
    private ScriptableVariable<bool> isScanModeVariable;
    [SerializeField]
    private ScriptableVariable<bool> isShowPlanesVariable;
    [SerializeField]
    private ScriptableVariable<bool> isShowPlanesBoundsVariable;
    [SerializeField]
    private ScriptableVariable<bool> isShowPlanesWhenUpdatedVariable;
    [SerializeField]
    private ScriptableVariable<bool> isShowPointCloudVariable;
    [SerializeField]
    private ScriptableVariable<bool> isDebugXrVariable;
    [SerializeField]
    private ScriptableVariable<bool> isPlaneMeshVisualizerOnVariable;

    /// <summary>
    /// Listeners for the exit-digital-twin and end-of-call events; nothing is subscribed to them
    /// within this class.
    /// </summary>
    [Header("Scriptable Events")]
    [SerializeField]
    private ScriptableEventListener onExitDigitalTwin;
    [SerializeField]
    private ScriptableEventListener endRemoteSupportCallEvent;

    [Header("UI")]
    [SerializeField]
    private float fadeDuration;
    [SerializeField]
    private GameObject m_HUD;
    [SerializeField]
    private GameObject m_ARFCanvas;

    [Header("App camera variables")]
    [SerializeField]
    private ScriptableVariable<bool> isProcessingVideoRemoteSupportVariable;
    [SerializeField]
    private ScriptableVariable<bool> isArOpenVariable;

    [SerializeField]
    private string fadePropertyName = "_Color";

    #endregion


}
