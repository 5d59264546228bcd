using UnityEngine;
using SELVEVIK.Tools;

#if !OpenXRActive
using Microsoft.MixedReality.Toolkit;
using Microsoft.MixedReality.Toolkit.Utilities;
using Microsoft.MixedReality.Toolkit.Input;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.UI.BoundsControl;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using MaterialUI;
using SELVEVIK.Static;
using SELVEVIK.RuntimeManagment;
using System.Linq;
using System.Xml.Linq;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.ExtensionFuncs;
using Cysharp.Threading.Tasks;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Events;

[ExecuteAlways]
public class ObjectTrackingManager : MonoBehaviour, IMixedRealityPointerHandler
{
    [HideInInspector]
    public ObjectTrackingManager PreviousActiveObjectTrackingManager = null;
    [HideInInspector]
    public bool DoHighlight = true;
    [HideInInspector]
    [Tooltip("The Object Tracking Manager itself (Should be this object)")]
    public GameObject TrackerTransform = null;
    [Tooltip("Main Model")]
    public GameObject BoundsTransform = null;
    [Tooltip("Should look like the shell object and placed in the Main Model hierarchy (or have the same transforms like Main Model). \nTurn colliders off, mesh renderer off.\nIn UIData object, under Events, turn the Highlight Transform object on/off in Object Detection. ")]
    public GameObject HighlightTransform = null;
    public Transform ObjectPlacer = null;
    [Tooltip("Should be Root Main, and with zero transforms.")]
    public Transform RootTransform = null;
    public bool DoSetRootationOffset = false;
    [Tooltip("Place a box collider of the shell object.\nTurn the collider off, and remove the mesh filter from the box, leave only colliders turned off")]
    public BoxCollider BoundsOverride = null;
    public Vector3 PlacementRotationOffset = Vector3.zero;
    [HideInInspector]
    [Tooltip("Make sure the object is always stays facing up in world coordinates instead  fixed in a specific angle ")]
    public bool KeepObjectFacingUp = true;

    [HideInInspector]
    public bool IsTracking = false;
    [HideInInspector]
    public bool ActivateOnStart = false;

    public float TrackingCameraDistance = -1;
    [HideInInspector]
    public Vector2 CameraMinMax = new Vector2(0.3f, 10);
    [Header("Camera Settings")]
    public Vector3 DefaultTrackingCameraPosOffset;
    public Vector3 DefaultTrackingCameraRotation;

    [HideInInspector]
    public GameObject FiledOfViewParam = null;

    [Tooltip("MoveTool the Testing Camera object under this object, to change the default view for the Object Tracking.")]
    public bool GetValuesFromTestingCamera = true;
    public static GameObject InitCameraRef;
    [HideInInspector]
    public Camera MainCamera;

    [HideInInspector]
    public BoundsControl BoundsControl = null;

    [HideInInspector]
    public bool IsActive = false;
    public float UpdatedTrackingDistance = -1;
    [Header("Continous Tracking Settings")]
    [Tooltip("The tracker will continously try to detect the object")]
    public bool IsContinousTracking = false;
    [HideInInspector]
    public bool CanMoveCamera = true;

    [HideInInspector]
    private float FrontBackMulti = 1;
    [HideInInspector]
    public float UpDownMulti = 1;
    [HideInInspector]
    private float LeftRightMulti = 1;

    [Header("General Settings")]
    [Tooltip("The tracker that will open for the whole machine, only one main tracker can be set for a scene.")]
    public bool IsMainTracker = true;

    [System.NonSerialized]
    public bool IsLegacyTarget = true;
    public bool useTextureForTracking = false;
    public bool DoAutoPlace = true;
    public bool ShowGoodTrackingHighlight = true;

    public Color TrackingColor = Color.green;
    [HideInInspector]
    public Color NotTrackingColor = Color.red;
    [HideInInspector]
    public Color MediumTrackingColor = Color.yellow;
    [HideInInspector]
    public static GameObject ARPlacer;
    [HideInInspector]
    private int GoodTrackingQualityFrameThreshold = 60;
    [HideInInspector]
    public int GoodTrackingQualityFrameCounter = 0;
    [HideInInspector]
    private float MinQualityThreshold = 0.6f;
    public float currentTrackingQuality;
    public MeshFilter[] SubMeshes;

