/*
 * Runs the AR app's session-level behaviour. It swaps the Mixed Reality Toolkit profile between
 * hand and controller input, speaks a greeting after start-up, and reacts when tracking returns.
 * Its main job is moving the remote support content between its default holder and a small side
 * panel during a meeting. Update checks the meeting, digital twin and main UI state every frame
 * and calls SetRemoteSupportSideState, which reparents the content, switches the static
 * ActiveMainMenuControl and rewires the remote support ObjectManipulators so they move and flag
 * that menu. Awake collects those manipulators before Start publishes the instance and dialog
 * prefabs and applies the defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using Microsoft.MixedReality.Toolkit;
using Microsoft.MixedReality.Toolkit.Input;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities;
using static MultiLanguage;
using RTLTMPro;
using UnityEngine;
using UnityEngine.Events;
using MaterialUI;
using UnityEngine.UI;

/// <summary>
/// Controll general App actions
/// </summary>
public class ArStandaloneAppManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, not Awake, so it stays null for other scripts' Awake calls and for
    /// anything that runs before this object's Start.
    /// </summary>
    public static ArStandaloneAppManager Instance;

    /// <summary>
    /// TrackingReturnProcess reads this after each of its waits, and a false value at any check
    /// ends that process early.
    /// </summary>
    public bool isTracking = true;

    public bool isHandsActive = true;

    public GameObject XRDialogPrefab;
    public GameObject XRDialogPrefabNear;

    public TaskListAdapter TaskListAdapter;

    public Transform InitialRemoteSupportHolder;
    public Transform RemoteSupportContent;
    public Transform RemoteSupportAttachPoint;
    public MainMenuControl RemoteSupportSideMenuControl;

    public MainMenuControl MainMenuControl;
    public static MainMenuControl ActiveMainMenuControl;

    /// <summary>
    /// Filled by GetManipulatorsFromContent, which appends without clearing, so each further call
    /// adds the found manipulators again.
    /// </summary>
    public List<ObjectManipulator> AllRemoteSupportObjectManipulators = new List<ObjectManipulator>();


    /// <summary>
    /// True while the content sits in the side panel; Update compares against it so the side state
    /// is only changed on a transition.
    /// </summary>
    public bool IsRemoteSupprtSidePanel;

    public bool RemoveGazeProvider;

    #region event
    public static UnityEventBool OnTrackingLost = new UnityEventBool();
    public static UnityEvent OnInputChange = new UnityEvent();
    #endregion
    #region Static fields

    #endregion

    #region Fields
    #endregion
    #region Properties
    #endregion

    #region profile
    public MixedRealityToolkitConfigurationProfile HandsProfile;
    public MixedRealityToolkitConfigurationProfile ControllerProfile;
    #endregion

    #region scriptable variables
    [SerializeField]
    private ScriptableVariable<List<RemoteViewHolder>> remoteSupportVideos;
    [SerializeField]
    private ScriptableVariable<bool> isRemoteSupportOpen;
    [SerializeField]
    private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField]
    private ScriptableVariable<Transform> remoteSupportSmallTransform;
    [SerializeField]
    private Frontline.ScriptableData.Events.ScriptableEventListener showDeviceIdEvent;
    [SerializeField]
    private ScriptableVariable<bool> isXrMainUiVisible;
    #endregion
    #region UnityEvents

    public UnityEvent OnRemoteSplitStart;
    public UnityEvent OnRemoteSplitEnd;
    #endregion

    #region PublicMethods

    #endregion
    #region PrivateMethods
    public void ToggleHandsProfile()
    {

        SetIsHandsProfile(!isHandsActive);
    }
    /// <summary>
    /// The flag is set every time, but the toolkit profile is replaced and OnInputChange raised
    /// only when the chosen profile differs from the active one; calling with true twice raises the
    /// event at most once.
    /// </summary>
    public void SetIsHandsProfile(bool State)
    {
        isHandsActive = State;

        MixedRealityToolkitConfigurationProfile profileToSet = State ? HandsProfile : ControllerProfile;
        if (MixedRealityToolkit.Instance.ActiveProfile != profileToSet)
        {
            MixedRealityToolkit.Instance.ActiveProfile = profileToSet;
            OnInputChange?.Invoke();
        }
    }
    public void ShowDeviceId()
    {
        ToastManager.Show("Device Number is :" + Singleton<RemoteConnectionManager>.Instance.DeviceGUID, 20f);
    }
    /// <summary>
    /// Collecting the manipulators here, before Start's SetDefaults, means UpdateManipulators
    /// already has the list filled when it first loops over it.
    /// </summary>
    private void Awake()
    {
        showDeviceIdEvent += ShowDeviceId;
        GetManipulatorsFromContent();
    }
    private void OnDestroy()
    {
        showDeviceIdEvent -= ShowDeviceId;
    }
    /// <summary>
    /// A dialog prefab is copied into the static fields only when it is assigned, so an empty field
    /// leaves the statics with whatever they held. The two-second wait delays the greeting and the
    /// gaze change.
    /// </summary>
    IEnumerator Start()
    {
        Instance = this;

        if (XRDialogPrefab)
        {
            Functions.XRDialogPrefabFar = XRDialogPrefab;
            PopupDialogManager.XRDialogPrefabFar = XRDialogPrefab;
        }
        if (XRDialogPrefabNear)
        {
            Functions.XRDialogPrefabNear = XRDialogPrefabNear;
            PopupDialogManager.XRDialogPrefabNear = XRDialogPrefabNear;
        }

        SetDefaults();

        yield return new WaitForSeconds(2f);


        #region Say Hi

        // Each of the three greeting parts stays empty when its condition fails, so a skipped name
        // still leaves the surrounding words in the spoken text.
        string userName = "";
        if (CheckIfSayName(ApplicationConfig.ActiveUser.Name))
            userName = ApplicationConfig.ActiveUser.Name;

        string tasks = "";
        // With a null TaskListAdapter the lifted comparison is false, so no task count is spoken.
        if (TaskListAdapter?.AllTasks.Count > 0)
            tasks = string.Format("There are {0} open tasks ,", TaskListAdapter.AllTasks.Count);

        string Procedure = "";
        // Both branches below produce the same "loading" text from the procedure name.
        if (ApplicationConfig.ActiveProcedure != null && !ApplicationConfig.ActiveProcedure.ProcedureName.IsNullOrEmpty())
        {

            if (SELVEVIK.Static.ApplicationConfig.ActiveProcedure != null && !SELVEVIK.Static.ApplicationConfig.ActiveProcedure.ProcedureName.IsNullOrEmpty())
                Procedure = "loading " + SELVEVIK.Static.ApplicationConfig.ActiveProcedure.ProcedureName;
            else
                Procedure = "loading " + ApplicationConfig.ActiveProcedure.ProcedureName;

        }

        SystemAudioManager.Say(SELVEVIK.Tools.Functions.ParseText(" Hi " + userName + ", good #TOD. " + tasks + " " + Procedure + " "));
        #endregion
        ActiveMainMenuControl = MainMenuControl;
        #region IfRemoveGaze
        if (RemoveGazeProvider)
        {
            var gaze = CameraCache.Main.GetComponent<GazeProvider>();

            if (gaze)
            {
                gaze.enabled = false;

            }
        }
        #endregion
    }

    public void OnApplicationPause(bool pauseStatus) { }

    /// <summary>
    /// Starts at most one reconnect coroutine at a time, and only after a model was placed and a
    /// tracking manager is active; the flag blocks further starts until the process clears it.
    /// </summary>
    public void OnTrackingReturned()
    {
        if (ObjectTrackingManager.WasModelPlaced && ObjectTrackingManager.ActiveObjectTrackingManager && !IsTrackingReconnectProcess)
        {
            IsTrackingReconnectProcess = true;

            StartCoroutine(TrackingReturnProcess());
        }
    }
    private bool IsTrackingReconnectProcess;
    /// <summary>
    /// Works in three timed stages: 1 s, then unlock menus, 2 s, then speak, 2 s, then reset
    /// SayPreviousModelFound. After each wait it rechecks isTracking. Every exit path clears
    /// IsTrackingReconnectProcess so OnTrackingReturned can start the process again.
    /// </summary>
    public IEnumerator TrackingReturnProcess()
    {
        //wait XR Stabalize

        yield return new WaitForSeconds(1f);

        if (!isTracking)
        {
            IsTrackingReconnectProcess = false;
            yield break;
        }

        MainMenuControl.UnlockAllActiveMenusStatic();

        yield return new WaitForSeconds(2f);

        if (!isTracking)
        {
            IsTrackingReconnectProcess = false;
            yield break;
        }


        CloudTTSManager.Instance.SayText("Anchoring lost. One of the reasons for this could be insufficient lighting. Please try to re-anchor If there is any issue with the holograms anchoring");
        yield return new WaitForSeconds(2f);


        if (!isTracking)
        {
            IsTrackingReconnectProcess = false;
            yield break;
        }

        ObjectTrackingHelper.SayPreviousModelFound = false;


        IsTrackingReconnectProcess = false;
    }

    /// <summary>
    /// ActiveMainMenuControl is switched before the rewiring loops because they read it for
    /// HostTransform. The listeners are lambdas that read the static field when a manipulation
    /// happens, so a later switch also redirects them.
    /// </summary>
    public void SetRemoteSupportSideState(bool state)
    {

        {

            if (state)
            {

                #region RSSIDE
                // With worldPositionStays false the content keeps its local pose and takes on the
                // new parent's space.
                RemoteSupportContent.transform.SetParent(remoteSupportSmallTransform.Value, false);

                if (isDigitalTwinOpen.Value)
                {
                    // With the digital twin open, the side menu is placed 1.5 units in front of
                    // the camera and turned to face it.
                    RemoteSupportSideMenuControl.transform.position = CameraCache.Main.transform.position + CameraCache.Main.transform.forward * 1.5f;
                    RemoteSupportSideMenuControl.transform.LookAt(CameraCache.Main.transform.position);
                }
                else
                {
                    RemoteSupportSideMenuControl.transform.position = RemoteSupportAttachPoint.position;
                    RemoteSupportSideMenuControl.transform.eulerAngles = RemoteSupportAttachPoint.eulerAngles;
                }

                ActiveMainMenuControl = RemoteSupportSideMenuControl;
                OnRemoteSplitStart?.Invoke();
                #endregion
            }
            else
            {
                #region DefualtBack
                RemoteSupportContent.transform.SetParent(InitialRemoteSupportHolder, false);
                ActiveMainMenuControl = MainMenuControl;
                OnRemoteSplitEnd?.Invoke();
                #endregion

            }
        }
        // Flattens every RemoteViewHolder's ObjectManipulatorRef collection into one sequence.
        foreach (var om in remoteSupportVideos.Value.SelectMany(remoteView => remoteView.ObjectManipulatorRef))
        {
            om.HostTransform = ActiveMainMenuControl.transform;

            // Clearing first keeps repeated calls from stacking listeners, but it also drops any
            // listeners other code added to these events.
            om.OnManipulationStarted.RemoveAllListeners();

            om.OnManipulationStarted.AddListener((x) => ActiveMainMenuControl.SetIsManipulatedState(true, true));

            om.OnManipulationEnded.RemoveAllListeners();
            om.OnManipulationEnded.AddListener((x) => ActiveMainMenuControl.SetIsManipulatedState(false));
        }
        UpdateManipulators();

        // Set last, so Update only sees the new state after the rewiring is done.
        IsRemoteSupprtSidePanel = state;

    }
    /// <summary>
    /// Wires the manipulators collected from the content the same way as the video manipulators, to
    /// the current ActiveMainMenuControl.
    /// </summary>
    private void UpdateManipulators()
    {
        foreach (var om in AllRemoteSupportObjectManipulators)
        {
            om.HostTransform = ActiveMainMenuControl.transform;

            om.OnManipulationStarted.RemoveAllListeners();

            om.OnManipulationStarted.AddListener((x) => ActiveMainMenuControl.SetIsManipulatedState(true, true));
            om.OnManipulationEnded.RemoveAllListeners();
            om.OnManipulationEnded.AddListener((x) => ActiveMainMenuControl.SetIsManipulatedState(false));
        }
    }

    void SetDefaults()
    {
        ActiveMainMenuControl = MainMenuControl;
        UpdateManipulators();
    }

    [ContextMenu("Get manipulators")]
    public void GetManipulatorsFromContent()
    {
        // Includes inactive children; objects that also carry OwnManipulator are skipped so they
        // keep their own host and listeners.
        var om = RemoteSupportContent.gameObject.GetComponentsInChildren<ObjectManipulator>(true).Where(manipulator => !manipulator.gameObject.TryGetComponent<OwnManipulator>(out var _));

        AllRemoteSupportObjectManipulators.AddRange(om);
    }

    /// <summary>
    /// Only the currently active menu is rescaled, the main menu or the side menu.
    /// </summary>
    public void ResetSize()
    {
        ActiveMainMenuControl.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// Example: in a meeting with the twin closed, the main UI visible and no side panel, the
    /// second branch opens the side panel. Hiding the UI then closes it through the third branch.
    /// Ending the meeting closes it through the fourth. While the twin is open during a meeting,
    /// the first branch catches every frame, so UI visibility is ignored.
    /// </summary>
    private void Update()
    {
        if (isDigitalTwinOpen.Value && Singleton<RemoteConnectionManager>.Instance.IsInMeeting)
        {
            if (!IsRemoteSupprtSidePanel)
            {
                SetRemoteSupportSideState(true);
            }
        }
        else if (Singleton<RemoteConnectionManager>.Instance.IsInMeeting && !IsRemoteSupprtSidePanel && isXrMainUiVisible.Value)
        {
            SetRemoteSupportSideState(true);
        }
        else if (IsRemoteSupprtSidePanel && Singleton<RemoteConnectionManager>.Instance.IsInMeeting && !isXrMainUiVisible.Value)
        {
            SetRemoteSupportSideState(false);
        }
        else if (!Singleton<RemoteConnectionManager>.Instance.IsInMeeting && IsRemoteSupprtSidePanel)
        {
            SetRemoteSupportSideState(false);
        }
    }

    /// <summary>
    /// Acts only with the digital twin closed: it marks remote support open and returns the content
    /// to its default holder. If the main UI is visible during the meeting, the next Update moves
    /// it back to the side.
    /// </summary>
    public void OnJoinCall()
    {
        if (!isDigitalTwinOpen.Value)
        {
            isRemoteSupportOpen.Value = true;
            SetRemoteSupportSideState(false);
        }
    }


    /// <summary>
    /// Case-insensitive substring checks, so "DemoUser" returns false. Guests are never named,
    /// whatever their name.
    /// </summary>
    bool CheckIfSayName(string n)
    {
        if (n.ToLower().Contains("demo"))
            return false;
        if (n.ToLower().Contains("frontline"))
            return false;
        if (n.ToLower().Contains("trial"))
            return false;
        if (ApplicationConfig.IsLoggedAsGuest)
            return false;

        return true;
    }
    #endregion
    #region  toast 

    /// <summary>
    /// Context-menu helper that shows a short dark test toast.
    /// </summary>
    [ContextMenu("Show Toast")]
    public void TestToast()
    {
        ToastManager.Show(" this is a test toast", 2f, new Color(0.2f, 0.2f, 0.2f), Color.white, 16);
    }
    #endregion
}
