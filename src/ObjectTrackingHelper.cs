/*
 * Coordinates object-tracking setup. It publishes a placer object and a tracking camera to
 * ObjectTrackingManager's statics, keeps the initial camera holder's pitch in step with the main
 * camera until tracking starts, and resets the tracking managers whenever the procedure-open
 * variable changes. A placement coroutine waits out popups and tutorials, then raises the loading
 * events and pauses remote-support video. The loading events are lowered when
 * ObjectTrackingManager reports that tracking has started. Many flags and tutorial objects are
 * static, so all instances share them and they outlive any one instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Frontline.ScriptableData;
using Newtonsoft.Json;
using SELVEVIK.XR;
using UnityEngine;
using UnityEngine.Events;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities;
using Frontline.ScriptableData.Events;
using  Frontline.ScriptableData.Variables;
using  SELVEVIK.Data;
using  SELVEVIK.Static;
using  SELVEVIK.RuntimeManagment.VR;
using Microsoft.MixedReality.Toolkit.Input;
using SELVEVIK.Tools;

/// <summary>
/// Makes Awake, OnEnable and Start run before scripts with the default order, so the static placer
/// and camera references are set early.
/// </summary>
[DefaultExecutionOrder(-200)]
public class ObjectTrackingHelper : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, not Awake, so it is still null while other objects run their Awake.
    /// </summary>
    public static ObjectTrackingHelper Instance;

    /// <summary>
    /// Interval for ProcessPose: at 0.8 seconds and 60 frames per second, the pose check runs about
    /// every 49th frame.
    /// </summary>
    private float UpdatPoseEveryXSeconds = 0.8f;
    public GameObject HoloLensTrackerGameObj = null;
    public GameObject XRTrackerGameobj = null;

    public GameObject ARCameraManagerGameobj = null;
    public bool IsObjectDetectionInit = false;
    public bool IsObjectDetectionActive = false;

    public GameObject TrackingManagerGameObj;
    public GameObject TrackingConfigurationRefGameObj;
    public GameObject ARObjectPlacer;

    public GameObject WorldAnchor;
    private string ActiveAnchorName = "";

    public UnityEvent OnStartEvent;

    public GameObject InitCameraHolder;
    public GameObject VLTrackingCameraRef;
    public Camera MainCameraRef;
    /// <summary>
    /// Frame time accumulated since the last pose check.
    /// </summary>
    float UpdatePoseCounter = 0f;

    public static bool IsTracking = false;
    public static bool SayPreviousModelFound = true;
    public static bool WasModelPlaced = false;

    public bool RequiresTuorial = false; 
    
    public static GameObject PlacementTutorial;
    public static GameObject PlacementTutorialHand;

    public GameObject AnchorFoundHolder = null;

    public bool DoUseAnchor = false;

    public bool IsUseAnchorDialogOpen = false;

    public static bool IsPlacmentFirstTime = false;

    private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportOpen;
    [SerializeField] private ScriptableVariable<bool> isProcessingVideoRemoteSupportVariable;
    [SerializeField] private ScriptableEventInvoker<bool> requestToggleVideoCallEvent;
    [SerializeField] private ScriptableVariable<bool> isPlacementTutorialActive;
    [SerializeField] private ScriptableVariable<bool> requiresPlacementTutorial;
    [SerializeField] private ScriptableVariable<List<SELVEVIK.Data.ObjectTarget.ObjectTargetItem>> objectTargetItemList;
    private ScriptableVariable<string> digitalTwinId;
    private ScriptableVariable<Transform> mainModelTransform;
    private ScriptableVariable<Node> activeProcedureNode;
    public static SELVEVIK.Tools.PointerToObject PointerToObject;
    /// <summary>
    /// Set when placement switched off the remote-support video, so OnTrackerStopped knows to
    /// switch it back on.
    /// </summary>
    public static bool WasRemoteSupportCameraOn = false;
    
    public bool PasueOnInit = false;
    public bool WasPaused = false;
    private bool TrackerRunning = false;
    
    public UnityEventBool OnLoadingTrackingService = new UnityEventBool();
    public static UnityEventBool OnLoadingTrackingServiceStatic = new UnityEventBool();
    public static UnityEvent OnTutorialDoneStatic = new UnityEvent();


    public void LateUpdate()
    {
        ProcessPose();
    }

    void ProcessPose()
    {
        UpdatePoseCounter += Time.deltaTime;
        // The time must be strictly greater than the interval, so at exactly 0.8 seconds it still
        // returns. The counter is then reset to zero rather than reduced, so any excess time is
        // dropped.
        if (UpdatePoseCounter <= UpdatPoseEveryXSeconds)
        {
            return;
        }

        UpdatePoseCounter = 0f;

        // Adjusts the holder only while detection is active, the active manager exists but is not
        // yet tracking, it asks for upright objects, and a holder exists; the short-circuit order
        // keeps the later checks from reading a missing manager.
        if (IsObjectDetectionActive && ObjectTrackingManager.ActiveObjectTrackingManager && !ObjectTrackingManager.ActiveObjectTrackingManager.tracking && ObjectTrackingManager.ActiveObjectTrackingManager.KeepObjectFacingUp && InitCameraHolder)
        {
            // Keeps the holder's world yaw, takes the main camera's world pitch and sets roll to
            // zero.
            Vector3 target = InitCameraHolder.transform.eulerAngles;

            target.x = MainCameraRef.transform.eulerAngles.x;
            target.z = 0;
            // The 0.1-degree tolerance compares the holder's local pitch with the target, so
            // nothing is written when the pitch is already close.
            if (Mathf.Abs(InitCameraHolder.transform.localEulerAngles.x - target.x) > 0.1f)
            {
                InitCameraHolder.transform.localEulerAngles = target;
            }
        }
        
    }

    private void Awake()
    {
        if (!MainCameraRef)
        {             
            MainCameraRef = CameraCache.Main;
        }

        // Looks up the shared variables by name; OnEnable needs isProcedureOpen to be set here,
        // and Awake runs before OnEnable.
        GlobalScriptableData.TryToGetScriptableVariable("Is Procedure Open Variable", out isProcedureOpen);
        GlobalScriptableData.TryToGetScriptableVariable("Active Digital Twin Id", out digitalTwinId);
        GlobalScriptableData.TryToGetScriptableVariable("Main Model Transform", out mainModelTransform);
        GlobalScriptableData.TryToGetScriptableVariable("Active Procedure Node", out activeProcedureNode);

        RequiresTuorial = true;
        WasRemoteSupportCameraOn = false;

        // Static event subscription; OnDestroy removes it so that a destroyed helper is not
        // called.
        ObjectTrackingManager.OnStartedTracking += HideLoadingTrackingUI;
    }

    public void OnTutorialDone()
    {
        // Stores the completion time under a fixed PlayerPrefs key, in the format that
        // Functions.DateToString produces.
        PlayerPrefs.SetString("LastPlacementTutorial", Functions.DateToString(System.DateTime.Now));
                
        // Clearing this flag also ends the wait loop in StartTrackingIE.
        RequiresTuorial = false;
        OnTutorialDoneStatic?.Invoke();
        RuntimeXrManager.IsInTutorial = false;
    }

    public void SetContent()
    {

    }

    public void VerifyRefs()
    {
        VerifyObjectPlacer();
    }

    public IEnumerator SetDifferentTrackingIe()
    {
        yield return new WaitForEndOfFrame();
    }

    public void OnClosedDialogEvent(Microsoft.MixedReality.Toolkit.UI.DialogResult State)
    {
        IsUseAnchorDialogOpen = false;

        // Only a Yes result turns anchor use on; every other dialog result turns it off.
        if (State.Result == Microsoft.MixedReality.Toolkit.UI.DialogButtonType.Yes)
        {
            DoUseAnchor = true;
        }
        else
        {
            DoUseAnchor = false;
        }
    }

    public void StartTracking()
    {
        
    }
    
    public static void HideAllTutorialAssets()
    {
        if (PlacementTutorial)
        {
            PlacementTutorial.SetActive(false);
        }

        if (PlacementTutorialHand)
        {
            PlacementTutorialHand.SetActive(false);
        }
    }

    public void OnPlacementTutorialPhase1Complete()
    {
        // Phase one is always hidden; if there is no hand asset, the tutorial finishes at once
        // instead of moving to phase two.
        PlacementTutorial.SetActive(false);

        if (PlacementTutorialHand)
        {
            PlacementTutorialHand?.SetActive(true);
            SystemAudioManager.Stop();

            string extra = "";
            // With auto placement, a leading sentence is added to the spoken instructions.
            if (ObjectTrackingManager.ActiveObjectTrackingManager.DoAutoPlace)
            {
                extra = "The Digital twin is set to be placed automatically,";
            }

            SystemAudioManager.Say(extra + " To manually place the digital twin , Use your left hand and press place or say a Place Model voice command");
        }
        else
        {
            OnTutorialDone();
        }
    }

    /// <summary>
    /// Each yield waits out one condition in turn, so the loading UI is raised only after popups
    /// and any tutorial have finished.
    /// </summary>
    IEnumerator StartTrackingIE()
    {
        RequiresTuorial = false;

        // Dirty fix to make sure the holder is up longer so we can get the dims 
        if (requiresPlacementTutorial == null || !requiresPlacementTutorial.Value)
        {
            yield return new WaitForSeconds(1f);
        }

        Debug.Log(" check AnchorRef ");

        // If a popup is open, waits until it closes and then one more second; with no popup there
        // is no extra delay.
        if (PopupDialogManager.IsPopupOpen)
        {
            while (PopupDialogManager.IsPopupOpen)
            {
                yield return null;
            }

            yield return new WaitForSeconds(1f);
        }

        Debug.Log("Lets Start Object placment ");
        // The built-in tutorial runs only when RequiresTuorial is set, a tutorial object exists
        // and the target item list is empty.
        if (RequiresTuorial && PlacementTutorial && objectTargetItemList.Value.Count == 0)
        {
            GlobalAudioPlayer.Instance.PlaySound("Match Outline", gameObject, false);

            Debug.Log("Starting Object Placement");
            PlacementTutorial.SetActive(true);
            PlacementTutorialHand?.SetActive(false);

            RuntimeXrManager.IsInTutorial = true;
            // A failure while updating placement info is logged and does not stop the tutorial.
            try
            {
                if (ObjectTrackingManager.ActiveObjectTrackingManager)
                    ObjectTrackingManager.ActiveObjectTrackingManager.UpdatePlacementInfo();

            }
            catch (Exception ex)
            {
                Debug.LogError("Failed to put images" + ex);
            }

            // Polls each frame until RequiresTuorial is cleared, for example by OnTutorialDone.
            while (RequiresTuorial)
            {
                yield return null;
            }

            SystemAudioManager.Stop();

            CloudTTSManager.Instance.SetAudioState(false);
            PlacementTutorial.SetActive(false);
            PlacementTutorialHand?.SetActive(false);
            OnTutorialDone();
        }
        
        // The asset's own bool conversion guards against a missing reference before Value is read.
        if (requiresPlacementTutorial && requiresPlacementTutorial.Value)
        {
            //Wait for tutorial segment to load (by SceneRoot->OnSegmentLoaded)
            isPlacementTutorialActive.SetValueWithValidation(true);
            
            //Wait for tutorial segment to finish (external)
            yield return new WaitUntil(() => !requiresPlacementTutorial.Value);

            //Wait for tutorial segment to unload (by SceneRoot->OnSegmentUnload)
            yield return new WaitUntil(() => !isPlacementTutorialActive.Value);
        }

        // Raises both the instance event and the static event; HideLoadingTrackingUI lowers them
        // once tracking starts.
        OnLoadingTrackingService.Invoke(true);
        OnLoadingTrackingServiceStatic?.Invoke(true);

        // Remote-support video is switched off here and switched back on by OnTrackerStopped.
        HandleRemoteSupportCamera();

        yield return new WaitForSeconds(1f);
    }

    private bool ShouldCheckForPreviousAnchor()
    {
        // Order matters: AnchorFoundHolder, SceneRoot.Instance and the active manager are checked
        // before IsBaseTarget, which reads them without null checks of its own.
        return AnchorFoundHolder && SceneRoot.Instance && SceneRoot.Instance.DoAddSpatialAnchor && ObjectTrackingManager.ActiveObjectTrackingManager && IsBaseTarget() && !IsArNode();
    }

    private bool IsArNode()
    {
        Node activeArNode = activeProcedureNode.Value;
        // When there is no active node, it does not count as an AR node.
        return activeArNode != null && activeArNode.IsObjectTargetOrLegacyObjectTargetNode;
    }

    private bool IsBaseTarget()
    {
        // A base target is a manager rooted at either the main model or the scene root.
        return ObjectTrackingManager.ActiveObjectTrackingManager.RootTransform == mainModelTransform.Value || ObjectTrackingManager.ActiveObjectTrackingManager.RootTransform == SceneRoot.Instance.transform;
    }

    private void HandleRemoteSupportCamera()
    {
        // Acts only when remote support is open and video is being processed; otherwise
        // WasRemoteSupportCameraOn keeps its value.
        if (!isRemoteSupportOpen.Value || !isProcessingVideoRemoteSupportVariable.Value)
        {
            return;
        }

        requestToggleVideoCallEvent.Invoke(false);
        WasRemoteSupportCameraOn = true;
    }

    public void HideLoadingTrackingUI()
    {
        OnLoadingTrackingService.Invoke(false);
        OnLoadingTrackingServiceStatic?.Invoke(false);
    }
    
    private void OnTrackerStopped()
    {
        if (WasRemoteSupportCameraOn)
        {
            // Reactivate the sharing  camera if needed
            requestToggleVideoCallEvent.Invoke(true);
            WasRemoteSupportCameraOn = false;
        }

        TrackerRunning = false;
    }
    private void OnTrackerRunning()
    {
        TrackerRunning = true;
        // Pauses only once per instance, three seconds after the tracker first runs; the Invoke
        // string must match the PauseTracking method name.
        if (PasueOnInit && !WasPaused)
        {
            WasPaused = true;
            Invoke("PauseTracking", 3.0f);
        }

        GlobalAudioPlayer.Instance.PlaySound("Match Outline", gameObject, false);
    }

    public void PauseTracking()
    {
        
    }

    public void StopTracking()
    {
        // Logs the previous IsTracking value before clearing the shared static flag.
        Debug.LogError("StopTracking IsTracking =" + IsTracking);
        IsTracking = false;

    }

    public void Start()
    {
        Instance = this;
        
        // VerifyRefs repeats this call; the second pass finds the placer already there and only
        // reapplies its name and static reference.
        VerifyObjectPlacer();

        RuntimeXrManager.OnHardReset += OnHardReset;
        RuntimeXrManager.HideTutorialAssets += HideAllTutorialAssets;

        VerifyRefs();
        SetContent();

        // Only the first helper that has a tracking camera sets the shared init camera; later
        // helpers leave it as it is.
        if (VLTrackingCameraRef && !ObjectTrackingManager.InitCameraRef)
        {
            ObjectTrackingManager.InitCameraRef = VLTrackingCameraRef;
        }
    }

    /// <summary>
    /// Verify that ObjectPlacer is created and has correct names
    /// </summary>
    private void VerifyObjectPlacer()
    {
        if (!ARObjectPlacer)
        {
            // Created at the world origin with no rotation and unit scale.
            ARObjectPlacer = new GameObject("ObjectARPlacer");
            ARObjectPlacer.transform.position = Vector3.zero;
            ARObjectPlacer.transform.eulerAngles = Vector3.zero;
            ARObjectPlacer.transform.localScale = Vector3.one;
        }

        // Also runs for placers assigned in the Inspector, so the name is always the same.
        ARObjectPlacer.name = "ObjectARPlacer";
        ObjectTrackingManager.ARPlacer = ARObjectPlacer;
    }

    public void OnEnable()
    {
        // Subscribed on each enable and removed in OnDisable, so a disabled helper ignores
        // procedure changes.
        isProcedureOpen.OnValueChanged += ResetObjectTrackingMangers;
    }

    private void OnDisable()
    {
        isProcedureOpen.OnValueChanged -= ResetObjectTrackingMangers;
    }
    /// <summary>
    /// The new state value is ignored: on any change, sub-object tracking is turned off for
    /// non-main managers and a main manager becomes active.
    /// </summary>
    void ResetObjectTrackingMangers(bool state)
    {
        ObjectTrackingManager newMainTracker = null;
        Debug.Log(" SetSubObjectTrackingState ResetObjectTrackingMangers  name: " + name);

        // Walks the list backwards, so with several main trackers the one at the lowest index
        // wins; for example, [A main, B, C main] ends with A active. With no main tracker, the
        // active manager becomes null.
        for (int i = SELVEVIK.Static.ApplicationConfig.AllObjectTrackingManagers.Count - 1; i >= 0; i--)
        {
            ObjectTrackingManager item = SELVEVIK.Static.ApplicationConfig.AllObjectTrackingManagers[i];

            if (item == null)
            {
                continue;
            }

            if (item.IsMainTracker)
            {
                newMainTracker = item;
                continue;
            }

            item.SetSubObjectTrackingState(false);
        }

        ObjectTrackingManager.ActiveObjectTrackingManager = newMainTracker;
    }

    public void OnDestroy()
    {
        // Removes the static subscriptions made in Awake and Start.
        RuntimeXrManager.OnHardReset -= OnHardReset;
        RuntimeXrManager.HideTutorialAssets -= HideAllTutorialAssets;
        
        ObjectTrackingManager.OnStartedTracking -= HideLoadingTrackingUI;
    }

    public void OnHardReset()
    {
    }
}