    private XRHighlight highlightEffect;
    private static GameObject SelectedHighlightTransform;

    [HideInInspector]
    public static Vector3 YOffset;
    [HideInInspector]
    public static Vector3 PosOffset;
    [HideInInspector]
    public GameObject TestingCamera = null;

    [Header("General Model Offsets")]
    public bool IsOffsetKnown = false;
    public Vector3 ManualPosOffset;
    public Vector3 ManualRotOffset;

    [Header("Tutorial Settings")]
    public Sprite TrackingTutorialBackground;
    public Sprite TrackingTutorialOutline;
    GameObject AnchorRef;

    public static AppBar AppBarRef;
    public static bool WasModelPlaced;
    public static Image PlacementBackgroundHolder;
    public static Image PlacementOverlyHolder;
    public static bool IsManualPlacementActive;
    public static ObjectTrackingManager ActiveObjectTrackingManager;
    public static Option<ObjectTrackingManager> LastManuallyPlacedTracker;
    public static event Action OnStartedTracking;
    public static event Action OnPlacementMatchFound;

    public void OnEnable()
    {
        if (!ApplicationConfig.AllObjectTrackingManagers.Contains(this))
        {
            ApplicationConfig.AllObjectTrackingManagers.Add(this);
        }
    }

    ScriptableVariable<bool> isProcedureOpen;
    ScriptableEventInvoker requestNextProcedureNodeEvent;
    ScriptableEventInvoker objectTargetPlacedEvent;
    [SerializeField]
    ScriptableVariable<bool> isTargetAutoPlace;
    ScriptableVariable<bool> isMainModelPlacedInAR;
    ScriptableVariable<Transform> mainModelTransform;
    ScriptableVariable<Node> activeProcedureNode;
    ScriptableVariable<bool> isImmersiveRoomOpen;

    public void SetSubObjectTrackingState(bool state)
    {
        Debug.Log($"SetSubObjectTrackingState {state} IsActive {IsActive} name: {name}");
        IsActive = state;
        if (state)
        {
            HandleLegacyObjectTargetNode();

            if (!ApplicationConfig.AllObjectTrackingManagers.Contains(this))
            {
                ApplicationConfig.AllObjectTrackingManagers.Add(this);
            }

            SetDefaultTrackingState();

            if (ActiveObjectTrackingManager != this)
            {
                PreviousActiveObjectTrackingManager = ActiveObjectTrackingManager;
                ActiveObjectTrackingManager = this;
            }

            if (RuntimeXrManager.Instance.IsArActive && !RuntimeXrManager.Instance.IsPlacingArContent)
            {
                Invoke(nameof(StartARPlacement), 1f);
            }
        }
        else
        {
            if (ApplicationConfig.AllObjectTrackingManagers.Contains(this))
            {
                ApplicationConfig.AllObjectTrackingManagers.Remove(this);
            }

            if (ActiveObjectTrackingManager == this && PreviousActiveObjectTrackingManager != null)
            {
                ActiveObjectTrackingManager = PreviousActiveObjectTrackingManager;
            }
        }
    }

    void HandleLegacyObjectTargetNode()
    {
        if (!isProcedureOpen.Value) { return; }

        var node = activeProcedureNode.Value;

        if (node is null || node.IsObjectTargetNode) { return; }

        node.IsLegacyObjectTargetNode = true;
    }

    public void SetThisAsActiveTracker()
    {
        SetActiveTracker();
    }

    private void SetActiveTracker()
    {
        if((ActiveObjectTrackingManager != null) && (ActiveObjectTrackingManager != this) && ActiveObjectTrackingManager.IsTracking)
        {
            ActiveObjectTrackingManager.SetState(false);
        }

        SetDefaultTrackingState();
        ActiveObjectTrackingManager = this;
    }

