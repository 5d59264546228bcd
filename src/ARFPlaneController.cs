/*
 * Keeps one AR Foundation plane's mesh visualizer in step with a shared boolean setting. On wake
 * it caches the sibling plane components and copies the plane's id, classification, alignment and
 * tracking state into fields shown in the inspector. It then subscribes to the visualizer toggle
 * variable, so each later change of that variable switches the visualizer on or off.
 */
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.XR.ARFoundation;
using UnityEngine.XR.ARSubsystems;

[RequireComponent(typeof(ARPlane))]
[RequireComponent(typeof(ARPlaneMeshVisualizer))]
[RequireComponent(typeof(MeshRenderer))]
public class ARFPlaneController : MonoBehaviour
{
    #region Properties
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
    private ScriptableVariable<bool> isDebugXrVariable;
    [SerializeField]
    private ScriptableVariable<bool> isPlaneMeshVisualizerOnVariable;


    [Header("ARFoundation Plane Components")]
    [SerializeField]
    private TrackableId m_TrackableId;
    [SerializeField]
    private PlaneClassification m_Classification;
    [SerializeField]
    private PlaneAlignment m_Alignment;
    [SerializeField]
    private TrackingState m_TrackingState;

    //Package Owned Components
    [SerializeField, HideInInspector]
    private ARPlaneMeshVisualizer m_ARPlaneMeshVisualizer;
    [SerializeField, HideInInspector]
    private ARPlane m_ARPlane;
    [SerializeField, HideInInspector]
    private MeshRenderer m_MeshRenderer;
    [SerializeField, HideInInspector]
    private LineRenderer m_LineRenderer;



    #endregion



    #region Lifecycle

    private void Awake()
    {
        // Components are cached before events are connected because the toggle handler writes to
        // the cached visualizer.
        InitData();

        InitEvents();
    }



    #endregion



    #region Initialization

    private void InitData()
    {
        //Init components
        TryGetComponent(out m_ARPlaneMeshVisualizer);
        TryGetComponent(out m_ARPlane);
        TryGetComponent(out m_MeshRenderer);
        TryGetComponent(out m_LineRenderer);

        //Init variables
        m_TrackableId = m_ARPlane.trackableId;
        m_Classification = m_ARPlane.classification;
        m_Alignment = m_ARPlane.alignment;
        m_TrackingState = m_ARPlane.trackingState;
    }


    private void InitEvents()
    {
        // Each new value of the variable is passed to OnPlaneVisualizerChanged.
        isPlaneMeshVisualizerOnVariable.Connect(this, OnPlaneVisualizerChanged);
    }



    #endregion



    #region Event Handlers

    private void OnPlaneVisualizerChanged(bool value)
    {
        m_ARPlaneMeshVisualizer.enabled = value;
    }


    #endregion
}
