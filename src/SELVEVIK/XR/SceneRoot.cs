/*
 * Registers each enabled scene root in a shared application list, keeps a static pointer to the
 * last one started, and adds MRTK bounds and manipulation components for AR placement. InitAR
 * builds a manually activated BoundsControl sized from an optional override collider or from
 * renderers, then SetBoundsHandlesState adds a manipulator and a yaw-only rotation constraint.
 * OnARPlacement starts a coroutine that turns placement on after half a second or tears it down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Static;
using MaterialUI;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.UI.BoundsControl;
using Microsoft.MixedReality.Toolkit.UI.BoundsControlTypes;
using Microsoft.MixedReality.Toolkit.Utilities;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace SELVEVIK.XR {



/// <summary>
/// The negative order runs these callbacks before default-order scripts, so the list entry and
/// Instance are set before those scripts start.
/// </summary>
[DefaultExecutionOrder(-250)]
public class SceneRoot : MonoBehaviour
{
    
    public bool DoAddSpatialAnchor = true;
    public bool DoAttachToSpatialAnchor = true;
    /// <summary>
    /// Set in Start and cleared in OnDestroy only while it still points here, so with several roots
    /// the last one to start wins.
    /// </summary>
    public static SceneRoot Instance;
    [HideInInspector] public GameObject ParentRoot;
    public BoxCollider SceneRootBoundsOverride;
    [HideInInspector] public BoundsControl BoundsControl;
    [HideInInspector] public ObjectManipulator Manipulator;
    [HideInInspector] public RotationAxisConstraint RotationAxisConstraint;
    [HideInInspector] public AudioSource AudioHolder;
    [HideInInspector] public AudioClip OnPointerDown;
    [HideInInspector] public AudioClip OnPointerUp;
    public static bool WasAnchorFound;
    /// <summary>
    /// Tracking mode read in OnARPlacement; in object tracking mode placement cannot be switched
    /// on.
    /// </summary>
    ARTrackingMode CurrentActiveMode;
    GameObject targetGameObject;
    /// <summary>
    /// The last accepted placement state, used to ignore repeated requests for the same state.
    /// </summary>
    bool BoundsState;

    public void OnEnable()
    {
        ApplicationConfig.AllSceneRoots.Add(this);
    }

    public void OnDisable()
    {
       ApplicationConfig.AllSceneRoots.Remove(this);
    }

    public void Start()
    {
        Instance = this;
        WasAnchorFound = false;
        // Root is created at the world origin with no rotation and is not parented to this object.
        ParentRoot = new GameObject("Root");
        ParentRoot.transform.position = Vector3.zero;
        ParentRoot.transform.eulerAngles = Vector3.zero;
    }

    void OnDestroy()
    {
        if(Instance == this)
            Instance = null;
    }

    public void Update()
    {
        // Unity's null check is true once ParentRoot has been destroyed, and the scene root is
        // then destroyed with it.
        if (!ParentRoot)
        {
            Destroy(gameObject);
        }
    }
    public void InitAR()
    {
        targetGameObject = gameObject;
        // Setup runs only once; later calls only refetch BoundsControl and reapply the handle
        // settings.
        if (!targetGameObject.GetComponent<BoundsControl>())
        {
            
            targetGameObject.gameObject.SetActive(false);
            BoundsControl = targetGameObject.AddComponent<BoundsControl>();
            BoundsControl.BoundsControlActivation = BoundsControlActivationType.ActivateManually;
            BoundsControl.Target = gameObject;
            if (SceneRootBoundsOverride)
            {
                SceneRootBoundsOverride.gameObject.SetActive(true);
                SceneRootBoundsOverride.GetComponent<Collider>().enabled = true;
                // Brings the override collider's world bounds up to date before they are read
                // below.
                Physics.SyncTransforms();
                SceneRootBoundsOverride.GetComponent<Collider>().isTrigger = true;
                var meshRenderer = SceneRootBoundsOverride.GetComponent<MeshRenderer>();
                if (meshRenderer)
                    meshRenderer.enabled = false;
                BoundsControl.BoundsOverride = SceneRootBoundsOverride;
                BoundsControl.CalculationMethod = BoundsCalculationMethod.ColliderOnly;
                targetGameObject.AddComponent<RotationAxisConstraint>().ConstraintOnRotation = AxisFlags.XAxis | AxisFlags.ZAxis;
                targetGameObject.gameObject.SetActive(true);
                
                // The root's box collider is centred on the override's position, converted to
                // local space, and takes the override's world-space bounds size.
                var c = BoundsControl.gameObject.AddOrGetComponent<BoxCollider>();
                c.center = c.transform.InverseTransformPoint(SceneRootBoundsOverride.transform.position);
                c.size =  SceneRootBoundsOverride.bounds.size;
                
                SceneRootBoundsOverride.enabled = false;
            }
            else
            {
                // Without an override, the bounds come from the renderers under the object.
                BoundsControl.CalculationMethod = BoundsCalculationMethod.RendererOnly;
            }

            
            BoundsControl.Active = false;
            targetGameObject.GetComponent<Collider>().enabled = false;
            targetGameObject.gameObject.SetActive(true);
        }
        if (!BoundsControl)
        {
            BoundsControl = targetGameObject.GetComponent<BoundsControl>();
        }
        SetBoundsHandlesState();
    }

    void SetBoundsHandlesState()
    {
        // Created only when missing, so a new manipulator is added after DeactivateBounds destroys
        // the old one.
        if (!Manipulator)
        {
            Manipulator = targetGameObject.AddComponent<ObjectManipulator>();
            Manipulator.HostTransform = transform;
            
        }

        if (!RotationAxisConstraint)
        {
            RotationAxisConstraint = targetGameObject.AddComponent<RotationAxisConstraint>();
            RotationAxisConstraint.ConstraintOnRotation = AxisFlags.XAxis | AxisFlags.ZAxis;
        }
        Manipulator.OnManipulationStarted.AddListener(delegate
        {
            BoundsControl.HighlightWires();
        });
        Manipulator.OnManipulationEnded.AddListener(delegate
        {
            BoundsControl.UnhighlightWires();
        });
        
        
        // Only the Y rotation handle is shown, which matches the yaw-only constraint.
        BoundsControl.ScaleHandlesConfig.ShowScaleHandles =  false;
        BoundsControl.RotationHandlesConfig.ShowHandleForX =  false;
        BoundsControl.RotationHandlesConfig.ShowHandleForZ  =  false;
        BoundsControl.RotationHandlesConfig.ShowHandleForY = true;
        
    }

    IEnumerator OnArPlacementIE(bool state)
    {
        if(state == BoundsState)
            yield break;

        // Object tracking mode blocks switching placement on: the bounds are torn down and
        // BoundsState stays unchanged.
        if (CurrentActiveMode == ARTrackingMode.Object && state)
        {
            DeactivateBounds();
            yield break;
        }
        
        BoundsState = state;
        if (state)
        {
            yield return new WaitForSeconds(.5f);
            // InitAR runs first when BoundsControl is missing, because the lines below dereference
            // it.
            if(!BoundsControl)
                InitAR();
            SetBoundsHandlesState();
            if (SceneRootBoundsOverride)
            {
                SceneRootBoundsOverride.enabled = true;
            }

            BoundsControl.Active = true;
        }
        else
        {
            DeactivateBounds();
        }

        // targetGameObject is set only by InitAR, so the coroutine ends here if placement is
        // turned off before any init.
        if(!targetGameObject)
            yield break;

        if (targetGameObject.TryGetComponent(out Collider col))
        {
            col.enabled = false;
        }
    }
    
    /// <summary>
    /// Manipulator and constraint are destroyed rather than disabled, and SetBoundsHandlesState
    /// recreates them later.
    /// </summary>
    void DeactivateBounds()
    {
        if (Manipulator)
        {
            Destroy(Manipulator);
        }

        if (RotationAxisConstraint)
        {
            Destroy(RotationAxisConstraint);
        }

        if (BoundsControl)
        {
            BoundsControl.Active = false;
        }

        if (targetGameObject && targetGameObject.GetComponent<Collider>())
        {
            targetGameObject.GetComponent<Collider>().enabled = false;
        }

        if (SceneRootBoundsOverride)
        {
            SceneRootBoundsOverride.enabled = false;
        }
    }

    /// <summary>
    /// Assumes RuntimeXrManager.Instance exists; the tracking mode is read now, before the
    /// coroutine's delay.
    /// </summary>
    public void OnARPlacement(bool state)
    {
        CurrentActiveMode = RuntimeXrManager.Instance.ARTrackingModeRef;
        StartCoroutine(OnArPlacementIE(state));
    }
}

}