    void SetDefaultTrackingState()
    {
        LastManuallyPlacedTracker
            .Match(
                (value) =>
                {
                    RuntimeXrManager.Instance.SetTrackingState(value == this ? TrackingState.CurrentTracker : TrackingState.OtherTracker);
                },
                () =>
                {
                    RuntimeXrManager.Instance.SetTrackingState(TrackingState.OtherTracker);
                }
            );
    }

    public void StartARPlacement()
    {
        RuntimeXrManager.Instance.SetARPlacment(true);
    }

    public void OnDisable()
    {
        if (ApplicationConfig.AllObjectTrackingManagers.Contains(this))
        {
            ApplicationConfig.AllObjectTrackingManagers.Remove(this);
        }
    }
    
    public void OnDestroy()
    {
        LastManuallyPlacedTracker
            .Where(v => v == this)
            .Do(_ => LastManuallyPlacedTracker = Option.None);
    }

    async UniTaskVoid VerifyBounds()
    {
        if (BoundsOverride && !IsLegacyTarget)
        {
            await UniTask.Yield();
            Bounds bounds = Functions.GetObjectFullSize(BoundsTransform.transform);
            Vector3 CenterOffset  = BoundsTransform.transform.InverseTransformPoint(bounds.center);

            BoundsOverride.center = CenterOffset;
            BoundsOverride.size = new Vector3(bounds.size.x * 1.1f, bounds.size.y * 1.1f, bounds.size.z * 1.1f);
            BoundsOverride.transform.localPosition = Vector3.zero;

            BoundsControl.transform.localEulerAngles = Vector3.zero;
        }
        ActivateBounds();
    }

    public void ActivateBounds()
    {
        BoundsControl boundsControl = BoundsTransform.GetComponent<BoundsControl>();
        BoundsControl = boundsControl;
        if (!boundsControl)
        {
            BoundsControl = BoundsTransform.AddComponent<BoundsControl>();
            BoundsControl.BoundsControlActivation = Microsoft.MixedReality.Toolkit.UI.BoundsControlTypes.BoundsControlActivationType.ActivateManually;
            BoundsControl.Target = BoundsControl.gameObject;
            if (BoundsOverride)
            {
                BoundsControl.BoundsOverride = BoundsOverride;
                BoundsControl.CalculationMethod = Microsoft.MixedReality.Toolkit.UI.BoundsControlTypes.BoundsCalculationMethod.ColliderOnly;
            }
            else
            {
                BoundsControl.CalculationMethod = Microsoft.MixedReality.Toolkit.UI.BoundsControlTypes.BoundsCalculationMethod.RendererOnly;
            }

            if (BoundsOverride)
            {
                BoundsOverride.enabled = false;
            }

            BoundsControl.Active = false;
            Invoke(nameof(SetColliderOff), 0.5f);
        }
    }

    void ConfigureBonds()
    {
        if(IsManualPlacementActive)
        {
            BoundsControl.ScaleHandlesConfig.ShowScaleHandles = false;
            BoundsControl.RotationHandlesConfig.ShowHandleForX = true;
            BoundsControl.RotationHandlesConfig.ShowHandleForZ = false;
            BoundsControl.RotationHandlesConfig.ShowHandleForY = true;
        }
        else
        {
            BoundsControl.ScaleHandlesConfig.ShowScaleHandles = false;
            BoundsControl.RotationHandlesConfig.ShowHandleForX = false;
            BoundsControl.RotationHandlesConfig.ShowHandleForZ = false;
            BoundsControl.RotationHandlesConfig.ShowHandleForY = false;
        }

        BoxCollider BoundsColliderRef = BoundsControl.gameObject.GetOrAddComponent<BoxCollider>();
        BoundsColliderRef.center = BoundsColliderRef.transform.InverseTransformPoint(BoundsOverride.transform.position) + BoundsOverride.center;
        BoundsColliderRef.size = BoundsOverride.size;
    }

