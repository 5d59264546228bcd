using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EasyEditor;
using Frontline.PagesSystem;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Managers;
using SELVEVIK.Modules.Popups;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using SELVEVIK.XR;
using Microsoft.MixedReality.Toolkit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.RuntimeManagment.VR {
    /// <summary>
    /// An order of -200 runs this component's Awake and OnEnable before scripts with the default
    /// order of 0 in the same load, so those scripts find Instance and AllXrManagers already filled
    /// in.
    /// </summary>
    [DefaultExecutionOrder(-200)]
    public class RuntimeXrManager : MonoBehaviour {
        public static bool IsVRStandalone = false;
        /// <summary>
        /// Filled in by Start from the XRPlaySpace field of whichever manager has one, so other
        /// code can reach the play space without holding a reference to a manager.
        /// </summary>
        public static GameObject XRPlaySpaceHoder;
        public static GameObject AnchorPrefab;
        public GameObject XRPlaySpace;
        /// <summary>
        /// Static, so it is shared by all managers; each Awake sets it back to false.
        /// </summary>
        public static bool WasPlaced = false;
        [Header("UI")]
        public GameObject Marker;

        public GameObject ArPlacer;
        public GameObject ArRaycastManagerGameobj;
        public GameObject ARTrackedImageManagerGameobj;
        public GameObject ArSessionGameobj;
        public GameObject ArPlacementUIHolder;
        /// <summary>
        /// Shared auto-place flag. SetAutoPlaceState writes it, and Start applies it again so new
        /// toggles and the scriptable variable start out matching it.
        /// </summary>
        public static bool DoAutoPlace = true;
        [Header("Bools")]
        public bool IsObjectDetectionActive;
        public bool IsImageServiceOn;
        public bool WasImageMarkersGenerated;
        public bool IsArActive;
        public bool IsVrActive;
        public bool IsMRActive;
        /// <summary>
        /// When false, Awake copies settings from an existing Instance and OnDestroy removes the
        /// manager from AllXrManagers. SetDefaultARPlacement only acts in this case.
        /// </summary>
        public bool IsinMainApp;
        public static bool IsInTutorial = false;
        public Material MixedRealityMaterial;
        public bool DoChangeShader;
        public bool DebugImageState;
        public bool IsPlacingArContent;
        public Canvas arManagerUIContainer;
        [ SerializeField] private GameObject VRMainMenu;
        [ SerializeField] private GameObject XRUI;
        public Material XRHighlightMaterial;
        public Material XRObjectTrackingMaterial;
        
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<bool> isPlacingAr;
        [SerializeField] private ScriptableVariable<bool> isHidingMesh;
        [SerializeField] private ScriptableVariable<bool> isTargetAutoPlace;
        [SerializeField] private ScriptableVariable<string> trackingModeVariable;
        [SerializeField] private ScriptableVariable<bool> isVisionLibDebugOnVariable;
        [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
        [SerializeField] private ScriptableVariable<int> activeInteractionIndex;
        [SerializeField] private ScriptableVariable<bool> isScanMode;
        
        public static bool WasObjectTrackingInit = false;
        [Header("Data")]
        public SceneRoot[] AllSceneRoots;
        /// <summary>
        /// Registry of live managers. OnEnable adds to it, while OnDisable and OnDestroy remove
        /// from it. Most loops skip null entries because Unity objects can be destroyed while still
        /// listed.
        /// </summary>
        public static List<RuntimeXrManager> AllXrManagers = new List<RuntimeXrManager>();

        [Header("UI Buttons")]
        [SerializeField] private FrontlineButton objectDetectionModeButton;
        [SerializeField] private FrontlineButton manualModeButton;
        [SerializeField] private FrontlineButton resetTrackingButton;
        [SerializeField] private FrontlineButton settingsButton;
        [SerializeField] private FrontlineButton arSettingsButton;
        [SerializeField] private FrontlineButton placementButton;
        [SerializeField] private FrontlineButton cancelPlacementButton;
        [SerializeField] private FrontlineButton showDebugButton;
        
        [SerializeField] private FrontlineText placementMessageText;
        [SerializeField] private RectTransform placementMessagePanel;
        
        [SerializeField] private FrontlineText trackingQualityPercentageText;
        [SerializeField] private FrontlineCustomImage trackingQualitySliderImage;
        [SerializeField] private Slider trackingQualityPercentageSlider;
        
        /// <summary>
        /// Colour at full tracking quality. SetQualityPercentage blends the slider image from
        /// badColor toward this one.
        /// </summary>
        private readonly Color goodColor = new Color(0.447f, 0.812f, 0.286f);
        /// <summary>
        /// Colour at zero tracking quality, used as the start of that same blend.
        /// </summary>
        private readonly Color badColor  = new Color(0.839f, 0.216f, 0.161f);
        
        /// <summary>
        /// PlaceContentIE raises this on every placement frame, passing the world position the
        /// placer was just moved to.
        /// </summary>
        public UnityEventVector3 OnArPlacementChanged;

        public GameObject[] AllImageTargetBtns;

        public GameObject[] AllObjectTrackingBtns;
        /// <summary>
        /// Toggles that SetAutoPlaceState updates without notification, on every registered
        /// manager.
        /// </summary>
        public Toggle[] AutoPlaceToggle;
 
        public Shader MRTKSHaderRef;
        public GameObject VLTrackingCamera;

        /// <summary>
        /// Largest distance at which a placement raycast hit is used. Farther hits and misses put
        /// the placer this far along the ray. SetModelDistanceBasedOnSize and UpdateRaycastDistance
        /// overwrite it.
        /// </summary>
        public float RaycastDefaultDistance = 1.5f;
        public static GameObject ARCamera;
        public Camera RaycastCamera;
        public UnityEngine.Events.UnityEvent OnVRStandalone = new UnityEngine.Events.UnityEvent();

        public UnityEngine.Events.UnityEvent OnXRStandalone;
        public UnityEventString OnXRLabelUpdate;
        public UnityEventBool OnObjectShowDebugImage;
        public UnityEventBool OnImageDetectionState;
        public UnityEngine.Events.UnityEvent OnObjectDetectionActivateEvent;
        public UnityEngine.Events.UnityEvent OnObjectDetectionDeActivateEvent;
        /// <summary>
        /// Raised by UpdateTrackingState with the new mode first and the previous mode second.
        /// </summary>
        public UnityEventChangedTrackingState OnChangedTrackingState = new UnityEventChangedTrackingState();

        [Header("Events")]
        [SerializeField] private ScriptableEventInvoker<RectTransform> openArPanelEvent;
        
        [SerializeField] private ScriptableEventListener onExitDigitalTwin;
        
        [SerializeField] private ScriptableEventListener resetPlacementEvent;
        [SerializeField] private ScriptableEventListener setPlacementEvent;
        [SerializeField] private ScriptableEventListener startARPlacementEvent;
        [SerializeField] private ScriptableEventListener placementHardResetEvent;
        
        [SerializeField] private ScriptableEventListener<bool> requestHideModelEvent;
        [SerializeField] private ScriptableEventListener<bool> setARPlacementEvent;

        public UnityEventBool OnArEventBool;
        public UnityEventBool OnArPlacementEventBool;
        public UnityEventBool OnArPlacementEventBoolOpposite;
        public UnityEventBool OnArEventBoolOpposite;
        
        public UnityEventBool OnVrEventBool;
        public UnityEventBool OnVrEventBoolOpposite;
        
        public UnityEventBool OnMixedRealityEvent;
        public UnityEventBool OnMixedRealityOpposite;

        /// <summary>
        /// Resolved lazily by the MainModelTransform property, through a name lookup in the global
        /// scriptable data.
        /// </summary>
        private ScriptableVariable<Transform> mainModelTransform;

        /// <summary>
        /// Raised from RunNextFrame after SetARStateIE has changed IsArActive, so subscribers run
        /// after the AR and VR UnityEvents and the per-scene events for that change.
        /// </summary>
        public static event Action<bool> onARStateLate;
        public static event Action<bool> onVRStateLate;
        
        /// <summary>
        /// Static listener list shared by all managers. HardReset and SetObjectTrackingReset only
        /// invoke it; the reset work itself is done by the subscribers.
        /// </summary>
        public static Action OnHardReset;

        public static Action HideTutorialAssets;
        
        [Header("Other")]
        public static RuntimeXrManager _instance ;
        /// <summary>
        /// Reference images that VerifyImageTargets checks.
        /// </summary>
        public List<LLSXRReferenceImage> SceneXRReferenceImage;
        
        public AppBar AppBarRef;

        /// <summary>
        /// Instantiated from arManagerPrefab in Start. It receives OnARPlace and OnAR calls, and it
        /// stays null when no prefab is assigned.
        /// </summary>
        ARManager arManager = null;
        
        public ARManager arManagerPrefab;

        /// <summary>
        /// Chooses how PlaceContentIE computes the placement point. Managers outside the main app
        /// take this value from Instance in Awake.
        /// </summary>
        public SupportXrSystemType SupportArSystemType;


        public static bool HasInstance => _instance != null;
        /// <summary>
        /// Resolves lazily. When _instance is null or destroyed (Unity's bool test covers both), it
        /// falls back to the first registered manager and then to a scene search. It can still
        /// return null when no manager exists.
        /// </summary>
        public static RuntimeXrManager Instance
        {
            get
            {
                if ((!_instance))
                {
                    if (AllXrManagers.Count > 0)
                    {
                        _instance = AllXrManagers[0];
                    }
                    else
                    {
                        _instance = FindObjectOfType<RuntimeXrManager>();
                    }
                }

                return _instance;
            }

            set => _instance = value;
        }

        /// <summary>
        /// Polled by SetARStateIE, which waits frame by frame until this reads false before it
        /// starts placement.
        /// </summary>
        private static bool IsLoadingObjectTargetItems
        {
            get
            {
                ValidateIsLoadingObjectTargetItemsVariable();
                return isLoadingObjectTargetItems.Value;
            }
        }

        public void HardReset()
        {
            OnHardReset?.Invoke();
        }


        /// <summary>
        /// Writes the shared static, the scriptable variable and every manager's toggles. The
        /// toggles use SetIsOnWithoutNotify, so their own onValueChanged listeners do not run again
        /// from here.
        /// </summary>
        public void SetAutoPlaceState(bool state)
        {
            DoAutoPlace = state;
            isTargetAutoPlace?.SetValueWithValidation(state);
            foreach (var xrManager in AllXrManagers)
            {
                if (!xrManager || xrManager.AutoPlaceToggle == null) continue;

                foreach (var toggle in xrManager.AutoPlaceToggle)
                {
                    toggle.SetIsOnWithoutNotify(state);
                }
            }
        }
        
        /// <summary>
        /// Stores the inverse of state so that the flip in ToggleDebugImageState lands on state.
        /// For example, true is stored as false, flips to true, and true is broadcast.
        /// </summary>
        private void OnDebugButtonClicked(bool state)
        {
            DebugImageState = !state;
            ToggleDebugImageState();
        }
        
        /// <summary>
        /// Flips only this manager's DebugImageState and sends that one value to every manager's
        /// OnObjectShowDebugImage. The registry is copied with ToList first, so listeners that
        /// enable or disable managers cannot change the list while it is being enumerated.
        /// </summary>
        public void ToggleDebugImageState()
        {
            DebugImageState = !DebugImageState;
            
            var ls = AllXrManagers.Where(x=>x!=null).ToList();
            foreach (var xrManager in ls)
            {
                xrManager.OnObjectShowDebugImage.Invoke(DebugImageState);
            }
        }

        public void OnEnable()
        {
            AllXrManagers.Add(this);
        }

        public void OnDisable()
        {
            AllXrManagers.Remove(this);
        }

        /// <summary>
        /// The order is: the flag, OnMixedRealityEvent, the highlight manager, the opposite event,
        /// the mesh-hiding variable, every active ZeroStateManager, and finally the per-scene MR
        /// events. The per-scene events are only raised when a RuntimeSceneManager exists.
        /// </summary>
        public void SetMixedRealityState(bool state)
        {
            IsMRActive = state;
            OnMixedRealityEvent.Invoke(state);
            
            var highlightManager = ScriptableSettings<HighlightManager>.LoadSettings();
            highlightManager.OnMRState(state);
            
            OnMixedRealityOpposite.Invoke(!state);

            // FindObjectsOfType leaves out inactive objects, so ZeroStateManagers on disabled
            // objects keep their previous MR state.
            ZeroStateManager[] allzerostatemanagers = FindObjectsOfType<ZeroStateManager>();

            // The variable is only written when it differs from the new state, which keeps hiding
            // the mesh tied to MR being active.
            if (isHidingMesh && isHidingMesh.Value != state)
            {
                isHidingMesh.Value = state;
            }
            
            foreach (ZeroStateManager zerostatemanager in allzerostatemanagers)
            {
                zerostatemanager.SetMixedRealityState(state);
            }

            if (RuntimeSceneManager.Instance)
            {
                Events.AllEvents.ForEach(events =>
                {
                    if (state)
                    {
                        if (events.XREvents.OnMRActivate != null) events.XREvents.OnMRActivate.Invoke();

                    }
                    else
                    {
                        if (events.XREvents.OnMRDeactivate != null) events.XREvents.OnMRDeactivate.Invoke();
                    }
                });
            }
        }
        
        public void SetFullscreenState(bool state)
        {
            Screen.fullScreen = state;
        }

        /// <summary>
        /// Only Dynamic mode takes the new distance; any other mode ignores the call.
        /// SetModelDistanceBasedOnSize sets the distance again whenever Dynamic mode is entered or
        /// placement starts.
        /// </summary>
        public void UpdateRaycastDistance(float d)
        {
            if (ARTrackingModeRef == ARTrackingMode.Dynamic)
            {
                RaycastDefaultDistance = d;
            }
        }

        /// <summary>
        /// Last seen display resolution. Update compares against it to notice a resolution change.
        /// </summary>
        public Resolution prevScreenSz;
        /// <summary>
        /// Layers that the placement ray in PlaceContentIE can hit.
        /// </summary>
        public LayerMask RaycastLayerMask;
        /// <summary>
        /// This manager's current tracking mode. UpdateTrackingState changes it through
        /// SetTrackingState, while SetInitialState assigns it directly without raising
        /// OnChangedTrackingState.
        /// </summary>
        public ARTrackingMode ARTrackingModeRef;
        /// <summary>
        /// With more than one touch, the point is the mean of the counted touch positions. For
        /// example, touches at (100,200) and (300,400) give (200,300). Otherwise the mouse position
        /// is used. PlaceContentIE casts its ray from this point for MobileAR.
        /// </summary>
        public void UpdateRaycastMousePos()
        {
            if (Input.touchCount > 1)
            {
                Vector2 pos = new ();
                var touchCount = 0;
                foreach (Touch t in Input.touches)
                {
                    if (t.phase != TouchPhase.Canceled || t.phase != TouchPhase.Canceled)
                    {
                        touchCount++;
                        pos += t.position;
                    }
                }
                RaycastMousePos = pos / touchCount;
            }
            else
            {
                RaycastMousePos = Input.mousePosition;
            }
        }

        /// <summary>
        /// Runs early because of the execution order above. Managers outside the main app first
        /// inherit the system type, the shader settings, the MR state and, if unset, the highlight
        /// material from the current Instance, and then take over Instance themselves.
        /// </summary>
        void Awake()
        {
            if (!IsinMainApp && !Instance && AllXrManagers != null && AllXrManagers.Count > 0)
            {
                Instance = AllXrManagers[0];
            }
            
            if (!IsinMainApp && Instance)
            {
                SupportArSystemType = Instance.SupportArSystemType;
                MRTKSHaderRef = Instance.MRTKSHaderRef;
                DoChangeShader = Instance.DoChangeShader;
                IsMRActive = Instance.IsMRActive;
                
                if (!XRHighlightMaterial)
                {
                    XRHighlightMaterial = Instance.XRHighlightMaterial;
                }
            }

            // Every Awake claims Instance, so the manager that woke most recently is the one used
            // for the shared root cache and the per-scene AR events.
            Instance = this;
            
            // Subscriptions are made here, before the flags below are reset. Writing false to
            // isPlacingAr therefore already reaches ToggleArSettingsButton and shows the settings
            // button.
            this.InitEvents();
            
            WasPlaced = false;
            this.ValidateIsProcedureOpenVariable();

            if (isPlacingAr)
            {
                isPlacingAr.Value = false;
            }

            if (isHidingMesh)
            {
                isHidingMesh.Value = false;
            }
            if (ArPlacementUIHolder)
            {
                ArPlacementUIHolder.SetActive(false);
            }
            if (placementMessagePanel)
            {
                placementMessagePanel.gameObject.SetActive(false);
            }
            
        }

        /// <summary>
        /// Resolved once by name and cached. SetARPlacment reads its Value to decide whether to
        /// switch MR objects.
        /// </summary>
        private void ValidateIsProcedureOpenVariable()
        {
            if (isProcedureOpen == null)
            {
                GlobalScriptableData.TryToGetScriptableVariable("Is Procedure Open Variable", out isProcedureOpen);
            }
        }

        /// <summary>
        /// Static lookup by name, shared by all managers and cached after the first successful
        /// resolve.
        /// </summary>
        private static void ValidateIsLoadingObjectTargetItemsVariable()
        {
            if (isLoadingObjectTargetItems == null)
            {
                GlobalScriptableData.TryToGetScriptableVariable("Is Loading Object Target Items", out isLoadingObjectTargetItems);
            }
        }
        
        /// <summary>
        /// Wires this manager's handlers to the UI buttons, the scriptable variables and the
        /// scriptable events. Each variable connection that is followed by a call applies the
        /// current value at once, so the state matches without waiting for the next change.
        /// </summary>
        private void InitEvents()
        {
            if (objectDetectionModeButton)
            {
                objectDetectionModeButton.onValueChanged += this.SetTrackingStateObjectDetection;
            }

            if (manualModeButton)
            {
                manualModeButton.onValueChanged += this.SetTrackingStateDynamic;
            }

            trackingModeVariable?.Connect(this, this.OnObjectTrackingStateChange);

            if (resetTrackingButton)
            {
                resetTrackingButton.clicked += this.HardReset;
            }

            onExitDigitalTwin?.Connect(this, this.OnExitDigitalTwin);
            // Both the place button and the cancel button end placement. SetARPlacment(false)
            // commits the tracked pose only when a tracker is currently tracking, so cancelling
            // with no tracking just stops placement.
            if (placementButton)
            {
                placementButton.clicked += () => SetARPlacment(false);
            }
            if (cancelPlacementButton)
            {
                cancelPlacementButton.clicked += () => SetARPlacment(false);
            }
            if (arSettingsButton)
            {
                arSettingsButton.clicked += ArButtonClicked;
            }

            if (showDebugButton)
            {
                showDebugButton.onValueChanged += this.OnDebugButtonClicked;
                if (showDebugButton.isOn)
                {
                    showDebugButton.isOn = true;
                }
                // OnDebugButtonClicked sets the shared debug state to its argument, so each call
                // here and below pushes that value to all managers.
                this.OnDebugButtonClicked(showDebugButton.isOn);
            }
            if (isVisionLibDebugOnVariable)
            {
                isVisionLibDebugOnVariable.Connect(this, OnDebugButtonClicked);
                OnDebugButtonClicked(isVisionLibDebugOnVariable.Value);
            }

            isTargetAutoPlace?.Connect(this, this.SetAutoPlaceState);

            if (isPlacingAr)
            {
                // While placement runs, the AR settings button is hidden through
                // ToggleArSettingsButton.
                isPlacingAr.OnValueChanged += this.ToggleArSettingsButton;
            }

            // These three subscriptions use the listener's += operator and are removed again in
            // OnDestroy.
            resetPlacementEvent += this.SetObjectTrackingReset;
            setPlacementEvent += this.PlaceModel;
            placementHardResetEvent += this.HardReset;
            
            startARPlacementEvent.Connect(this, this.StartARPlacementEvent);
            
            // A request to hide the model is treated as a switch into mixed reality, with the bool
            // passed straight through.
            requestHideModelEvent.Connect(this, this.SetMixedRealityState);
            setARPlacementEvent.Connect(this, this.SetARPlacment);

        }

        /// <summary>
        /// Detaches the handlers that were added with += in InitEvents. Main-app managers are only
        /// removed from the registry by OnDisable.
        /// </summary>
        private void OnDestroy()
        {
            if (isPlacingAr)
            {
                isPlacingAr.OnValueChanged -= this.ToggleArSettingsButton;
            }

            resetPlacementEvent -= this.SetObjectTrackingReset;
            setPlacementEvent -= this.PlaceModel;
            placementHardResetEvent -= this.HardReset;
            
            if (!IsinMainApp && AllXrManagers!= null && AllXrManagers.Contains(this))
            {
                AllXrManagers.Remove(this);
            }
        }

        private void StartARPlacementEvent()
        {
            SetARPlacment(true);
        }

        /// <summary>
        /// The settings button is visible exactly when placement is not running.
        /// </summary>
        private void ToggleArSettingsButton(bool state)
        {
            if (arSettingsButton)
            {
                arSettingsButton.gameObject.SetActive(!state);
            }
        }

        private void OnExitDigitalTwin()
        {
        }
        

        /// <summary>
        /// Sends the settings button's own RectTransform as the payload of the open-panel event.
        /// </summary>
        private void ArButtonClicked()
        {
            openArPanelEvent.Invoke(arSettingsButton.GetComponent<RectTransform>());
        }


        public void SetDefaultARPlacement()
        {
            if (!IsinMainApp && SceneRoot.Instance)
            {
                var sceneRoot = SceneRoot.Instance;
                Transform sceneRootTransform = sceneRoot.transform;
                Vector3 placementPos = new Vector3(0, 0, 2);
                Vector3 placementRotOffset = new Vector3(0, 180, 0);

                Bounds sceneBounds = new Bounds();
                if (SceneRoot.Instance.SceneRootBoundsOverride)
                {
                    sceneBounds = GetBoundsOfCollider();
                }

                if (UIDataUIManager.Instance &&
                    UIDataUIManager.Instance.UIData &&
                    UIDataUIManager.Instance.UIData.SceneData != null &&
                    UIDataUIManager.Instance.UIData.SceneData.MainDevice)
                {
                    if (UIDataUIManager.Instance.UIData.SceneData.MainDevice.MainLocation != null &&
                        UIDataUIManager.Instance.UIData.SceneData.MainDevice.MainLocation.VRPosition)
                    {
                        placementPos = UIDataUIManager.Instance.UIData.SceneData.MainDevice.MainLocation.VRPosition.gameObject
                            .transform.InverseTransformPoint(sceneRootTransform.position);
                        placementRotOffset = UIDataUIManager.Instance.UIData.SceneData.MainDevice.MainLocation.VRPosition.gameObject
                            .transform.eulerAngles;
                        return;
                    }

                    if (UIDataUIManager.HasInstance && UIDataUIManager.Instance.UIData &&
                        UIDataUIManager.Instance.UIData.SceneData != null && UIDataUIManager.Instance.UIData.SceneData.MainDevice &&
                        UIDataUIManager.Instance.UIData.SceneData.MainDevice.MainLocation != null &&
                        UIDataUIManager.Instance.UIData.SceneData.MainDevice.MainLocation.Position)
                    {
                        placementPos = sceneRootTransform.TransformPoint(UIDataUIManager.Instance.UIData.SceneData.MainDevice
                            .MainLocation.Position.transform.TransformPoint(new Vector3(0,0,
                            UIDataUIManager.Instance.UIData.SceneData.MainDevice.MainLocation.ZDistance < 0 ? UIDataUIManager.Instance.UIData.SceneData.MainDevice.MainLocation.ZDistance :UIDataUIManager.Instance.UIData.SceneData.MainDevice.MainLocation.ZDistance *-1) ));

                        placementPos.y = 0;
                        placementRotOffset = UIDataUIManager.Instance.UIData.SceneData.MainDevice.MainLocation.Position.gameObject
                            .transform.eulerAngles;

                        placementRotOffset.x = 0;
                        placementRotOffset.z = 0;

                        return;
                    }
                }
 

                if (placementPos.z < 0)
                {
                    placementPos.z *= -1;
                }

                if (placementPos.y == 0 && SceneRoot.Instance.SceneRootBoundsOverride)
                {
                    placementPos.y -= sceneBounds.size.y / 2;
                }


                if (SceneRoot.Instance.SceneRootBoundsOverride)
                {
                    placementPos.z = (sceneBounds.size.z / 2) + 3;

                }
                else
                {
                    GetSize(sceneRoot, sceneRootTransform, out var b);
                    placementPos.z = b.extents.z*1.2f ;
                }
            }
        }

        /// <summary>
        /// A disabled collider reports zero-size bounds, so it is enabled briefly.
        /// Physics.SyncTransforms pushes pending transform changes into physics first, and the
        /// collider's enabled state is then put back as it was.
        /// </summary>
        private static Bounds GetBoundsOfCollider()
        {
            // we need to enable colliders to tracked data
            var orig = SceneRoot.Instance.SceneRootBoundsOverride.enabled;
            SceneRoot.Instance.SceneRootBoundsOverride.enabled = true;
            Physics.SyncTransforms();
            var sceneBounds = SceneRoot.Instance.SceneRootBoundsOverride.bounds;
            SceneRoot.Instance.SceneRootBoundsOverride.enabled = orig;
            return sceneBounds;
        }

        /// <summary>
        /// Uses the override collider's bounds when one is set, and the full size of the root's
        /// hierarchy otherwise.
        /// </summary>
        private static void GetSize(SceneRoot s, Transform root, out Bounds b)
        {
            if (s.SceneRootBoundsOverride )
            {
                b = GetBoundsOfCollider();
            }
            else
            {
                b = Functions.GetObjectFullSize(root);
            }
        }

        /// <summary>
        /// Only Instance acts. It takes the default tracking mode from the UI data when that is
        /// available, and copies its mode straight to every live manager without raising the change
        /// event.
        /// </summary>
        public void SetInitialState()
        {
            if (Instance != this)
            {
                return;
            }
            
            if (UIDataUIManager.HasInstance && UIDataUIManager.Instance.UIData)
            {
                ARTrackingModeRef = UIDataUIManager.Instance.UIData.DefaultTrackingMode;
            }

            foreach (var xr in AllXrManagers.Where(xr => xr))
            {
                xr.ARTrackingModeRef = ARTrackingModeRef;
            }
        }

        /// <summary>
        /// Dynamic and Image both start in manual mode, while Object starts object detection and
        /// turns MR on. SetTrackingState returns early when the mode does not change, so for an
        /// Object manager the call only updates buttons and MR. For an Image manager it switches to
        /// Dynamic.
        /// </summary>
        private void SetInitialUIState()
        {
            switch (ARTrackingModeRef)
            {
                case ARTrackingMode.Dynamic:
                case ARTrackingMode.Image:
                    SetTrackingStateDynamic(true);
                    // The buttons are set without notification, so their onValueChanged handlers
                    // do not call SetTrackingState a second time.
                    if (manualModeButton)
                    {
                        manualModeButton.SetIsOnWithoutNotify(true);
                    }

                    if (objectDetectionModeButton)
                    {
                        objectDetectionModeButton.SetIsOnWithoutNotify(false);
                    }

                    break;
                case ARTrackingMode.Object:
                    SetTrackingStateObjectDetection(true);
                    if (objectDetectionModeButton)
                    {
                        objectDetectionModeButton.SetIsOnWithoutNotify(true);
                    }

                    if (manualModeButton)
                    {
                        manualModeButton.SetIsOnWithoutNotify(false);
                    }

                    SetMixedRealityState(true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The quality slider starts hidden and at zero; Update refreshes it while detection
            // runs.
            ToggleQualityPercentageSlider(false);
            SetQualityPercentage(0);
        }

        /// <summary>
        /// Publishes this manager's references to the statics that ObjectTrackingManager and
        /// XRHighlight read. It then creates the AR manager UI, which needs arManagerUIContainer to
        /// be set whenever a prefab is assigned, and finally applies the initial tracking mode and
        /// auto-place state.
        /// </summary>
        void Start()
        {
            if (XRPlaySpace)
            {
                XRPlaySpaceHoder = XRPlaySpace;

            }

            if (AppBarRef)
            {
                ObjectTrackingManager.AppBarRef = AppBarRef;
            }
            
            SetXRHighlightMaterial();
            

            if (VLTrackingCamera)
            {
                ObjectTrackingManager.InitCameraRef = VLTrackingCamera;
            }

            if (arManagerPrefab)
            {
                arManager = Instantiate(arManagerPrefab, arManagerUIContainer.transform);
                arManager.xrManager = this;
            }

            SetInitialState();
            
            SetAutoPlaceState(DoAutoPlace);
        }

        /// <summary>
        /// Only materials that are assigned overwrite the statics, so a manager without them keeps
        /// whatever an earlier manager set.
        /// </summary>
        public void SetXRHighlightMaterial()
        {
            if (XRHighlightMaterial)
            {
                XRHighlight.HighlighMaterial = XRHighlightMaterial;
            }

            if (XRObjectTrackingMaterial)
            {
                XRHighlight.ObjectTrackingHighlightMaterial = XRObjectTrackingMaterial;
            }
        }

        /// <summary>
        /// Ignored unless placement is running. The strings map to modes as Object→2, Manual→0 and
        /// Image→1, and any other value, such as the "None" that PlaceARContent writes, changes
        /// nothing.
        /// </summary>
        private void OnObjectTrackingStateChange(string trackingMode)
        {
            if (!isPlacingAr.Value)
            {
                return;
            }

            Debug.LogWarning($"Tracking Mode Changed to {trackingMode}");
            switch (trackingMode)
            {
                case "Object":
                    SetTrackingState(2);
                    // SetTrackingState above has already run with no active tracker when this
                    // branch is taken. The fallback searches inactive objects as well, because of
                    // the true argument, and picks the first main tracker.
                    if (ObjectTrackingManager.ActiveObjectTrackingManager == null)
                    {
                        var ls = FindObjectsOfType<ObjectTrackingManager>(true);
                        ObjectTrackingManager.ActiveObjectTrackingManager = ls.FirstOrDefault(target => target.IsMainTracker);
                    }

                    break;
                case "Manual":
                    SetTrackingState(0);
                    break;
                case "Image":
                    SetTrackingState(1);
                    break;
            }
        }

        /// <summary>
        /// Only the "on" edge switches modes. The "off" event that a paired button sends when
        /// deselected is ignored.
        /// </summary>
        private void SetTrackingStateDynamic(bool state)
        {
            if (state)
            {
                SetTrackingState(0);
            }
        }

        private void SetTrackingStateObjectDetection(bool buttonState)
        {
            if (buttonState)
            {
                SetTrackingState((int)ARTrackingMode.Object);
            }
        }

        private ScriptableVariable<bool> isProcedureOpen;
        private static ScriptableVariable<bool> isLoadingObjectTargetItems;
        
        Vector2 RaycastMousePos;

        private Transform MainModelTransform
        {
            get
            {
                if (mainModelTransform == null)
                {
                    GlobalScriptableData.TryToGetScriptableVariable("Main Model Transform", out mainModelTransform);
                }
                    
                return mainModelTransform.Value;
            }
        }

        /// <summary>
        /// Does nothing when the mode is unchanged. Otherwise it puts the main model back at its
        /// InteractableObject initial local pose, unless the active tracker is not the main
        /// tracker, applies mode-specific UI, and passes the mode to every registered manager.
        /// </summary>
        public void SetTrackingState(int state)
        {

            if (state == (int) ARTrackingModeRef)
            {
                return;
            }


            if (ObjectTrackingManager.ActiveObjectTrackingManager == null || ObjectTrackingManager.ActiveObjectTrackingManager.IsMainTracker)
            {
                var mainInteractable = MainModelTransform.GetComponent<InteractableObject>();
                MainModelTransform.localPosition = mainInteractable.InitialLocalPosition;
                MainModelTransform.localEulerAngles = mainInteractable.InitialLocalRotations;
            }
                

            switch ((ARTrackingMode) state)
            {
                case ARTrackingMode.Dynamic:
                    HardReset();
                    foreach (var xrManager in AllXrManagers)
                    {
                        xrManager.OnXRLabelUpdate?.Invoke("");
                    }

                    // In manual mode, the settings, debug and reset controls are only offered when
                    // some active ObjectTrackingManager exists.
                    SetSettingsButtonsState(DoesObjectTrackingExist());

                    ShowPlacementMessageManual();

                    SetModelDistanceBasedOnSize();
                    break;
                case ARTrackingMode.Object:
                case ARTrackingMode.Image:
                    ShowPlacementMessageObjectDetection();
                    if (settingsButton)
                    {
                        settingsButton.gameObject.SetActive(true);
                    }
                    if (resetTrackingButton)
                    {
                        resetTrackingButton.gameObject.SetActive(true);
                    }
                    break;
            }

            // This loop includes this manager when it is registered, so from here on its
            // ARTrackingModeRef equals state. The check below depends on that.
            foreach (var xrManager in AllXrManagers)
            {
                xrManager.UpdateTrackingState(state);
            }

            // Object mode gets a second reset after every manager has switched, in addition to the
            // reset done for Dynamic above.
            if (state == (int)ARTrackingMode.Object)
            {
                HardReset();
            }
            
            // Only Instance restores the cached scene roots, and only when the new mode is not
            // Object and the active tracker drives the main model. The restore also empties the
            // shared cache.
            if (Instance == this && ARTrackingModeRef != ARTrackingMode.Object && ObjectTrackingManager.ActiveObjectTrackingManager != null && ObjectTrackingManager.ActiveObjectTrackingManager.RootTransform == MainModelTransform)
            {
                RestoreSavedSceneRootPositions();
            }
        }

        /// <summary>
        /// Uses the absolute Z distance of the main location. For example, -2.5 gives 2.5. Any
        /// exception along that chain falls back to 1.5 and is logged, not thrown.
        /// </summary>
        private void SetModelDistanceBasedOnSize()
        {
            try
            {
                RaycastDefaultDistance = Mathf.Abs(UIData.Instance.SceneData.MainDevice.MainLocation
                    .ZDistance);
            }
            catch (Exception e)
            {
                RaycastDefaultDistance = 1.5f;
                Debug.LogError($"Error in setting RaycastDefaultDistance: {e}");
            }
        }

        private void SetSettingsButtonsState(bool state)
        {
            if (settingsButton)
            {
                settingsButton.isOn = state;
                settingsButton.gameObject.SetActive(state);
            }

            if (showDebugButton)
            {
                showDebugButton.isOn = state;
            }

            if (resetTrackingButton)
            {
                resetTrackingButton.gameObject.SetActive(state);
            }

        }

        /// <summary>
        /// Same effect as HardReset, without its null check on the listener list.
        /// </summary>
        public void SetObjectTrackingReset()
        {
            OnHardReset.Invoke();
        }

        /// <summary>
        /// Returns early for an unchanged mode, so each change raises OnChangedTrackingState
        /// exactly once per manager.
        /// </summary>
        public void UpdateTrackingState(int state)
        {
            if ((int) ARTrackingModeRef == state)
            {
                return;
            }

            var origState = ARTrackingModeRef;
            ARTrackingModeRef = (ARTrackingMode) state;
            OnChangedTrackingState?.Invoke(ARTrackingModeRef, origState);
            
            Debug.LogWarning($"AR Tracking changed {ARTrackingModeRef.ToString()}");
        }

        /// <summary>
        /// The flag makes repeated calls harmless, including the delayed Invoke from
        /// PlaceARContent. The label reports how many object trackers the application config lists.
        /// </summary>
        void StartObjectDetection()
        {
            if (IsObjectDetectionActive)
            {
                return;
            }

            var label = "Didnt found any Object Targets";
            if (ApplicationConfig.AllObjectTrackingManagers.Count != 0)
            {
                label = $"Found {ApplicationConfig.AllObjectTrackingManagers.Count} Object Targets";
            }
            
            OnXRLabelUpdate?.Invoke(label);

            Debug.LogWarning("StartObjectDetection " + name);
            IsObjectDetectionActive = true;
            OnObjectDetectionActivateEvent?.Invoke();

            if (RuntimeSceneManager.Instance)
            {
                Events.AllEvents.ForEach(events =>
                {
                    if (events.XREvents?.OnObjectDetectionActivate != null)
                        events.XREvents.OnObjectDetectionActivate.Invoke();
                });
            }
        }

        /// <summary>
        /// Returns at once when detection is not active. Otherwise it clears the flag before
        /// raising the per-scene and local deactivate events.
        /// </summary>
        private void StopObjectDetection()
        {
            if (!IsObjectDetectionActive)
            {
                return;
            }

            IsObjectDetectionActive = false;
            
            if (RuntimeSceneManager.Instance)
            {
                Events.AllEvents.ForEach(events =>
                {
                    if (events.XREvents.OnObjectDetectionDeactivate != null)
                        events.XREvents.OnObjectDetectionDeactivate.Invoke();
                });
            }
            
            Debug.LogWarning("StopObjectDetection   + " + name +" + " + gameObject.scene.name);
            if(OnObjectDetectionDeActivateEvent != null)
                OnObjectDetectionDeActivateEvent?.Invoke();
            
 
            Debug.LogWarning("StopObjectDetection Done");
            
        }

        /// <summary>
        /// The wait is 1 second of real time. For example, at timeScale 0.5 it waits 2 scaled
        /// seconds. The restore also empties the cache, and ResetSceneRoots then leaves every root
        /// unparented at the world origin.
        /// </summary>
        public IEnumerator ResetRootLocations()
        {
            yield return new WaitForSeconds(1f/Time.timeScale);
            yield return null;
            RestoreSavedSceneRootPositions();
            ResetSceneRoots();
        }
        /// <summary>
        /// Refreshes the quality readout each frame while placing with detection on. After a
        /// display resolution change, it recentres the MobileAR ray point on the screen.
        /// </summary>
        void Update()
        {
            if (isPlacingAr && isPlacingAr.Value && IsObjectDetectionActive)
            {
                SetQualityPercentage((int) GetQualityPercentage());
            }
            
            if (Screen.currentResolution.width != prevScreenSz.width || Screen.currentResolution.height != prevScreenSz.height)
            {
                Debug.Log("Screen changed. repositioning AR element");

                prevScreenSz = Screen.currentResolution;
                RaycastMousePos = new Vector2(Screen.width, Screen.height) * 0.5f;
            }
        }

        /// <summary>
        /// Per-manager guard. Calling with the current state does nothing, so SetARPlacment can fan
        /// out to all managers repeatedly. Starting sets the flags, chooses the tracking mode,
        /// starts the placement loop and shows the UI; stopping hides it and clears the flags.
        /// </summary>
        public void PlaceARContent(bool state)
        {
            if (state == IsPlacingArContent)
            {
                return;
            }
           
            if (state)
            {
                SetInitialUIState();
                IsPlacingArContent = true;
                // isPlacingAr is set before trackingModeVariable below changes, because
                // OnObjectTrackingStateChange ignores changes while placement is off.
                if (isPlacingAr && !isPlacingAr.Value)
                {
                    isPlacingAr.Value = true;
                }

                // With no active object tracker, the mode variable becomes "None", which
                // OnObjectTrackingStateChange ignores. Manual mode is forced and the mode and
                // settings controls are hidden.
                if (!DoesObjectTrackingExist())
                {
                    trackingModeVariable?.SetValueWithValidation("None");
                    
                    if (manualModeButton && !manualModeButton.isOn)
                    {
                        manualModeButton.isOn = true;
                    }
                    
                    if (objectDetectionModeButton)
                    {
                        objectDetectionModeButton.gameObject.SetActive(false);
                    }
                    
                    if (manualModeButton)
                    {
                        manualModeButton.gameObject.SetActive(false);
                    }
                    
                    SetSettingsButtonsState(false);
                }
                else
                {
                    trackingModeVariable?.SetValueWithValidation(nameof(ARTrackingMode.Object));
                    if (objectDetectionModeButton)
                    {
                        objectDetectionModeButton.gameObject.SetActive(true);
                    }
                    if (manualModeButton)
                    {
                        manualModeButton.gameObject.SetActive(true);
                    }
                    
                    SetSettingsButtonsState(true);
                }

                SetModelDistanceBasedOnSize();

                // PlaceContentIE runs for as long as IsPlacingArContent stays true. That flag was
                // set above, and the stop branch clears it to end the loop.
                StartCoroutine(PlaceContentIE());

                if (ArPlacementUIHolder)
                {
                    ArPlacementUIHolder.SetActive(true);
                }
            }
            else
            {
                if (ArPlacementUIHolder)
                {
                    ArPlacementUIHolder.SetActive(false);
                }

                if (isPlacingAr)
                {
                    isPlacingAr.Value = false;
                }

                IsPlacingArContent = false;
            }
            
            arManager?.OnARPlace(state);

            if (RuntimeSceneManager.Instance)
            {
                if (state)
                {
                    Events.AllEvents.ForEach(events =>
                    {
                        events.XREvents.OnARPlacement?.Invoke();
                    });
                }
                else
                {
                    Events.AllEvents.ForEach(events =>
                    {
                        events.XREvents.OnARDisplacement?.Invoke();
                    });
                }
            }

            Debug.Log($"RuntimeXrManager: ARTrackingModeRef - {ARTrackingModeRef}", gameObject);
            if (ARTrackingModeRef == ARTrackingMode.Object)
            {
                if (state)
                {
                    if (!IsObjectDetectionActive)
                    {
                        // Detection starts half a second after placement begins.
                        // StartObjectDetection's own flag check covers overlapping requests.
                        Invoke(nameof(StartObjectDetection), 0.5f);
                    }
                }
                else if(IsObjectDetectionActive && ObjectTrackingManager.ActiveObjectTrackingManager && !ObjectTrackingManager.ActiveObjectTrackingManager.IsContinousTracking)
                {
                    StopObjectDetection();
                }
            }
            
            OnXRLabelUpdate?.Invoke("");
            // The image-target and object-tracking buttons are shown only when at least one
            // matching manager is registered, and this is re-evaluated on every state change.
            bool newState = ImageTargetManager.AllImageTargetManagers.Count > 0;
            
            Debug.Log("RuntimeXrManager: PlaceARContent 2");
            if (AllImageTargetBtns != null)
            {
                foreach (var btn in AllImageTargetBtns)
                {
                    btn.SetActive(newState);  
                }
            }

            newState = ApplicationConfig.AllObjectTrackingManagers.Count > 0;
            Debug.Log("RuntimeXrManager: PlaceARContent 3");
            
            if (AllObjectTrackingBtns != null)
            {
                foreach (var btn in AllObjectTrackingBtns)
                {
                    btn.SetActive(newState);  
                }
            }
        }

        /// <summary>
        /// Scales the active tracker's quality by 100. For example, 0.73 becomes 73. With no active
        /// tracker it returns 0.
        /// </summary>
        private float GetQualityPercentage()
        {
            return ObjectTrackingManager.ActiveObjectTrackingManager ? ObjectTrackingManager.ActiveObjectTrackingManager.GetQualityPercentage() * 100 : 0;
        }

        /// <summary>
        /// Needs all three widgets. A percentage of 0 hides the slider. The colour reads the live
        /// quality again rather than the argument, and Color.Lerp clamps its t, so quality above 1
        /// still shows goodColor.
        /// </summary>
        private void SetQualityPercentage(int percentage)
        {
            if (!trackingQualityPercentageText || !trackingQualityPercentageSlider || !trackingQualitySliderImage)
            {
                return;
            }
            
            ToggleQualityPercentageSlider(percentage > 0);
            trackingQualityPercentageText.text = $"{percentage:0}%";
            trackingQualityPercentageSlider.value = percentage;
            
            var quality = GetQualityPercentage()/ 100;
            trackingQualitySliderImage.color = Color.Lerp(badColor, goodColor, quality);
        }
        
        private void ToggleQualityPercentageSlider(bool state)
        {
            if (trackingQualityPercentageSlider)
            {
                trackingQualityPercentageSlider.gameObject.SetActive(state);
            }
        }
        
        /// <summary>
        /// FindObjectOfType leaves out inactive objects, unlike the search in
        /// OnObjectTrackingStateChange, so only active trackers count here.
        /// </summary>
        private bool DoesObjectTrackingExist()
        {
            return FindObjectOfType<ObjectTrackingManager>() != null;
        }

        private void ShowPlacementMessageManual()
        {

            ShowPlacementMessage("Press and move the digital twin around\nthen click Place");
        }

        private void ShowPlacementMessageObjectDetection()
        {
            ShowPlacementMessage("Match the virtual outline\nto the physical machine.");
        }

        /// <summary>
        /// Needs the text and a CanvasGroup on the panel. It fades in over 0.5 s from 0, holds for
        /// 20 s, fades out over 2 s and then hides the panel. DOKill on the group stops any earlier
        /// sequence, so a new message restarts the timing.
        /// </summary>
        private void ShowPlacementMessage(string message)
        {
            if (!placementMessageText || !placementMessagePanel.transform.TryGetComponent(out CanvasGroup messageCanvasGroup))
            {
                return;
            }
            
            placementMessagePanel.gameObject.SetActive(true);
            placementMessageText.text = message;
            messageCanvasGroup.DOKill();
            messageCanvasGroup.DOFade(1, 0.5f).From(0).OnComplete( () =>
            {
                messageCanvasGroup.DOFade(0, 2f).SetDelay(20).From(1).OnComplete(() =>
                {
                    placementMessagePanel.gameObject.SetActive(false);
                });

            });
        }

        /// <summary>
        /// Handler for the set-placement event, which ends placement.
        /// </summary>
        private void PlaceModel()
        {
            SetARPlacment(false);
        }

        /// <summary>
        /// Ending placement while a tracker is tracking first commits the tracked pose, and also
        /// switches the tracker and its manual mode off when manual placement is active. Placement
        /// then starts or stops on every manager. During a procedure with MR on, the current
        /// interaction's MR objects are hidden while placing and shown afterwards.
        /// </summary>
        public void SetARPlacment(bool state)
        {
            if (ObjectTrackingManager.ActiveObjectTrackingManager && state == false &&
                ObjectTrackingManager.ActiveObjectTrackingManager.IsTracking)
            {
                ObjectTrackingManager.ActiveObjectTrackingManager.PlaceObject(true);
                if (ObjectTrackingManager.IsManualPlacementActive)
                {
                    ObjectTrackingManager.ActiveObjectTrackingManager.SetState(false);
                    ObjectTrackingManager.ActiveObjectTrackingManager.SetManualSate(false);
                }
            }
                

            AllXrManagers.ForEach(xrManager =>
            {
                if (xrManager)
                {
                    xrManager.PlaceARContent(state);
                }
            });

            if (!isProcedureOpen.Value || !IsMRActive)
            {
                return;
            }
            
            if (state)
            {
                try
                {
                    SetMixedRealityObjectState(false);
                }
                catch (Exception e)
                {
                    Debug.LogError($"Failed to set MR off {e}");
                }
            }
            else
            {
                try
                {
                    SetMixedRealityObjectState(true);
                }
                catch (Exception e)
                {
                    Debug.LogError($"Failed to set MR off {e}");
                }
            }
        }

        /// <summary>
        /// Acts on the interaction item selected by activeInteractionIndex in the active procedure
        /// node.
        /// </summary>
        private void SetMixedRealityObjectState(bool state)
        {
            if (!CurrentNodeHasInteractionIoui())
            {
                return;
            }
            
            activeProcedureNode.Value.NodeInteractionItems[activeInteractionIndex.Value].InteractionIouiRef.SetMrObjectsState(state);
        }

        /// <summary>
        /// True only when there is an active node, it has at least one interaction item, and the
        /// item at the active index has an IOUI reference.
        /// </summary>
        private bool CurrentNodeHasInteractionIoui()
        {
            return activeProcedureNode.Value != null && activeProcedureNode.Value.NodeInteractionItems.Count > 0 &&
                   activeProcedureNode.Value.NodeInteractionItems[activeInteractionIndex.Value].InteractionIouiRef;
        }

        /// <summary>
        /// Waits one frame, then needs both RaycastCamera and ArPlacer. The start point
        /// (100,100,100) stays in use for system types that do not raycast. Offsets are captured
        /// once. Each frame in Dynamic mode it computes a point, moves the placer there and carries
        /// the content along.
        /// </summary>
        IEnumerator PlaceContentIE()
        {
            yield return null;

            if (!RaycastCamera || !ArPlacer)
            {
                yield break;
            }

            raycastedPos = new Vector3(100f, 100f, 100f);

            CalculatePlacementOffsets();

            while (IsPlacingArContent)
            {
                if (ARTrackingModeRef != ARTrackingMode.Dynamic)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                // A6 casts from the centre of the camera's pixel rect.
                var raycastPos = new Vector2(RaycastCamera.pixelWidth * 0.5f, RaycastCamera.pixelHeight * 0.5f);
                bool isHit = false;

                switch (SupportArSystemType)
                {
                    case SupportXrSystemType.A6 :
                        var ray = RaycastCamera.ScreenPointToRay(raycastPos);
                        if (Physics.Raycast(ray, out var hit, Mathf.Infinity, RaycastLayerMask))
                        {
                            // With a default distance of 1.5, a hit at 3 puts the point 1.5 along
                            // the ray and isHit stays false, while a hit at 1 uses the hit point
                            // and sets isHit.
                            if (hit.distance > RaycastDefaultDistance)
                            {
                                raycastedPos = ray.GetPoint(RaycastDefaultDistance);
                            }
                            else
                            {
                                raycastedPos = hit.point;
                                isHit = true;
                            }
                        }
                        else
                        {
                            raycastedPos = ray.GetPoint(RaycastDefaultDistance);

                        }
                    break;
                    // Mobile AR casts the same ray from the touch point; the other system types
                    // keep raycastedPos at its last value, the starting far point on the first
                    // pass.
                    case SupportXrSystemType.MobileAR : 
                        raycastPos = RaycastMousePos;
                        goto case SupportXrSystemType.A6;
                    case SupportXrSystemType.ImageOnly :
                        break;
                    
                    case SupportXrSystemType.ARWithHistory:
                        break;
                    case SupportXrSystemType.Hololens:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                ArPlacer.transform.position = raycastedPos;
                OnArPlacementChanged.Invoke(ArPlacer.transform.position);

                // Whether the scene roots or only the tracker root are moved is decided again
                // every frame, so a tracker change during placement takes effect at once.
                if (NeedToMoveSceneRoot())
                {
                    MoveAllSceneRoots(offsets, isHit, objCenterToBotOffset);
                }
                else
                {
                    MoveRootTransform();
                }

                yield return new WaitForEndOfFrame();
            }
        }
        
        private Vector3 raycastedPos;
        private Dictionary<SceneRoot, Vector3> offsets = new Dictionary<SceneRoot, Vector3>();
        private float objCenterToBotOffset;

        /// <summary>
        /// Stores each root's offset from the main model's bounds centre, and the drop from that
        /// centre to the bounds' bottom. For example, a centre at (0,1,5) with min.y 0 and a root
        /// at the origin gives the offset (0,1,5) and a drop of 1.
        /// </summary>
        private void CalculatePlacementOffsets()
        {
            AllSceneRoots = ApplicationConfig.AllSceneRoots.ToArray();
            var modelSize = Functions.GetObjectFullSize( UIDataUIManager.Instance.UIData.SceneData.MainModel.transform);
            offsets = new Dictionary<SceneRoot, Vector3>();
            foreach (var sceneRoot in AllSceneRoots)
            {
                offsets[sceneRoot] = modelSize.center - sceneRoot.transform.position;
            }
            objCenterToBotOffset = modelSize.center.y - modelSize.min.y;
        }
        /// <summary>
        /// Keeps the roots' relative layout and puts the model centre on the placer. Continuing the
        /// example, with the placer at (2,0,3) the root goes to (2,-1,-2). On a real hit it is
        /// lifted by 1 to y 0, so the model's bottom sits at the hit height.
        /// </summary>
        private void MoveAllSceneRoots(Dictionary<SceneRoot, Vector3> offsets, bool isHit, float objCenterToBotOffset)
        {
            foreach (var sceneRoot in AllSceneRoots)
            {
                sceneRoot.transform.position = ArPlacer.transform.position - offsets[sceneRoot];
                if (isHit)
                {
                    sceneRoot.transform.position += Vector3.up * objCenterToBotOffset;
                }
                sceneRoot.transform.eulerAngles = ArPlacer.transform.eulerAngles;
            }
        }

        /// <summary>
        /// For example, a placer yaw of 30 with an offset of (0,180,0) gives a root yaw of 210.
        /// </summary>
        private void MoveRootTransform()
        {
            ObjectTrackingManager.ActiveObjectTrackingManager.RootTransform.position = ArPlacer.transform.position;
            if (ObjectTrackingManager.ActiveObjectTrackingManager.DoSetRootationOffset)
            {
                ObjectTrackingManager.ActiveObjectTrackingManager.RootTransform.eulerAngles = ArPlacer.transform.eulerAngles + ObjectTrackingManager.ActiveObjectTrackingManager.PlacementRotationOffset;

            }
            else
            {
                ObjectTrackingManager.ActiveObjectTrackingManager.RootTransform.eulerAngles = ArPlacer.transform.eulerAngles ;
            }
        }

        /// <summary>
        /// The scene roots move when there is no tracker, the tracker has no root, or the main
        /// tracker is in "Manual" mode. Otherwise only the tracker root moves. The mode is read
        /// from Instance's variable.
        /// </summary>
        private static bool NeedToMoveSceneRoot()
        {
            return ObjectTrackingManager.ActiveObjectTrackingManager == null ||
                   ObjectTrackingManager.ActiveObjectTrackingManager.RootTransform == null || (ObjectTrackingManager
                       .ActiveObjectTrackingManager.IsMainTracker && Instance.trackingModeVariable.Value == "Manual");
        }
        
        public void ToggleArState()
        {
            SetArState(!IsArActive);
        }

        public void SetArState(bool state)
        {
            StartCoroutine(SetARStateIE(state));
        }

        /// <summary>
        /// Waits 0.5 s, then does nothing if the AR state already matches. Leaving AR turns MR off
        /// first. Instance caches the root poses on entry, and on exit turns active trackers off
        /// and restores the roots. Flags and events follow, then placement once loading is done,
        /// and on exit the roots, camera and device are reset.
        /// </summary>
        public IEnumerator SetARStateIE(bool state)
        {
            WasObjectTrackingInit = false;
            yield return new WaitForSeconds(0.5f);
            Debug.Log("SetArState " + this.name + " : " + state);
            if (IsArActive != state)
            {
                if (!state && IsMRActive)
                {
                    SetMixedRealityState(state);
                    yield return null;
                }

                // Only Instance touches the static root cache and raises the per-scene AR events,
                // so several managers switching together do not cache or restore twice.
                if (Instance == this)
                {
                    if (state)
                    {
                        CacheSceneRootPositions();
                    }
                    else
                    {
                        if(IsObjectDetectionActive)
                        {
                            foreach (var otm in ApplicationConfig.AllObjectTrackingManagers)
                            {
                                if(otm.IsActive)
                                    otm.SetState(false);
                            }
                        }
                        yield return null;
                        RestoreSavedSceneRootPositions();
                    }
                }
                
                IsArActive = state;
                OnArEventBool.Invoke(state);
                OnArEventBoolOpposite.Invoke(!state);
                
                arManager?.OnAR(state);

                if (Instance == this)
                {
                    if (state)
                    {
                        Events.AllEvents.ForEach(events =>
                        {
                            events.XREvents.OnARActivate.Invoke();

                        });
                    }
                    else
                    {
                        Events.AllEvents.ForEach(events =>
                        {
                            events.XREvents.OnARDeactivate.Invoke();
                        });
                    }
                }
 

                RunNextFrame(() =>
                {
                    onARStateLate?.Invoke(state);
                });
                
 
                
                if (!state && Instance == this && RuntimeSceneManager.Instance.MainCamera)
                {
                    RefreshCameraRenderingPath();
                }

                while (IsLoadingObjectTargetItems)
                {
                    yield return null;
                }
 
                // Every manager that runs this coroutine calls SetARPlacment, which reaches all
                // managers. PlaceARContent's guard makes the repeated calls harmless.
                SetARPlacment(state);

                if (ShowInPartsListManager.Instance)
                {
                    ShowInPartsListManager.Instance.UnselectAllParts();
                }
                Debug.Log($"RuntimeXrManager: setting object tracking off {state} {IsObjectDetectionActive}");
                if (!state && IsObjectDetectionActive)
                {
                    StopObjectDetection();
                }

                if (state == false)
                {
                    // Waits inside ResetRootLocations for its one-second delay before the camera
                    // and the device are moved.
                    yield return ResetRootLocations();

                    RuntimeSceneManager.Instance.ResetCameraToStartingLocation();
                    // set model in starting place
                    if (UIDataUIManager.Instance && UIDataUIManager.Instance.UIData.SceneData.MainDevice)
                    {
                        
                        UIDataUIManager.Instance.UIData.SceneData.MainDevice.MoveToMainLocation(0);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the main camera to Forward rendering and then back to the original path, captured
        /// before either step runs. Each step is deferred through CallInXFrames with a count of 1.
        /// </summary>
        public void RefreshCameraRenderingPath()
        {
            if (!RuntimeSceneManager.Instance || !RuntimeSceneManager.Instance.MainCamera || !RuntimeSceneManager.Instance.MainCamera.MainCamera)
            {
                return;
            }

            var origRenderingPath = RuntimeSceneManager.Instance.MainCamera.MainCamera.renderingPath;
            Functions.instance.CallInXFrames(() =>
            {
                RuntimeSceneManager.Instance.MainCamera.MainCamera.renderingPath = RenderingPath.Forward;
                Functions.instance.CallInXFrames(() =>
                {
                    RuntimeSceneManager.Instance.MainCamera.MainCamera.renderingPath = origRenderingPath;
                }, 1);
            }, 1);
        }

        /// <summary>
        /// Works on every root listed in the application config, cast to Component to reach its
        /// transform. Each root ends unparented, with world position and rotation at zero.
        /// </summary>
        private static void ResetSceneRoots()
        {
            foreach (var sceneRootComp in ApplicationConfig.AllSceneRoots)
            {
                var sceneRoot = (Component) sceneRootComp;

                sceneRoot.transform.parent = null;
                sceneRoot.transform.position = Vector3.zero;
                sceneRoot.transform.eulerAngles = Vector3.zero;
            }
        }

        private class SceneRootData
        {
            public Vector3 position, euler;
            public Transform parent;
        }

        /// <summary>
        /// Static, so all managers share it. CacheSceneRootPositions fills it and
        /// RestoreSavedSceneRootPositions empties it.
        /// </summary>
        static Dictionary<SceneRoot, SceneRootData> origSceneRootPosition = new Dictionary<SceneRoot, SceneRootData>();
        /// <summary>
        /// Fills the cache only when it is empty, so a second entry into AR before a restore keeps
        /// the first saved poses.
        /// </summary>
        private void CacheSceneRootPositions()
        {
            AllSceneRoots = ApplicationConfig.AllSceneRoots.ToArray();

            if (origSceneRootPosition.Count == 0)
            {
                foreach (var root in AllSceneRoots)
                {
                    Debug.Log($"Orig scene root: {root.transform.position} {root.transform.position}");
                    origSceneRootPosition[root] = new SceneRootData
                    {
                        position = root.transform.position,
                        euler = root.transform.eulerAngles,
                        parent =  root.transform.parent
                    } ;
                }
            }
        }
        /// <summary>
        /// Roots without a cached entry keep their pose. Assigning Transform.parent keeps the world
        /// pose, so the restored position and rotation stay in place after re-parenting. The cache
        /// is cleared at the end.
        /// </summary>
        private void RestoreSavedSceneRootPositions()
        {
            AllSceneRoots = ApplicationConfig.AllSceneRoots.ToArray();
            foreach (var root in AllSceneRoots)
            {
                if (origSceneRootPosition.ContainsKey(root))
                {
                    root.transform.position = origSceneRootPosition[root].position;
                    root.transform.eulerAngles = origSceneRootPosition[root].euler;
                    root.transform.parent = origSceneRootPosition[root].parent;
                    Debug.Log($"Restoring scene root to: {origSceneRootPosition[root]} {origSceneRootPosition[root].position}");
                }
            }  
            origSceneRootPosition.Clear();
        }

        public void ToggleVrState()
        {
            SetVrState(!IsVrActive);
        }

        /// <summary>
        /// IsVrActive changes before the VRManager check. With no VRManager the flag still flips,
        /// an error is logged, and the VR system is not switched.
        /// </summary>
        public void SetVrState(bool state)
        {
            if (IsVrActive == state)
            {
                return;
                
            }
            IsVrActive = state;

            if (VRManager.Instance == null)
            {
                Debug.LogError($"vr manager is {VRManager.Instance}");
                return;
            }
            
            if (state)
            {
                VRManager.Instance.ActiveVRSystem();
            }
            else
            {
                VRManager.Instance.DeactiveVRSystem();
            }
        }

        void RunNextFrame(System.Action cb)
        { 
            StartCoroutine(RunNextFrameCo(cb));
        }

        /// <summary>
        /// WaitForEndOfFrame resumes after the current frame has finished rendering, and the
        /// callback runs then.
        /// </summary>
        IEnumerator RunNextFrameCo(System.Action cb)
        {
            yield return new WaitForEndOfFrame();
            
            cb?.Invoke();
        }

        /// <summary>
        /// Logs at most one error per reference image: a missing texture, a texture that is not
        /// CPU-readable, or one whose format is not RGBA32, checked in that order.
        /// </summary>
        [Inspector]
        public void VerifyImageTargets()
        {
            foreach (var sceneReference in SceneXRReferenceImage)
            {
                if (!sceneReference.RefImage)
                {
                    Debug.LogError("No Image Target texture");
                    continue;
                }

                if (!sceneReference.RefImage.isReadable)
                {
                    Debug.LogError($"{sceneReference.RefImage.name} Image target texture isnt readable");
                    continue;
                }
                
                if (sceneReference.RefImage.format != TextureFormat.RGBA32)
                {
                    Debug.LogError($"{sceneReference.RefImage.name} Image target texture isnt RGBA32");
                    continue;
                }
            }
        }
        
        /// <summary>
        /// Stores the debug flag and shows the placer's renderer only while debugging is on.
        /// </summary>
        public void SetDbg(bool dbg)
        {
            this.dbg = dbg;
            
             if(ArPlacer)
             {
                 var r = ArPlacer.GetComponent<Renderer>();
                 if (r)
                 {
                     r.enabled = dbg;
                 }
             }
        }

        private bool dbg;
    }
}
