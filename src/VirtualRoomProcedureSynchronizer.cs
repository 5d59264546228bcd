/*
 * Keeps a procedure walkthrough in step between the host and the other participants of a virtual
 * room. On the host, handlers subscribed in Init react to changes of the shared scriptable
 * variables (open procedure, active node, animation playing, camera lock, text-to-speech) and send
 * state, init, project and video messages through the room's socket manager. On other
 * participants, public entry points such as LoadProjectData, OnVirtualRoomData, OnPauseState,
 * OnVideoData and OnInitData apply what the host sent, reloading the procedure first when its
 * identifier differs. A ScriptableObject cannot run coroutines, so every coroutine is started and
 * stopped on the VirtualRoomManager instance and tracked in Option fields. Init must run before
 * use and Cleanup undoes its subscriptions.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.ExtensionFuncs;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using SELVEVIK.VirtualRooms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds both the host and the participant role; manager.isHost decides which branch each handler
/// takes.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObjects/Virtual Room Procedure Synchronizer", fileName = "VirtualRoomProcedureSynchronizer")]
public class VirtualRoomProcedureSynchronizer : ScriptableObject
{
  [SerializeField]
  private ScriptableVariable<bool> isTTSActive;
  [SerializeField]
  private ScriptableVariable<CloudTTSManager.TTSState> ttsState;
  [SerializeField]
  private ScriptableEventListener<bool> onPlayTTSClickedListener;
  [SerializeField]
  private ScriptableEventInvoker<bool> onPlayTTSClickedInvoker;
  /// <summary>
  /// Procedures keyed by ProcedureIdentifier, as LoadProjectData builds it.
  /// </summary>
  [SerializeField]
  private ScriptableVariable<Dictionary<string, Procedure>> projectItems;
  [SerializeField]
  private ScriptableVariable<Node> activeProcedureNode;
  /// <summary>
  /// Read as the delta field of every state and video message.
  /// </summary>
  [SerializeField]
  private ScriptableVariable<float> activeProcedureNodeTime;
  [SerializeField]
  private ScriptableVariable<Procedure> activeProcedure;
  [SerializeField]
  private ScriptableVariable<bool> isProcedureOpen;
  [SerializeField]
  private ScriptableVariable<bool> isProcedureAnimationPlaying;
  /// <summary>
  /// Only the first element is used, through cameraManager.
  /// </summary>
  [SerializeField]
  private ScriptableVariable<List<camera>> cameras;
  [SerializeField]
  private ScriptableVariable<bool> isCameraLocked;
  /// <summary>
  /// Invoked on a participant when the host resumes playback.
  /// </summary>
  [SerializeField]
  private ScriptableEventInvoker playActiveNodeStepEvent;
  /// <summary>
  /// Identifier of the procedure being synced; while null or empty SendVirtualRoomStateData sends
  /// nothing.
  /// </summary>
  private string currentIdentifier;
  /// <summary>
  /// Filled by the host and sent with each state and video message; on a participant SetMediaState
  /// replaces it with the received object.
  /// </summary>
  public MediaState MediaState = new MediaState();
  /// <summary>
  /// One-shot option choice: sent with the next room state and cleared right after.
  /// </summary>
  private int? nodeOptionsChoice;
  /// <summary>
  /// Node identifiers in play order; its count is what participants compare to decide whether to
  /// jump to the host's position.
  /// </summary>
  private List<string> playedNodes = new List<string>();
  /// <summary>
  /// Filled only from received host data, so it can be shorter than playedNodes; IsNodePlayedByBack
  /// range-checks its index.
  /// </summary>
  private List<bool> playedNodesIsBack = new List<bool>();
  /// <summary>
  /// Count of confirmations per node identifier; replaced with an empty map at each procedure end.
  /// </summary>
  private Dictionary<string, int> confirmedPopups = new Dictionary<string, int>();
  /// <summary>
  /// Set once a procedure has started (host) or room data has been applied (participant); gates
  /// state sends and the follow-host UI calls.
  /// </summary>
  private bool ProcedureWasLoaded;
  /// <summary>
  /// True between ReloadProcedure and the next procedure start, LoadProcedure with an empty
  /// identifier, or ClearData; blocks sends and new loads meanwhile.
  /// </summary>
  private bool reloading;
  private bool isPaused;
  /// <summary>
  /// Set by SetVideoState after one seek and reset by OnVideoData, so each received slider value
  /// seeks at most once.
  /// </summary>
  public bool sliderChanged;
  /// <summary>
  /// Set by LoadProcedure; run and cleared on the next procedure open.
  /// </summary>
  private UnityAction CallOnceProcedureOpened;
  /// <summary>
  /// Set by ReloadProcedure to load the new procedure later; cleared by EndProcedure.
  /// </summary>
  private Action CallOnceProcedureDeactivated;
  /// <summary>
  /// Handles of coroutines running on the manager; StopCoroutine below stops one and clears its
  /// handle.
  /// </summary>
  private Option<Coroutine> loadVirtualRoomStateDataCoroutine = (Option<Coroutine>) Option.None;
  private Option<Coroutine> updateVideoCoroutine = (Option<Coroutine>) Option.None;
  private Option<Coroutine> sendVideoDataCoroutine = (Option<Coroutine>) Option.None;
  public bool loadingProcedure { get; private set; }
  /// <summary>
  /// Null when no VirtualRoomManager instance exists.
  /// </summary>
  private VirtualRoomManager manager
  {
    get
    {
      return VirtualRoomManager.HasInstance ? VirtualRoomManager.Instance : null;
    }
  }
  private VirtualRoomSocketManager socketManager
  {
    get
    {
      return this.manager.sockMan;
    }
  }
  private Vector2? positionBeforeProcedure { get; set; }
  private Quaternion? rotationBeforeProcedure { get; set; }
  /// <summary>
  /// Camera state captured on procedure open and restored on end; empty means nothing is saved.
  /// </summary>
  private (Vector3, Vector3, float)? savedCamPos { get; set; }
  /// <summary>
  /// First entry of the cameras list; SendInitData and Initialize read and move it.
  /// </summary>
  private SELVEVIK.RuntimeManagment.camera cameraManager
  {
    get
    {
      return this.cameras.Value[0];
    }
  }
  /// <summary>
  /// Whether this participant follows the host camera or roams freely; set by OnInitData and
  /// OnStateChanged.
  /// </summary>
  private ProcedureSyncState State { get; set; }
  /// <summary>
  /// Init message from the host, kept until room data has been loaded, then applied once by
  /// Initialize.
  /// </summary>
  private VirtualRoomInitData initData { get; set; }

  /// <summary>
  /// Resets runtime state, processes the current project items, then subscribes the change
  /// handlers; Cleanup and OnDestroy undo these subscriptions.
  /// </summary>
  public void Init()
  {
    // Subscribes to the TTS play-click event; only Cleanup removes this subscription.
    this.onPlayTTSClickedListener += new System.Action<bool>(this.OnSpeechToTextToggled);
    this.nodeOptionsChoice = new int?();
    this.ProcedureWasLoaded = false;
    this.currentIdentifier = null;
    this.reloading = false;
    this.StopCoroutine(ref this.loadVirtualRoomStateDataCoroutine);
    this.StopCoroutine(ref this.updateVideoCoroutine);
    this.StopCoroutine(ref this.sendVideoDataCoroutine);
    this.isPaused = false;
    this.sliderChanged = false;
    this.initData = null;
    // Processes the items present now; later replacements reach the same method through the
    // projectItems subscription below.
    this.InitAllNodesData(this.projectItems.Value);
    this.isTTSActive.OnValueChanged += new System.Action<bool>(this.OnTTSActiveChanged);
    this.projectItems.OnValueChanged += new System.Action<System.Collections.Generic.Dictionary<string, SELVEVIK.Data.Procedure>>(this.InitAllNodesData);
    this.isProcedureOpen.OnValueChanged += new System.Action<bool>(this.OnProcedureStateChanged);
    this.activeProcedureNode.OnValueChanged += new System.Action<SELVEVIK.Data.Node>(this.OnNodeChanged);
    this.isProcedureAnimationPlaying.OnValueChanged += new System.Action<bool>(this.OnAnimationPlayingChanged);
    this.isCameraLocked.OnValueChanged += new System.Action<bool>(this.OnCameraStateChanged);
    this.ClearData();
  }

  /// <summary>
  /// Removes the variable subscriptions made in Init so the assets stop calling into a destroyed
  /// object.
  /// </summary>
  private void OnDestroy()
  {
    this.activeProcedureNode.OnValueChanged -= new System.Action<SELVEVIK.Data.Node>(this.OnNodeChanged);
    this.isTTSActive.OnValueChanged -= new System.Action<bool>(this.OnTTSActiveChanged);
    this.projectItems.OnValueChanged -= new System.Action<System.Collections.Generic.Dictionary<string, SELVEVIK.Data.Procedure>>(this.InitAllNodesData);
    this.isProcedureOpen.OnValueChanged -= new System.Action<bool>(this.OnProcedureStateChanged);
    this.isProcedureAnimationPlaying.OnValueChanged -= new System.Action<bool>(this.OnAnimationPlayingChanged);
    this.isCameraLocked.OnValueChanged -= new System.Action<bool>(this.OnCameraStateChanged);
  }

  /// <summary>
  /// Reacts to isProcedureOpen: opening saves the camera, starts syncing and runs the one-shot open
  /// callback; closing ends syncing.
  /// </summary>
  private void OnProcedureStateChanged(bool isOpen)
  {
    if (isOpen)
    {
      // Saved before OnProcedureStart so the view from before the procedure can be restored on
      // end.
      this.SaveCamStartPosition();
      this.OnProcedureStart();
      // Runs after OnProcedureStart; the callback clears itself, so it fires once per
      // LoadProcedure.
      UnityAction onceProcedureOpened = this.CallOnceProcedureOpened;
      if (onceProcedureOpened == null)
        return;
      onceProcedureOpened();
    }
    else
      this.OnProcedureEnd();
  }

  /// <summary>
  /// Host only: calls ProcessNodeData on every nested node of every procedure.
  /// </summary>
  private void InitAllNodesData(Dictionary<string, Procedure> projectItems)
  {
    if (!this.manager.isHost)
      return;
    foreach (Procedure procedure in projectItems.Values)
    {
      foreach (SELVEVIK.Data.Node nestedNode in procedure.NestedNodes)
        nestedNode.ProcessNodeData();
    }
  }

  /// <summary>
  /// Unsubscribes what Init subscribed, including the TTS listener that OnDestroy leaves, then
  /// clears runtime data.
  /// </summary>
  public void Cleanup()
  {
    this.onPlayTTSClickedListener -= new System.Action<bool>(this.OnSpeechToTextToggled);
    this.isTTSActive.OnValueChanged -= new System.Action<bool>(this.OnTTSActiveChanged);
    this.projectItems.OnValueChanged -= new System.Action<System.Collections.Generic.Dictionary<string, SELVEVIK.Data.Procedure>>(this.InitAllNodesData);
    this.ClearProcedureRuntimeManagerEvents();
    this.ClearData();
  }

  private void ClearProcedureRuntimeManagerEvents()
  {
    this.activeProcedureNode.OnValueChanged -= new System.Action<SELVEVIK.Data.Node>(this.OnNodeChanged);
    this.isCameraLocked.OnValueChanged -= new System.Action<bool>(this.OnCameraStateChanged);
    this.isProcedureOpen.OnValueChanged -= new System.Action<bool>(this.OnProcedureStateChanged);
    this.isProcedureAnimationPlaying.OnValueChanged -= new System.Action<bool>(this.OnAnimationPlayingChanged);
  }

  /// <summary>
  /// Host only: forwards the loaded sprite to the other participants.
  /// </summary>
  private void OnInputImageLoaded(Sprite sprite)
  {
    if (!this.manager.isHost)
      return;
    Debug.Log("Send Input Image", this.manager);
    this.socketManager.SendInputImage(sprite);
  }

  public void LoadInputImage(Sprite sprite)
  {
  }

  /// <summary>
  /// Called when a new host is set; both video loops stop, and only if the new host is this socket
  /// does the sending loop start here.
  /// </summary>
  public void OnSetHost(string userId)
  {
    this.StopCoroutine(ref this.sendVideoDataCoroutine);
    this.StopCoroutine(ref this.updateVideoCoroutine);
    if (!(userId == this.socketManager.sockId))
      return;
    this.sendVideoDataCoroutine = (Option<Coroutine>) this.manager.StartCoroutine(this.SendVideoDataCoroutine());
  }

  /// <summary>
  /// Host handing over to another user: stops sending video state and starts applying received
  /// video state instead. Null or own id does nothing.
  /// </summary>
  public void OnSendSetHost(string userId)
  {
    if (!this.manager.isHost || !(userId != null) || !(userId != this.socketManager.sockId))
      return;
    this.StopCoroutine(ref this.sendVideoDataCoroutine);
    this.StopCoroutine(ref this.updateVideoCoroutine);
    this.updateVideoCoroutine = (Option<Coroutine>) this.manager.StartCoroutine(this.SetVideoState());
  }

  /// <summary>
  /// Resets the played-node history, identifier and loading flags and stops any pending room-data
  /// load.
  /// </summary>
  private void ClearData()
  {
    this.playedNodes.Clear();
    this.playedNodesIsBack.Clear();
    this.currentIdentifier = null;
    this.loadingProcedure = false;
    this.reloading = false;
    this.StopCoroutine(ref this.loadVirtualRoomStateDataCoroutine);
  }

  /// <summary>
  /// Host only: records the TTS setting and play state and sends a forced state update.
  /// </summary>
  private void OnSpeechToTextToggled(bool state)
  {
    if (!VirtualRoomManager.IsVirtualRoomRunning() || !this.manager.isHost)
      return;
    this.MediaState.UseTextToSpeech = this.isTTSActive.Value;
    this.MediaState.IsTTSPlaying = state;
    this.SendVirtualRoomStateData(true, false);
  }

  /// <summary>
  /// Host only: the play flag comes from the current ttsState, not from the event.
  /// </summary>
  private void OnTTSActiveChanged(bool isTTSActive)
  {
    if (!VirtualRoomManager.IsVirtualRoomRunning() || !this.manager.isHost)
      return;
    this.MediaState.UseTextToSpeech = isTTSActive;
    this.MediaState.IsTTSPlaying = this.isTTSPlaying;
    this.SendVirtualRoomStateData(true, false);
  }

  /// <summary>
  /// Keeps the first capture; a second open before a restore does not overwrite it.
  /// </summary>
  private void SaveCamStartPosition()
  {
    if (this.savedCamPos.HasValue)
      return;
    this.savedCamPos = new (Vector3, Vector3, float)?(RuntimeSceneManager.Instance.MainCamera.GetState());
  }

  /// <summary>
  /// Clears the saved state after restoring, so the next open captures afresh.
  /// </summary>
  private void LoadCamStartPosition()
  {
    if (!this.savedCamPos.HasValue)
      return;
    RuntimeSceneManager.Instance.MainCamera.RestoreState(this.savedCamPos.Value);
    this.savedCamPos = new (Vector3, Vector3, float)?();
  }

  /// <summary>
  /// On the host, announces the procedure (custom interactions, init data, procedure) and starts
  /// the one-second video loop; on a participant, clears load flags and starts applying video
  /// state.
  /// </summary>
  private void OnProcedureStart()
  {
    if (!VirtualRoomManager.IsVirtualRoomRunning())
      return;
    this.manager.resetAfterFollowEnded = false;
    if (this.manager.isHost)
    {
      this.isPaused = false;
      this.currentIdentifier = this.activeProcedure.Value?.ProcedureIdentifier;
      this.SendCustomInteractions();
      this.SendInitData();
      this.socketManager.SendProcedure();
      this.sendVideoDataCoroutine = (Option<Coroutine>) this.manager.StartCoroutine(this.SendVideoDataCoroutine());
      // Only on the first start after the flag was cleared does the host switch on the follow-host
      // UI.
      if (!this.ProcedureWasLoaded)
        this.manager.UIMan.VTRProcedureFollowHostIsOn();
      // The host always runs the procedure with the camera attached.
      if (!this.isCameraLocked.Value)
      {
        SingletonMonoBehavior<VirtualRoomUIPermissions>.Instance.AttachCamera();
        this.isCameraLocked.Value = true;
      }
    }
    else
    {
      this.reloading = false;
      this.loadingProcedure = false;
      this.updateVideoCoroutine = (Option<Coroutine>) this.manager.StartCoroutine(this.SetVideoState());
    }
    // Set for both roles so later state messages are allowed.
    this.ProcedureWasLoaded = true;
  }

  /// <summary>
  /// Resets every ZeroStateManager in the scene, then on the host stops all loops, restores the
  /// camera and tells others the procedure ended.
  /// </summary>
  private void OnProcedureEnd()
  {
    if (!VirtualRoomManager.IsVirtualRoomRunning())
      return;
    foreach (ZeroStateManager zeroStateManager in this.manager.gameObject.FindObjectsOfType<ZeroStateManager>())
      zeroStateManager.ResetState();
    this.manager.resetAfterFollowEnded = true;
    if (this.ProcedureWasLoaded)
      this.manager.UIMan.VTRProcedureStopFollowHostIsOn();
    // A host that never started a procedure sends no end message.
    if (this.manager.isHost && this.ProcedureWasLoaded)
    {
      this.ClearData();
      this.LoadCamStartPosition();
      Debug.Log("Send Procedure End", this.manager);
      this.StopCoroutine(ref this.sendVideoDataCoroutine);
      this.StopCoroutine(ref this.updateVideoCoroutine);
      this.StopCoroutine(ref this.loadVirtualRoomStateDataCoroutine);
      this.socketManager.SendProcedureEnd();
    }
    // Confirmations are reset for both roles, as is the video-apply loop.
    this.confirmedPopups = new Dictionary<string, int>();
    this.StopCoroutine(ref this.updateVideoCoroutine);
  }

  /// <summary>
  /// Pause state is the inverse of playing.
  /// </summary>
  private void OnAnimationPlayingChanged(bool isPlaying)
  {
    this.SendPauseState(!isPlaying);
  }

  /// <summary>
  /// Host only. Example: animation stops, state is true, a forced full state goes out with IsPaused
  /// true; animation starts, state is false, only a ProcedurePauseStateData with IsPaused false is
  /// sent.
  /// </summary>
  private void SendPauseState(bool state)
  {
    if (!VirtualRoomManager.IsVirtualRoomRunning() || !this.manager.isHost)
      return;
    this.isPaused = state;
    if (state)
    {
      this.SendVirtualRoomStateData(true, false);
    }
    else
    {
      Debug.Log("Send Pause State", this.manager);
      this.socketManager.SendPauseState(new ProcedurePauseStateData()
      {
        IsPaused = false
      });
    }
  }

  /// <summary>
  /// Host only: appends the node to the history and sends the room state one frame later rather
  /// than inside the change callback.
  /// </summary>
  private void OnNodeChanged(SELVEVIK.Data.Node node)
  {
    if (!VirtualRoomManager.IsVirtualRoomRunning() || !this.manager.isHost)
      return;
    this.playedNodes.Add(node.Identifier);
    SELVEVIK.Tools.Functions.instance.CallInXFrames(() => this.SendVirtualRoomStateData(), 1);
  }

  /// <summary>
  /// Host only: tells participants the procedure camera was attached or detached.
  /// </summary>
  private void OnCameraStateChanged(bool procedureCameraIsAttached)
  {
    if (!VirtualRoomManager.IsVirtualRoomRunning() || !this.manager.isHost)
      return;
    Debug.Log("Send Camera Attachment Toggle", this.manager);
    this.socketManager.SendProcedureCameraAttachedToggle(procedureCameraIsAttached);
  }

  /// <summary>
  /// Participants that follow the host copy its camera lock; free-roaming ones and the host ignore
  /// it.
  /// </summary>
  public void OnHostToggleProcedureCamera(bool state)
  {
    if (this.manager.isHost || this.State != ProcedureSyncState.AttachToHost)
      return;
    Debug.Log(string.Format("Host toggle camera to state: {0}. Sync with host.", state), this.manager);
    this.isCameraLocked.Value = state;
  }

  /// <summary>
  /// Host only: brings a newly joined user up to date.
  /// </summary>
  public void OnUserJoined(string userId)
  {
    if (!this.manager.isHost)
      return;
    Debug.Log("Send Room Data (On User Joined)", this.manager);
    // Project data first so the user knows the procedures, then init and custom interactions, and
    // last the room state with popups flagged for confirmation.
    SELVEVIK.Tools.Functions.instance.CallSequence(1, new Action(this.SendProjectData), new Action(this.SendInitData), new Action(this.SendCustomInteractions), () => this.SendVirtualRoomStateData(false, true));
  }

  private void SendCustomInteractions()
  {
    if (ApplicationConfig.LoadedProcedure.customInteractionsData == null)
      return;
    this.manager.sockMan.SendCustomInteractionsData(ApplicationConfig.LoadedProcedure.customInteractionsData);
  }

  /// <summary>
  /// Sends the camera lock and camera position for participants to apply in Initialize.
  /// </summary>
  private void SendInitData()
  {
    // Distance is the negated local z of the main camera, e.g. a localPosition.z of -5 sends 5.
    VirtualRoomInitData data = new VirtualRoomInitData()
    {
      IsProcedureCameraAttached = this.isCameraLocked.Value,
      CameraManagerLocation = new SerializedTransform(this.cameraManager.transform, true, false),
      CameraDistance = -this.cameraManager.MainCamera.transform.localPosition.z
    };
    Debug.Log("Send Init Data", this.manager);
    this.socketManager.SendInitData(data);
  }

  /// <summary>
  /// Participant only: true stops the animation, false replays the active node step.
  /// </summary>
  public void OnPauseState(bool state)
  {
    if (this.manager.isHost)
      return;
    Debug.Log(!state ? "Host played the procedure. Sync with host" : "Host paused the procedure. Sync with host", this.manager);
    if (state)
      this.isProcedureAnimationPlaying.Value = false;
    else
      this.playActiveNodeStepEvent.Invoke();
  }

  /// <summary>
  /// Unlike the other senders it does not check isHost; it is skipped while loading or before any
  /// procedure was loaded.
  /// </summary>
  public void OnMediaStateChanged()
  {
    if (!VirtualRoomManager.IsVirtualRoomRunning() || !this.ProcedureWasLoaded || (this.loadingProcedure || this.reloading))
      return;
    this.SendVirtualRoomStateData(true, false);
    // After 10 frames the one-shot flags are cleared so later messages do not repeat them.
    Functions.instance.CallInXFrames(() =>
    {
      this.MediaState.IsWarningOkPressed = false;
      this.MediaState.IsAttachmentChanged = false;
      this.MediaState.IsPDFMaximized = false;
    }, 10);
  }

  /// <summary>
  /// Host only: stores the video values and sends them at once, outside the one-second loop.
  /// </summary>
  public void OnVideoStateChanged(bool isVideoPlaying, bool isVideoMute, float sliderDelta)
  {
    if (!VirtualRoomManager.IsVirtualRoomRunning() || !this.manager.isHost)
      return;
    this.MediaState.IsVideoPlaying = isVideoPlaying;
    this.MediaState.IsVideoMute = isVideoMute;
    this.MediaState.VideoSliderDelta = sliderDelta;
    this.SendVideoData();
  }

  /// <summary>
  /// Runs until stopped: every second, if the active node has any video file, sends video data.
  /// </summary>
  private IEnumerator SendVideoDataCoroutine()
  {
    VirtualRoomProcedureSynchronizer syncObject = this;
    WaitForSeconds wait = new WaitForSeconds(1f);
    while (true)
    {
      if (syncObject.activeProcedureNode.Value != null && syncObject.activeProcedureNode.Value.NodeMediaFilesRefs.Any<FileSchema>(file => file.FileType == fileTypeEnum.video))
        syncObject.SendVideoData();
      yield return wait;
    }
  }

  /// <summary>
  /// Same content as a room state but never forced and without popup or choice data.
  /// </summary>
  private void SendVideoData()
  {
    VirtualRoomStateData data = new VirtualRoomStateData()
    {
      ProcedureIdentifier = this.currentIdentifier,
      mode = ProcedureModsManager.ActiveMod,
      PlayedNodes = this.playedNodes,
      PlayedNodesIsBack = this.playedNodesIsBack,
      delta = this.activeProcedureNodeTime.Value,
      sendTime = DateTime.Now,
      IsPaused = this.isPaused,
      ForceUpdate = false,
      MediaState = this.MediaState
    };
    this.socketManager.SendVideoData(data);
  }

  /// <summary>
  /// Collects the callback each node returns from PrepareToSyncInVirtualRoom into one delegate,
  /// starting from an empty action.
  /// </summary>
  private Action PrepareProjectItemsToSend()
  {
    Action callback = () => {};
    this.projectItems.Value.Values.ForEach<SELVEVIK.Data.Procedure>(procedure => procedure.NestedNodes.ForEach(node => callback += node.PrepareToSyncInVirtualRoom()));
    return callback;
  }

  /// <summary>
  /// Prepares every node, sends all procedures with the project key, then runs the combined node
  /// callbacks.
  /// </summary>
  private void SendProjectData()
  {
    Action callback = this.PrepareProjectItemsToSend();
    ProjectData projectData = new ProjectData()
    {
      ProjectProcedures = this.projectItems.Value.Values.ToList<SELVEVIK.Data.Procedure>(),
      ProjectKey = SELVEVIK.Static.ApplicationConfig.ProjectKey
    };
    Debug.Log(string.Format("Send Project Data. ProjectProcedures count: {0}", this.projectItems.Value.Count), this.manager);
    this.socketManager.SendProjectData(projectData);
    // The callbacks run only after the data was handed to the socket manager.
    if (callback == null)
      return;
    callback();
  }

  /// <summary>
  /// Stored until the next SendVirtualRoomStateData call.
  /// </summary>
  public void ChoseOption(int choice)
  {
    this.nodeOptionsChoice = new int?(choice);
  }

  /// <summary>
  /// Sends nothing without an identifier, before a procedure was loaded, or while loading or
  /// reloading.
  /// </summary>
  private void SendVirtualRoomStateData(bool forceUpdate = false, bool needToConfirmPopups = false)
  {
    if (string.IsNullOrEmpty(this.currentIdentifier) || !this.ProcedureWasLoaded || (this.loadingProcedure || this.reloading))
      return;
    VirtualRoomStateData data = new VirtualRoomStateData()
    {
      ProcedureIdentifier = this.currentIdentifier,
      mode = ProcedureModsManager.ActiveMod,
      PlayedNodes = this.playedNodes,
      PlayedNodesIsBack = this.playedNodesIsBack,
      ConfirmedWarningPopups = this.confirmedPopups,
      delta = this.activeProcedureNodeTime.Value,
      sendTime = DateTime.Now,
      IsPaused = this.isPaused,
      ForceUpdate = forceUpdate,
      MediaState = this.MediaState,
      NeedToConfirmPopups = needToConfirmPopups,
      NodeOptionsChoice = this.nodeOptionsChoice
    };
    Debug.Log("Send Room State Data", this.manager);
    this.socketManager.SendVirtualRoomState(data);
    // Cleared after sending so a choice is displayed by participants only once.
    this.nodeOptionsChoice = new int?();
  }

  /// <summary>
  /// Participant only: adopts the host's procedures and project key, then rebuilds the procedure
  /// list one frame later.
  /// </summary>
  public void LoadProjectData(ProjectData data)
  {
    if (this.manager.isHost)
      return;
    if (data == null)
      return;
    Debug.Log(string.Format("Load project data that was sent by host. ProjectProcedures Count: {0}", data.ProjectProcedures), this.manager);
    SELVEVIK.Static.ApplicationConfig.ProjectProcedures = data.ProjectProcedures;
    SELVEVIK.Static.ApplicationConfig.RuntimeProjectRef = data.ProjectKey;
    // ToDictionary throws if two procedures share an identifier.
    this.projectItems.Value = data.ProjectProcedures.ToDictionary<SELVEVIK.Data.Procedure, string, SELVEVIK.Data.Procedure>(p => p.ProcedureIdentifier, p => p);
    SELVEVIK.Tools.Functions.instance.CallInXFrames(() =>
    {
      if (!(this.manager.procedurePanel != null))
        return;
      this.manager.procedurePanel.InitProcedureList();
    }, 1);
  }

  /// <summary>
  /// An empty identifier only clears reloading; otherwise the named procedure is flattened and
  /// marked as loading until its open callback runs.
  /// </summary>
  public void LoadProcedure(string procedureIdentifier, ThreeDProceduresMod mode)
  {
    if (string.IsNullOrEmpty(procedureIdentifier))
    {
      this.reloading = false;
    }
    else
    {
      Debug.Log("Loading Procedure", this.manager);
      this.currentIdentifier = procedureIdentifier;
      // An identifier not in projectItems leaves loadingProcedure unchanged and sets no callback.
      this.projectItems.Value.LookUp<string, SELVEVIK.Data.Procedure>(procedureIdentifier).Do<SELVEVIK.Data.Procedure>(procedure =>
      {
        this.LoadProcedureRecursively(procedure);
        // Loading stays true until the procedure opens and CallOnceProcedureOpened clears it.
        this.loadingProcedure = procedure != null;
        if (!this.loadingProcedure)
          return;
        ProcedureModsManager.ActiveMod = mode;
        // The open callback processes the nodes, including those just merged in, then removes
        // itself.
        this.CallOnceProcedureOpened = () =>
        {
          procedure.NestedNodes.ForEach(n => n.ProcessNodeData());
          this.loadingProcedure = false;
          this.CallOnceProcedureOpened = null;
        };
      });
    }
  }

  /// <summary>
  /// Appends nodes of referenced inner procedures to targetProcedure.NestedNodes, in place,
  /// skipping identifiers already present. Example: A has [a1, a2 referring to B], B has [b1, b2];
  /// A becomes [a1, a2, b1, b2], and a second load adds nothing.
  /// </summary>
  private void LoadProcedureRecursively(SELVEVIK.Data.Procedure targetProcedure, SELVEVIK.Data.Procedure current = null, List<string> identifiers = null)
  {
    if (targetProcedure == null)
      return;
    if (current == null)
      current = targetProcedure;
    // The list is rebuilt from the target on each call, including nodes added so far.
    if (identifiers == null)
      identifiers = targetProcedure.NestedNodes.Select<SELVEVIK.Data.Node, string>(node => node.Identifier).ToList<string>();
    for (int index = 0; index < current.NestedNodes.Count; ++index)
    {
      // At the top level current is the target itself, so nothing is added there; only inner
      // procedures contribute.
      if (!identifiers.Contains(current.NestedNodes[index].Identifier))
      {
        targetProcedure.NestedNodes.Add(current.NestedNodes[index]);
        identifiers.Add(current.NestedNodes[index].Identifier);
      }
      // Any visited node with an inner reference is followed, including nodes appended to the
      // target during this loop.
      if (!string.IsNullOrEmpty(current.NestedNodes[index].InnerProcedureRef))
        this.projectItems.Value.LookUp<string, SELVEVIK.Data.Procedure>(current.NestedNodes[index].InnerProcedureRef).Do<SELVEVIK.Data.Procedure>(procedure => this.LoadProcedureRecursively(targetProcedure, procedure));
    }
  }

  /// <summary>
  /// One frame later drops both one-shot callbacks, stops any pending load, restores the camera and
  /// clears data.
  /// </summary>
  public void EndProcedure()
  {
    SELVEVIK.Tools.Functions.instance.CallInXFrames(() =>
    {
      Debug.Log("Procedure End", this.manager);
      if (this.CallOnceProcedureDeactivated != null)
        this.CallOnceProcedureDeactivated = null;
      if (this.CallOnceProcedureOpened != null)
        this.CallOnceProcedureOpened = null;
      this.StopCoroutine(ref this.loadVirtualRoomStateDataCoroutine);
      this.LoadCamStartPosition();
      this.ClearData();
    }, 1);
  }

  /// <summary>
  /// Participant only: starts a coroutine that applies the host's state.
  /// </summary>
  public void OnVirtualRoomData(VirtualRoomStateData data)
  {
    if (this.manager.isHost)
      return;
    // Once settled, a forced update stops and clears the held load so the newer data is the one
    // applied.
    if (!this.loadingProcedure && !this.reloading && (this.ProcedureWasLoaded && data.ForceUpdate))
      this.StopCoroutine(ref this.loadVirtualRoomStateDataCoroutine);
    // The start action passed to Reduce stores the new coroutine's handle in the same option.
    this.loadVirtualRoomStateDataCoroutine.Reduce(() =>
    {
      Debug.Log("Start Load Room Data", this.manager);
      this.loadVirtualRoomStateDataCoroutine = (Option<Coroutine>) this.manager.StartCoroutine(this.OnVirtualRoomDataCoroutine(data));
    });
  }

  /// <summary>
  /// Waits until the right procedure is loaded, then applies position, popups, media state and
  /// choice in that order.
  /// </summary>
  private IEnumerator OnVirtualRoomDataCoroutine(VirtualRoomStateData data)
  {
    VirtualRoomProcedureSynchronizer syncObject = this;
    Debug.Log("Loading Room Data");
    // May trigger a reload first when the identifier differs.
    yield return syncObject.WaitForLoadingOrReloading(data);
    syncObject.SyncProcedurePosition(data);
    if (data.NeedToConfirmPopups)
      syncObject.FakeConfirmPopups(data);
    syncObject.SetMediaState(data.MediaState);
    syncObject.DisplayChoice(data.NodeOptionsChoice);
    syncObject.ProcedureWasLoaded = true;
    // Releases the handle so the next message can start a new load.
    syncObject.StopCoroutine(ref syncObject.loadVirtualRoomStateDataCoroutine);
    // Pending init data is applied only after the first complete load.
    if (syncObject.initData != null)
      syncObject.Initialize(data.senderId);
  }

  /// <summary>
  /// A follower of a host whose camera is detached follows the host; any other case stops following
  /// and moves the camera to the host's saved place.
  /// </summary>
  private void Initialize(string hostId)
  {
    if (!this.initData.IsProcedureCameraAttached && this.State == ProcedureSyncState.AttachToHost)
    {
      this.manager.OnFollowRequest(hostId, true, false);
    }
    else
    {
      this.manager.OnFollowRequest(null, false, true);
      this.cameraManager.MoveToLocation(this.initData.CameraManagerLocation.position.getVector(), this.initData.CameraManagerLocation.euler.getVector(), this.initData.CameraDistance);
    }
    // Cleared so the init message is applied once; OnInitData then accepts the next one.
    this.initData = null;
  }

  /// <summary>
  /// Shows the host's option choice if one was sent.
  /// </summary>
  private void DisplayChoice(int? choice)
  {
    if (!choice.HasValue)
      return;
    SingletonMonoBehavior<VirtualRoomUIPermissions>.Instance.DisplayOptionChoice(choice.Value);
  }

  private void FakeConfirmPopups(VirtualRoomStateData data)
  {
    foreach (string key in data.ConfirmedWarningPopups.Keys)
    {
    }
  }

  /// <summary>
  /// Triggers a reload when idle and the local identifier is null or differs, then waits until both
  /// loading flags are false.
  /// </summary>
  private IEnumerator WaitForLoadingOrReloading(VirtualRoomStateData data)
  {
    if (!this.loadingProcedure && !this.reloading && (this.currentIdentifier == null || !(this.currentIdentifier == data.ProcedureIdentifier)))
      this.ReloadProcedure(data.ProcedureIdentifier, data.mode);
    yield return new WaitWhile(() => this.reloading || this.loadingProcedure);
  }

  /// <summary>
  /// Ignores messages with no played nodes, including their pause flag.
  /// </summary>
  private void SyncProcedurePosition(VirtualRoomStateData data)
  {
    if (data.PlayedNodes == null || data.PlayedNodes.Count <= 0)
      return;
    // Only a different count adopts the host's history lists and steps to the last node.
    if (this.playedNodes.Count != data.PlayedNodes.Count)
    {
      this.playedNodes = data.PlayedNodes;
      this.playedNodesIsBack = data.PlayedNodesIsBack;
      this.StepToLastNode(data.delta);
    }
    if (!data.IsPaused)
      return;
    this.isProcedureAnimationPlaying.Value = false;
  }

  /// <summary>
  /// True only while the TTS state is Play.
  /// </summary>
  private bool isTTSPlaying
  {
    get
    {
      return this.ttsState.Value == CloudTTSManager.TTSState.Play;
    }
  }

  /// <summary>
  /// Takes the host's media state wholesale, then applies TTS and attachment.
  /// </summary>
  private void SetMediaState(MediaState state)
  {
    this.MediaState = state;
    // The TTS variable is written only when it differs.
    if (this.MediaState.UseTextToSpeech != this.isTTSActive.Value)
      this.isTTSActive.Value = this.MediaState.UseTextToSpeech;
    // Replays the host's TTS play state on this client.
    this.onPlayTTSClickedInvoker.Invoke(state.IsTTSPlaying);
    if (this.MediaState.IsWarningOkPressed)
      this.MediaState.IsWarningOkPressed = false;
    // The attachment flag is cleared once applied so it is handled once per message.
    if (!this.MediaState.IsAttachmentChanged)
      return;
    this.MediaState.IsAttachmentChanged = false;
    SingletonMonoBehavior<VirtualRoomUIPermissions>.Instance.SetAttachment(this.MediaState.ActiveAttachment);
  }

  /// <summary>
  /// Participant loop: every 0.1 seconds applies play, pause and mute, and seeks when the local
  /// position drifts by more than 0.09. Example: local 0.50, host 0.62, drift 0.12, seek once; host
  /// 0.55, drift 0.05, no seek.
  /// </summary>
  private IEnumerator SetVideoState()
  {
    VirtualRoomProcedureSynchronizer syncObject = this;
    WaitForSeconds wait = new WaitForSeconds(0.1f);
    while (true)
    {
      // Any exception inside a tick is caught and ignored, and the loop continues on the next
      // tick.
      try
      {
        if (syncObject.MediaState.IsVideoPlaying)
          SingletonMonoBehavior<VirtualRoomUIPermissions>.Instance.PlayVideo();
        else
          SingletonMonoBehavior<VirtualRoomUIPermissions>.Instance.PauseVideo();
        SingletonMonoBehavior<VirtualRoomUIPermissions>.Instance.SetMuteVideo(syncObject.MediaState.IsVideoMute);
        if (!syncObject.sliderChanged && (double) Math.Abs(SingletonMonoBehavior<VirtualRoomUIPermissions>.Instance.VideoDelta - syncObject.MediaState.VideoSliderDelta) > 0.0900000035762787)
        {
          SingletonMonoBehavior<VirtualRoomUIPermissions>.Instance.SetVideoDelta(syncObject.MediaState.VideoSliderDelta);
          syncObject.sliderChanged = true;
        }
      }
      catch (Exception)
      {
      }
      yield return wait;
    }
  }

  private void StepToLastNode(float lastDelta)
  {
    for (int i = 0; i < this.playedNodes.Count - 1; ++i)
      this.IsNodePlayedByBack(i);
    this.IsNodePlayedByBack(this.playedNodes.Count - 1);
  }

  /// <summary>
  /// Returns the back flag for index i only when 0 &lt; i &lt; playedNodesIsBack.Count; index 0 and
  /// out-of-range indices give false. Example: [false, true] gives true for 1 and false for 0 and
  /// 2.
  /// </summary>
  private bool IsNodePlayedByBack(int i)
  {
    if (i > 0 && i < this.playedNodesIsBack.Count)
      return this.playedNodesIsBack[i];
    return false;
  }

  /// <summary>
  /// Ignored while a reload is already pending; otherwise defers LoadProcedure into
  /// CallOnceProcedureDeactivated.
  /// </summary>
  public void ReloadProcedure(string identifier, ThreeDProceduresMod mode)
  {
    if (this.reloading)
      return;
    this.reloading = true;
    this.CallOnceProcedureDeactivated = () =>
    {
      this.LoadProcedure(identifier, mode);
      this.CallOnceProcedureDeactivated = null;
    };
    // Clearing the identifier blocks state sends until LoadProcedure sets it again.
    this.currentIdentifier = null;
    Debug.Log("Reloading Procedure", this.manager);
  }

  /// <summary>
  /// Participant only: stores the host's video values for SetVideoState.
  /// </summary>
  public void OnVideoData(bool isVideoPlaying, bool isVideoMute, float sliderDelta)
  {
    if (this.manager.isHost)
      return;
    this.MediaState.IsVideoPlaying = isVideoPlaying;
    this.MediaState.IsVideoMute = isVideoMute;
    this.MediaState.VideoSliderDelta = sliderDelta;
    // Lets SetVideoState seek once for this new slider value.
    this.sliderChanged = false;
  }

  /// <summary>
  /// Host only; also does nothing when no manager exists.
  /// </summary>
  public void SetSliderDelta(float delta)
  {
    if (!(this.manager != null) || !this.manager.isHost)
      return;
    this.MediaState.VideoSliderDelta = delta;
  }

  /// <summary>
  /// Counts a confirmation for the active node, e.g. two confirmations on one node give 2.
  /// </summary>
  public void ConfirmPopup()
  {
    string identifier = this.activeProcedureNode.Value.Identifier;
    if (this.confirmedPopups.ContainsKey(identifier))
      this.confirmedPopups[identifier]++;
    else
      this.confirmedPopups[identifier] = 1;
  }

  /// <summary>
  /// Ignored when the state is unchanged or a procedure is loading or reloading.
  /// </summary>
  public void OnStateChanged(ProcedureSyncState newState, bool isCameraAttached)
  {
    if (this.State == newState || this.loadingProcedure || this.reloading)
      return;
    this.State = newState;
    this.isCameraLocked.Value = isCameraAttached;
  }

  /// <summary>
  /// Keeps only the first init message until Initialize clears it; State follows whether the
  /// manager is attached to the host.
  /// </summary>
  public void OnInitData(VirtualRoomInitData data)
  {
    if (this.initData != null)
      return;
    Debug.Log("Init data", this.manager);
    this.State = !this.manager.IsAttachedToHost ? ProcedureSyncState.FreeRoam : ProcedureSyncState.AttachToHost;
    this.initData = data;
  }

  /// <summary>
  /// Coroutines run on the manager, so they must be stopped there; the option is then reset so
  /// callers see no running coroutine.
  /// </summary>
  private void StopCoroutine(ref Option<Coroutine> option)
  {
    option.Do<Coroutine>(c => this.manager.StopCoroutine(c));
    option = (Option<Coroutine>) (Coroutine) null;
  }
}