    public void PlaceObject(bool addAnchor = false)
    {
        if (IsManualPlacementActive)
        {
            LastManuallyPlacedTracker = this;
        }
        else
        {
            LastManuallyPlacedTracker = Option.None;
        }
    }

    public void SetSceneRootPositionWithOriginalOffset()
    {
        if (RootTransform != mainModelTransform.Value) { return; }
        if (!RootTransform.TryGetComponent<InteractableObject>(out var interactableObjBehaviour)) { return; }

        var originalRot = Quaternion.Euler(interactableObjBehaviour.InitialLocalRotations);
        var originalPos = interactableObjBehaviour.InitialLocalPosition;
        RootTransform.SetLocalTransformPreservingWorld(originalPos, originalRot);
    }

    private void SetIsMainModelPlaced()
    {
        isMainModelPlacedInAR.Value = RootTransform == mainModelTransform.Value || isMainModelPlacedInAR.Value;
    }

    void SetNextNodeOnComplete()
    {
        if (!isProcedureOpen.Value) { return; }

        var node = activeProcedureNode.Value;

        if (node is not null && node.IsObjectTargetOrLegacyObjectTargetNode)
        {
            requestNextProcedureNodeEvent.Invoke();
        }
    }

    public void SetColliderOff()
    {
        if (!RuntimeXrManager.Instance.IsPlacingArContent)
        {
            SetColliderState(false);
        }
    }

    public void SetOverrideColliderOff()
    {
        BoundsOverride.enabled = false;
    }

    public void SetColliderState(bool state)
    {
        BoundsOverride.gameObject.SetActive(true);
        BoundsOverride.enabled = state;
        BoundsControl.GetComponent<Collider>().enabled = state;
    }

    public void OnReset()
    {
        if (IsManualPlacementActive && IsTracking)
        {
            this.transform.position = Vector3.zero;
            this.transform.eulerAngles = Vector3.zero;

            if (!IsOffsetKnown)
            {
                SetARCamerasLocation();
                ManualPosOffset = InitCameraRef.transform.InverseTransformPoint(this.transform.position);
            }

            ObjectPlacer.transform.position = CameraCache.Main.transform.TransformPoint(ManualPosOffset);
            ObjectPlacer.transform.eulerAngles = new Vector3(0, ObjectPlacer.transform.eulerAngles.y, 0);
        }
        if (AnchorRef != null)
        {
            AnchorRef.gameObject.SetActive(false);
        }
        if (highlightEffect)
        {
            highlightEffect.HighlighMaterialOverride.color = NotTrackingColor;
        }
    }

    //this is for manual placement , reset button
    public void ResetTrackingModel()
    {
        StartCoroutine(ResetTrackingModelIE());
    }

    IEnumerator ResetTrackingModelIE()
    {
        if (IsTracking)
        {
            SetState(false);
            yield return new WaitForSeconds(0.5f);
            SetState(true);
        }
    }

    public void SetState(bool state)
    {
        if (IsTracking == state)
        {
            return;
        }

        IsTracking = state;
        SetMeshState(state);

        ResetTrackerTransform();

        GoodTrackingQualityFrameCounter = 0;
    }

    private void ResetTrackerTransform()
    {
        if (TrackerTransform) // make sure the object is at initial position to start a fresh new tracking
        {
            TrackerTransform.transform.position = Vector3.zero;
            TrackerTransform.transform.eulerAngles = Vector3.zero;
        }

    }

    public void SetMeshState(bool state)
    {
        foreach (MeshFilter rend in SubMeshes)
        {
            if (rend)
            {
                rend.gameObject.SetActive(state);
            }
        }
    }

    public void SetSubTrackingMeshState(bool state)
    {
    }

    public void SetManualSate(bool state)
    {
        IsManualPlacementActive = state;

        if (AppBarRef)
        {
            AppBarRef.State = AppBar.AppBarStateEnum.Adjust;
            AppBarRef.gameObject.SetActive(state);
        }

        SetManulStateIE(state);
    }


    private void SetManulStateIE(bool state)
    {
        if (state)
        {
            DisableTrackers();
            BoundsControl.gameObject.GetOrAddComponent<ObjectManipulator>();

            var rAC = BoundsControl.gameObject.GetOrAddComponent<RotationAxisConstraint>();
            rAC.ConstraintOnRotation = AxisFlags.XAxis | AxisFlags.ZAxis;

            var mMC = BoundsControl.gameObject.GetOrAddComponent<MinMaxScaleConstraint>();
            mMC.ScaleMinimum = 1.0f;
            mMC.ScaleMaximum = 1.0f;

            ConfigureBonds();
            if (AppBarRef)
            {
                AppBarRef.Target = BoundsControl;
            }
            SetState(true);
            OnReset();
        }
        else
        {
            ObjectManipulator mngr = BoundsControl.gameObject.GetComponent<ObjectManipulator>();
            if (mngr)
                Destroy(mngr);
            SetState(false);
        }
    }

    private void DisableTrackers()
    {
        var pos = transform.localPosition;
        var rot = transform.localRotation;
        transform.localPosition = pos;
        transform.localRotation = rot;
    }

    public void StartHighlight()
    {
        Invoke("OnStartTracking", 3);
        SetHighlightState(true, Color.red);
    }

    public void OnStartTracking()
    {
        OnStartedTracking?.Invoke();
    }

    public void UpdatePlacementInfo()
    {
        if (TrackingTutorialBackground && PlacementBackgroundHolder)
        {
            PlacementBackgroundHolder.sprite = TrackingTutorialBackground;
        }

        if (TrackingTutorialOutline && PlacementOverlyHolder)
        {
            PlacementOverlyHolder.sprite = TrackingTutorialOutline;
        }
    }

    bool isHighlited = false;

    public void SetHighlightState(bool state, Color color)
    {
        if (state == isHighlited)
        {
            return;
        }

        isHighlited = state;

        if (state)
        {
            if (!highlightEffect)
                highlightEffect = HighlightTransform.gameObject.GetOrAddComponent<XRHighlight>();


            highlightEffect.ForceObjectTrackingMaterial();
            highlightEffect.HighlightXR(false);
            highlightEffect.HighlighMaterialOverride.color = color;
        }
        else
        {
            if (!highlightEffect)
            {
                return;
            }
            highlightEffect.Unhighlight();
            Destroy(highlightEffect);
        }
    }

    public void SetCameraDefaultLocation(bool reset = false)
    {
        StartCoroutine(SetCameraDefaultLocationIe(reset));
    }

    public IEnumerator SetCameraDefaultLocationIe(bool reset = false)
    {
        Debug.Log("SetCameraDefaultLocationIe");
        yield return null;

        if (reset)
        {
            UpdatedTrackingDistance = TrackingCameraDistance;
        }

        if (!InitCameraRef)
        {
            InitCameras();
        }


        SetARCamerasLocation();
        Debug.Log("Done SetCameraDefaultLocationIe");
    }

    private void SetARCamerasLocation()
    {
        if (InitCameraRef)
        {
            UpdatedTrackingDistance = TrackingCameraDistance;
            UpdatedrackingCameraPosOffset = DefaultTrackingCameraPosOffset;

            float tempDistance = UpdatedTrackingDistance < 0 ? UpdatedTrackingDistance : -UpdatedTrackingDistance;

            InitCameraRef.transform.parent.eulerAngles = DefaultTrackingCameraRotation;
            InitCameraRef.transform.parent.localPosition = UpdatedrackingCameraPosOffset;
            InitCameraRef.transform.localPosition = new Vector3(0, 0, tempDistance);

            Debug.Log($"SetARCamerasLocation UpdatedrackingCameraPosOffset:{UpdatedrackingCameraPosOffset} UpdatedTrackingDistance:{UpdatedTrackingDistance} DefaultTrackingCameraRotation:{DefaultTrackingCameraRotation}");
        }
    }

    public void SetupVLCamera()
    {
        if (InitCameraRef)
        {
            UpdatedTrackingDistance = TrackingCameraDistance;
            UpdatedrackingCameraPosOffset = DefaultTrackingCameraPosOffset;

            float tempDistance = UpdatedTrackingDistance < 0 ? UpdatedTrackingDistance : -UpdatedTrackingDistance;

            InitCameraRef.transform.parent.eulerAngles = DefaultTrackingCameraRotation;
            InitCameraRef.transform.parent.localPosition = UpdatedrackingCameraPosOffset;
            InitCameraRef.transform.localPosition = new Vector3(0, 0, tempDistance);

            Debug.Log($"SetupVLCamera UpdatedrackingCameraPosOffset:{UpdatedrackingCameraPosOffset} UpdatedTrackingDistance:{UpdatedTrackingDistance} DefaultTrackingCameraRotation:{DefaultTrackingCameraRotation} transform.parent.name:{transform.parent.name}");
        }
    }

    public void ZeroCamaLocation()
    {
        if (!InitCameraRef)
        {
            InitCameras();
        }

        if (InitCameraRef)
        {
            InitCameraRef.transform.parent.eulerAngles = Vector3.zero;
            InitCameraRef.transform.parent.localPosition = Vector3.zero;

            InitCameraRef.transform.localPosition = Vector3.zero;
        }

    }
    private void Start()
    {
        InitializeGlobalVariables();
        VerifyBounds().Forget();
        RuntimeXrManager.OnHardReset += OnReset;
    }

    private void OnImmersiveRoomOpen(bool state)
    {
        if (!state) { return; }

        if (IsLegacyTarget && IsMainTracker)
        {
            RootTransform = mainModelTransform.Value;
        }
    }

    private void InitializeGlobalVariables()
    {
        GlobalScriptableData.TryToGetScriptableVariable("Is Procedure Open Variable", out isProcedureOpen);
        GlobalScriptableData.TryToGetScriptableEventInvoker("Request Next Procedure Node Event", out requestNextProcedureNodeEvent);
        GlobalScriptableData.TryToGetScriptableEventInvoker("Object Target Placed Event", out objectTargetPlacedEvent);
        GlobalScriptableData.TryToGetScriptableVariable("Is Target Auto Place", out isTargetAutoPlace);
        GlobalScriptableData.TryToGetScriptableVariable("Main Model Transform", out mainModelTransform);
        GlobalScriptableData.TryToGetScriptableVariable("Is Main Model Placed In AR", out isMainModelPlacedInAR);
        GlobalScriptableData.TryToGetScriptableVariable("Active Procedure Node", out activeProcedureNode);
        GlobalScriptableData.TryToGetScriptableVariable("Is Immersive Room Open", out isImmersiveRoomOpen);
    }


    public void LoadModels()
    {
        if (ApplicationConfig.IsSeperatedMeshes && !WasModelsLoaded)
        {
            WasModelsLoaded = true;
            List<GameObject> Trackers = new List<GameObject>();
            Trackers.Add(TrackerTransform.gameObject);
            Trackers.Add(HighlightTransform.gameObject);

            ApplicationConfig.invokeGetMeshes(Trackers);
            StartCoroutine(VerifyMeshes());
        }
        else
        {
            if (DoHighlight)
            {
                StartHighlight();
            }
        }
    }

    public IEnumerator VerifyMeshes()
    {
        SetHighlightState(false, Color.black);

        MeshFilter[] renderers = TrackerTransform.gameObject.GetComponentsInChildren<MeshFilter>();

        yield return new WaitForSeconds(0.5f);

        if (renderers[0].sharedMesh == null)
        {
            LoadModels();
            yield break;
        }

        renderers = ObjectPlacer.gameObject.GetComponentsInChildren<MeshFilter>();
        yield return new WaitForSeconds(0.5f);

        if (renderers[0].sharedMesh == null)
        {
            LoadModels();
            yield break;
        }

        yield return new WaitForEndOfFrame();
        if (DoHighlight)
        {
            StartHighlight();
        }
    }

    public void VerifyPlacer()
    {
        if (!ObjectPlacer)
        {
            ObjectPlacer = RootTransform;
        }
    }

    private void SetStateTrue()
    {
        SetState(true);
    }

    private void InitCameras()
    {
        if (!InitCameraRef)
        {
            InitCameraRef = GameObject.Find("VLInitCamera");
        }
    }



    private void LateUpdate()
    {
        if (!MainCamera)
        {
            MainCamera = CameraCache.Main;
        }
        else if (!MainCamera.gameObject.activeInHierarchy || !MainCamera.enabled)
        {
            MainCamera = null;
        }
    }


    public void OnPointerDown(MixedRealityPointerEventData eventData)
    {
        ResetManipulationStates();
        ManipulateState = MainCamera.transform.InverseTransformPoint(GetHandPos(eventData.InputSource.SourceType, eventData.Handedness));
        StartManipulateState = ManipulateState;
        ManipulateStateDelta = Vector3.zero;
    }

    private bool RotateSelf = false;
    public void OnPointerDragged(MixedRealityPointerEventData eventData)
    {
        var handPos = GetHandPos(eventData.InputSource.SourceType, eventData.Handedness);

        var newManipulatePos = MainCamera.transform.InverseTransformPoint(handPos);
        ManipulateStateDelta = newManipulatePos - ManipulateState;

        if (Mathf.Abs(ManipulateStateDelta.x) < 0.001)
        {
            ManipulateStateDelta.x = 0;
        }
        if (Mathf.Abs(ManipulateStateDelta.y) < 0.001)
        {
            ManipulateStateDelta.y = 0;
        }
        if (Mathf.Abs(ManipulateStateDelta.z) < 0.001)
        {
            ManipulateStateDelta.z = 0;
        }

        ManipulateState = newManipulatePos;

        ToatlManipulateState = ManipulateState - StartManipulateState;

        UpdatedTrackingDistance += ManipulateStateDelta.z * -FrontBackMulti;
        UpdatedrackingCameraPosOffset += new Vector3(0, ManipulateStateDelta.y * -UpDownMulti, 0);

        Vector3 pos = new Vector3(0, 0, UpdatedTrackingDistance < 0 ? UpdatedTrackingDistance : -UpdatedTrackingDistance);

        InitCameraRef.transform.localPosition = pos;
        InitCameraRef.transform.parent.localPosition = UpdatedrackingCameraPosOffset;

        InitCameraRef.transform.parent.Rotate(0, ManipulateStateDelta.x * RotatePower * LeftRightMulti, 0, RotateSelf ? Space.Self : Space.World);
    }

    public Vector3 StartManipulateState;
    public Vector3 ToatlManipulateState;
    public Vector3 ManipulateState;
    public Vector3 ManipulateStateDelta;
    public Vector3 UpdatedrackingCameraPosOffset;
    [HideInInspector]
    public float RotatePower = 200;

    public void OnPointerUp(MixedRealityPointerEventData eventData)
    {
    }

    private void ResetManipulationStates()
    {
        ManipulateStateDelta = Vector3.zero;
        ManipulateState = Vector3.zero;
        ToatlManipulateState = Vector3.zero;
    }

    public void OnPointerClicked(MixedRealityPointerEventData eventData)
    {
    }

    public Vector3 GetHandPos(InputSourceType sourceType, Handedness handedness)
    {
        MixedRealityPose pos;
        if (HandJointUtils.TryGetJointPose(TrackedHandJoint.Palm, handedness, out pos))
        {
            Debug.Log("Right Palm Position: " + pos.Position);
            return pos.Position;
        }

        return Vector3.zero;
    }


    public float GetQualityPercentage()
    {
        return (float)GoodTrackingQualityFrameCounter / (float)GoodTrackingQualityFrameThreshold;
    }

    [HideInInspector]
    public bool Initialized = false;
    [HideInInspector]
    public bool WasInitializedAfterPause = false;
    [HideInInspector]
    public bool WasPaused = false;
    double LastTrackedTime;
    double ResetAfterLastTracked = 3;
    bool WasModelsLoaded = false;
    [HideInInspector]
    public bool tracking = false;
}
#endif
