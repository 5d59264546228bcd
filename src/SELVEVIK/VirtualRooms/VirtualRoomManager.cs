/*
 * Runs one user's side of a shared virtual room: it creates or joins a room, holds the socket link
 * through the VirtualRoomSocketManager on the same object, and mirrors scene changes between
 * users. Local changes arrive through subscribed events and per-frame transform trackers. They
 * pass through methods ending in Local, which mostly send only when this user is host or has the
 * matching permission, and go out through sockMan. Messages from others come back through the
 * public methods ending in Server, which find their targets by GUID in netObjects. StartRoom must
 * run first, because it sets the scene root, camera, trackers and subscriptions that most other
 * methods use; LeaveRoom undoes that state and deactivates the object. Remote users are kept as
 * VirtualUserRep instances keyed by socket id, and the host role can pass between users, including
 * to a temporary host.
 */
using Frontline.ScriptableData.Variables;
using HighlightPlus;
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Extract;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using static SELVEVIK.Tools.Functions;
using SELVEVIK.UI;
using SELVEVIK.XR;
using MaterialUI;
using Microsoft.MixedReality.Toolkit;
using Microsoft.MixedReality.Toolkit.Input;
using Microsoft.MixedReality.Toolkit.Utilities;
using Siccity.GLTFUtility;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace SELVEVIK.VirtualRooms
{
    /// <summary>
    /// StartRoom looks up the socket manager with TryGetComponent, and this attribute makes Unity
    /// add one whenever this component is added.
    /// </summary>
    [RequireComponent(typeof(VirtualRoomSocketManager))]
    public class VirtualRoomManager : SingletonMonoBehavior<VirtualRoomManager>
    {

        #region private_vars
        /// <summary>
        /// Exclusive upper bound for generated room ids; GenRoomId also derives the zero-padding
        /// width from it.
        /// </summary>
        static int maxRoomId = 99999999;

        public const char RoomCharSeperator = '@';




        /// <summary>
        /// Maps a GameobjectGUID to its InteractableObject so that GUIDs in incoming messages can
        /// be resolved. PopulateInteractables fills it, keeping the first object seen for a GUID
        /// and skipping later duplicates.
        /// </summary>
        Dictionary<string, InteractableObject> netObjects = new Dictionary<string, InteractableObject>();
        /// <summary>
        /// Reverse of netObjects, from object to GUID, filled in the same loop.
        /// </summary>
        Dictionary<InteractableObject, string> netObjectsIds = new Dictionary<InteractableObject, string>();
        /// <summary>
        /// Objects this user moved or reset through extraction; OnStateRequest resends each one's
        /// current transform to a user who just joined, so the newcomer sees the same layout.
        /// </summary>
        HashSet<InteractableObject> changedObjects = new HashSet<InteractableObject>();
        /// <summary>
        /// Remote users keyed by socket id. An entry is added in OnNewUser, and its GameObject is
        /// destroyed on disconnect or when leaving the room.
        /// </summary>
        public Dictionary<string, VirtualUserRep> virtualUsers = new Dictionary<string, VirtualUserRep>();
        /// <summary>
        /// Last highlight color sent for each object GUID; an entry is dropped when its highlight
        /// is removed, and ResetHostLocalData clears all entries.
        /// </summary>
        Dictionary<string, Color> highlights = new Dictionary<string, Color>();

        /// <summary>
        /// Trackers polled every frame in Update; each calls its callback when its transform
        /// changes, and invokeAllTracked fires every callback at once to push the full current
        /// state.
        /// </summary>
        List<VirtualObjectTracker> trackers = new List<VirtualObjectTracker>();

        public VirtualUserRep virtualUserPrefab;
        public GameObject pointerPrefab;

        public VirtualUserPermissions permissions = new VirtualUserPermissions();

        /// <summary>
        /// When true, following another user copies their rotation as well as their position.
        /// </summary>
        bool rotateOnFollow = true;
        /// <summary>
        /// Two separate switches for showing other users, one driven by the UI and one set
        /// internally while following; SetShowOthers shows them only while both are true.
        /// </summary>
        bool internalShowOthers = true, showOthersUI = true;

        public CrossSectionHelper crossSection;

        public bool resetAfterFollowEnded = true;

        public VirtualRoomsUIManager UIMan;
        public DeviceUI mainUI;

        /// <summary>
        /// Pointer marker, created on first use by setPointer and only hidden, never destroyed, by
        /// unSetPointer.
        /// </summary>
        GameObject pointer;
        VirtualUserRep selfUser;

        public VirtualRoomSocketManager sockMan;
        VirtualRoomVRManager vrMan;

        /// <summary>
        /// Set while a remote highlight or hide is applied, so that local callbacks raised by that
        /// change return early instead of sending it back.
        /// </summary>
        bool ignoreHighlightsCb, ignoreIsolateCb;

        SceneRoot root;

        /// <summary>
        /// Tracker for the current camera. Its target is swapped when the AR or VR state changes,
        /// and OnUserChangeLocal reads the user's pose from that target.
        /// </summary>
        VirtualObjectTracker camTracker;

        /// <summary>
        /// Set while a remote reset is applied, so extraction callbacks raised by it are not sent
        /// back.
        /// </summary>
        bool ignoreExtractCb;
        bool isRemoteCrossSectionDragging;

        /// <summary>
        /// Whether this user currently holds the host role; most Local handlers send only while
        /// this is true.
        /// </summary>
        public bool isHost = false;

        /// <summary>
        /// Transform moved directly when following with a camera other than the active scene
        /// camera; it is also the target of camTracker.
        /// </summary>
        Transform currCamGroup;

        public MeasureTool measureToolPrefab;
        MeasureTool measureTool;


        /// <summary>
        /// Captured from isRemoteSupportOpen in Start; when true, StartRoom and LeaveRoom skip the
        /// RemoteConnectionInterface join and leave calls.
        /// </summary>
        bool isRemoteSupportAutoSession;

        /// <summary>
        /// Raised with true at the end of StartRoom and with false in LeaveRoom.
        /// </summary>
        public static event Action<bool> OnRoomStateEvent;
        public static event Action OnRoomCreateErrorEvent;
        /// <summary>
        /// Raised with true when this user becomes host in OnMakeHost, and with false whenever
        /// MakeHost assigns the role, whoever receives it.
        /// </summary>
        public static event Action<bool> OnRoomHostChangeEvent;




        /// <summary>
        /// Socket id of the current host; GetHost returns null while it is empty or not among
        /// virtualUsers.
        /// </summary>
        public string hostId;
        /// <summary>
        /// True when the role was handed over in place of the original host; OnStateRequest gives
        /// the role back when the original host's user rejoins.
        /// </summary>
        public bool isTempHost;
        /// <summary>
        /// Email of the user who first hosted the room. A host sets it in StartRoom; other users
        /// take it from the first OnHostChange that carries one.
        /// </summary>
        public string originalHostUser;

        /// <summary>
        /// Local time this user joined, sent with the new-user message; GetOldestUser compares
        /// these times to pick the next host.
        /// </summary>
        DateTime roomJoinTime;


        /// <summary>
        /// All InteractionModule objects found in Start; OnOperationActionServer matches them by
        /// GameObject name.
        /// </summary>
        public InteractionModule[] interactionsModules;

        /// <summary>
        /// Euler offset in degrees applied to tracked palm rotations before they are sent; it is
        /// used only when no fake hands are assigned.
        /// </summary>
        public Vector3 MRTKHandsOffset = new Vector3(90f, 180f, 180f);

        /// <summary>
        /// XOffset, YOffset and ZOffset form the Euler offset applied to both fake hands'
        /// rotations.
        /// </summary>
        [SerializeField]
        private float XOffset = 90f;
        [SerializeField]
        private float YOffset = 90f;
        [SerializeField]
        private float ZOffset;

        /// <summary>
        /// When both fake hands are assigned, their transforms are sent as the user's hands in
        /// place of tracked palms or controllers.
        /// </summary>
        public GameObject FakeLeftHand;
        public GameObject FakeRightHand;


        /// <summary>
        /// vrTrackersSet stops SetVrTrackers from adding trackers twice; valveVrSet records that
        /// the Valve VR component is ready.
        /// </summary>
        bool vrTrackersSet, valveVrSet;

        [SerializeField]
        VirtualRoomProcedureSynchronizer procedureSynchronizer;
        public VirtualRoomProcedureSynchronizer ProcedureSynchronizer => procedureSynchronizer;

        public const string guestIconId = "guest";

        IMixedRealityHandJointService handJointService;

        public ProjectFileManager procedurePanel;

        /// <summary>
        /// Socket id of the user whose view is copied. It holds this user's own id while this user
        /// asks others to follow it, and null while free.
        /// </summary>
        public string userToFollow { get; private set; }
        /// <summary>
        /// True only while following some other user, not while this user is the one being
        /// followed.
        /// </summary>
        public bool IsAttachedToHost
        {
            get => userToFollow != null && userToFollow != sockMan.sockId;
        }
        public Camera currCam { get; private set; }

        /// <summary>
        /// Enables pointer input in Update and pointer placement on VR hand clicks.
        /// </summary>
        public bool allowPointer { get; set; } = false;

        #endregion


        #region scriptable_vars

        [Header("Data")]
        [SerializeField] private ScriptableVariable<bool> isVirtualRoomRunning;
        [SerializeField] private ScriptableVariable<bool> isVirtualRoomHost;

        [SerializeField] private ScriptableVariable<bool> isRemoteSupportOpen;

        [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
        /// <summary>
        /// Camera-lock flag. While it is set, follow requests are refused, and while a procedure is
        /// open remote moves do not move this camera.
        /// </summary>
        [SerializeField] private ScriptableVariable<bool> isCameraLocked;

        [Header("Events")]

        #region listeners

        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventListener<GeneralVirtualRoomMessage> sendVirtualRoomData;
        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventListener exitDigitalTwinEvent;

        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventListener onMetadataPanelClosed;

        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventInvoker onExplodePartsCloseInvoker;

        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventListener<int, int, bool> onCustomButtonPressedEvent;
        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventInvoker<int, bool> onCustomButtonPressedServerEvent;

        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventListener<int, bool> onDeviceActivatedEvent;
        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventInvoker<int, bool> onDeviceActivatedRemoteEvent;

        #endregion

        #endregion

        /// <summary>
        /// Decides whether to enter a room. A pending remote support room asks the user first, a
        /// room id that is already set starts the room directly, and otherwise the component
        /// deactivates itself.
        /// </summary>
        private void Start()
        {
            procedureSynchronizer.Init();
            UIMan.CloseGui();
            isRemoteSupportAutoSession = isRemoteSupportOpen.Value;

            // On Yes, the support room's id and host flag are copied into ApplicationConfig before
            // StartRoom reads them; on No, this object is deactivated.
            if (!IsVirtualRoomRunning() && isRemoteSupportAutoSession)
            {
                PopupDialogManager.Show("Remote support room detected", "Yes",
                        new UnityEngine.Events.UnityAction<bool, string>((a, b) =>
                        {
                            this.isVirtualRoomRunning.Value = true;
                            this.isVirtualRoomHost.Value = ApplicationConfig.isActiveSupportRoomHost;

                            ApplicationConfig.virtualRoomId = ApplicationConfig.activeSupportRoom.RoomIdentifier;
                            ApplicationConfig.isVirtualRoomHost = ApplicationConfig.isActiveSupportRoomHost;
                            StartRoom();
                        }),
                        "No",
                        new UnityEngine.Events.UnityAction<bool>(a =>
                        {
                            Debug.Log("user choose virtual room to not start. disabling virtual rooms");
                            gameObject.SetActive(false);
                        }), "", "Would you like to connect to the same Virtual Room?", false, false);
            }
            else if (IsVirtualRoomRunning())
            { //are we in a provided virtual room session
                StartRoom();
            }
            else
            {
                Debug.Log("Virtual RoomId not set. disabling virtual rooms");
                gameObject.SetActive(false);
            }

            // Execution continues after a SetActive(false) above, so these subscriptions are made
            // in all three branches.
            RuntimeXrManager.onARStateLate += OnArState;
            RuntimeXrManager.onVRStateLate += OnVRState;

            vrMan = GetComponent<VirtualRoomVRManager>();
            if (vrMan)
            {
                vrMan.OnSetValveComponent += OnValveVR;
            }

            // Leaving the digital twin leaves the room.
            exitDigitalTwinEvent += LeaveRoom;

            interactionsModules = FindObjectsOfType<InteractionModule>();

            handJointService = CoreServices.GetInputSystemDataProvider<IMixedRealityHandJointService>();
        }

        /// <summary>
        /// Called once the Valve VR component is set. It adds VR trackers if a room already runs
        /// and hooks each hand click to place the pointer at that hand's point and send the new
        /// pose. Clicks that hit layer 5, and clicks made while no room runs or pointing is off,
        /// are ignored.
        /// </summary>
        private void OnValveVR()
        {
            valveVrSet = true;
            SetVrTrackersIfNeeded();

            vrMan.valveSystem.OnRightHandClick += new Action<GameObject>(hit =>
            {
                if (hit.layer != 5 && IsVirtualRoomRunning() && allowPointer)
                {
                    setPointer(vrMan.valveSystem.rightHandPoint, Vector3.zero);
                    OnUserChangeLocal();
                }
            });

            vrMan.valveSystem.OnLeftHandClick += new Action<GameObject>(hit =>
            {
                if (hit.layer != 5 && IsVirtualRoomRunning() && allowPointer)
                {
                    setPointer(vrMan.valveSystem.leftHandPoint, Vector3.zero);
                    OnUserChangeLocal();
                }
            });
        }

        /// <summary>
        /// VR trackers need both a ready Valve component and a running room; both OnValveVR and
        /// StartRoom call this, so whichever comes second adds them.
        /// </summary>
        private void SetVrTrackersIfNeeded()
        {
            if (valveVrSet && IsVirtualRoomRunning())
            {
                this.RunNextFrame(SetVrTrackers);
            }
        }

        /// <summary>
        /// Runs cb after the end of the current frame through a coroutine, so it needs this object
        /// to be active.
        /// </summary>
        private void RunNextFrame(Action cb)
        {
            StartCoroutine(RunNextFrameCo(cb));
        }

        private IEnumerator RunNextFrameCo(Action cb)
        {
            yield return new WaitForEndOfFrame();
            cb?.Invoke();

        }



        /// <summary>
        /// Returns a zero-padded random id below maxRoomId. Passed to Mathf.Log10 as a float,
        /// 99999999 becomes 100000000, so the log is 8 and the format is "D8". A draw of 4321 gives
        /// "00004321".
        /// </summary>
        public static string GenRoomId()
        {
            var fmt = "D" + Mathf.Floor(Mathf.Log10(maxRoomId));
            return NextRandomInt(maxRoomId).ToString(fmt);
        }

        /// <summary>
        /// Returns a uniform random int in [0, maxExclusive) from the cryptographic generator;
        /// maxExclusive must be positive, because a zero range makes the modulo throw. Raw values
        /// at or above limit are drawn again to avoid modulo bias. For 99999999, uint.MaxValue %
        /// 99999999 is 94967337, so limit is 4199999958, exactly 42 times the range, and each
        /// result has 42 equally likely raw values.
        /// </summary>
        private static int NextRandomInt(int maxExclusive)
        {
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                var bytes = new byte[4];
                uint range = (uint)maxExclusive;
                uint limit = uint.MaxValue - (uint.MaxValue % range);
                uint value;
                do
                {
                    rng.GetBytes(bytes);
                    value = BitConverter.ToUInt32(bytes, 0);
                } while (value >= limit);
                return (int)(value % range);
            }
        }
        /// <summary>
        /// Posts the room to the server through VirtualRoomNetworkManager, then reports success
        /// with the returned SupportRoomData, or failure with null, through cb.
        /// </summary>
        private void SendRoomData(UnityEngine.Events.UnityAction<bool, SupportRoomData> cb)
        {
            VirtualRoomNetworkManager.sendRoomData().Then(data =>
            {
                Debug.Log("Sent room data to server");
                cb(true, data);
            }).Fail(() =>
            {
                Debug.LogError("Failed to send room data");
                cb(false, null);
            });
        }

        /// <summary>
        /// Starts hosting a room. A null roomId gets a fresh id; when a room already runs, the
        /// existing ApplicationConfig id is kept and roomId is only logged. The host and running
        /// flags are set before the server call and are rolled back, with the id cleared, if
        /// sending fails. IsNewVirtualRoomLoading stays true until StartRoom finishes or the
        /// failure branch runs.
        /// </summary>
        public void CreateRoom(string roomId)
        {
            IsNewVirtualRoomLoading = true;
            if (!IsVirtualRoomRunning())
            {

                if (roomId == null) //if we aren't in old virtual room session
                {
                    roomId = GenRoomId();
                }
                //if we are in old session continue working with it

                ApplicationConfig.virtualRoomId = roomId;

            }
            ApplicationConfig.isVirtualRoomHost = true;
            isVirtualRoomRunning.Value = true;
            isVirtualRoomHost.Value = true;

            Debug.Log("Creating room with ID " + roomId);

            this.SendRoomData((status, data) =>
            {
                if (status)
                {
                    // StartRoom runs before activeSupportRoom is stored, so code inside StartRoom
                    // still sees the previous value.
                    StartRoom();
                    ApplicationConfig.activeSupportRoom = data;
                }
                else
                {
                    ApplicationConfig.virtualRoomId = null;
                    Debug.LogError("Failed to create virtual room on server!");
                    IsNewVirtualRoomLoading = false;
                    isVirtualRoomRunning.Value = false;
                    isVirtualRoomHost.Value = false;
                }
            });

        }

        /// <summary>
        /// Sets up what a running room needs: camera, UI, socket, trackers, event subscriptions and
        /// host state. It reads ApplicationConfig.virtualRoomId and isVirtualRoomHost, so those
        /// must be set first. It also needs at least one scene root, because AllSceneRoots[0]
        /// becomes the reference frame for every transform that is sent.
        /// </summary>
        private void StartRoom()
        {
            // Reactivated first, because Start may have deactivated this object and the coroutines
            // used below need it active.
            gameObject.SetActive(true);

            if (RuntimeSceneManager.Instance != null && RuntimeSceneManager.Instance.ActiveCamera != null)
            {
                Debug.Log("using active");
                Debug.Log(RuntimeSceneManager.Instance.ActiveCamera.gameObject.name);
                currCam = RuntimeSceneManager.Instance.ActiveCamera.MainCamera;
                currCamGroup = currCam.transform;
            }
            else
            {
                Debug.Log("No Active");
            }
            Debug.Log(currCam);

            if (currCam != null && currCam.gameObject != null)
            {
                Debug.Log("**Starting room, currcam: " + currCam.gameObject.name);
            }
            else
            {
                Debug.Log("CURRCAM NULL!!");
            }

            if (UIMan)
            {
                UIMan.OpenGui();
                UIMan.ToggleCanvasGroup(true);

                UIMan.setHostView(ApplicationConfig.isVirtualRoomHost);

                foreach (var t in UIMan.roomIdTxts)
                {
                    t.text = ApplicationConfig.virtualRoomId;
                }
            }

            // After ten frames, the main menu's bottom edge is raised by the bottom panel's height
            // so the two do not overlap.
            if (SceneRefs.instance.mainMenuPC != null)
            {
                Functions.instance.CallInXFrames(() =>
                {
                    var transform = SceneRefs.instance.mainMenuPC.transform as RectTransform;
                    transform.offsetMin = new Vector2(transform.offsetMin.x, SceneRefs.instance.VirtualRoomBottomPanelRect.rect.height);
                }, 10);
            }

            // The socket manager gets a back reference, the numeric room id and a connect call;
            // without it the room has no link.
            if (TryGetComponent<VirtualRoomSocketManager>(out sockMan))
            {
                sockMan.vroomMan = this;
                sockMan.roomId = ApplicationConfig.getVirtualRoomIdNum();
                sockMan.InitiateSocket();
            }
            else
            {
                Debug.LogError("Cannot get socketMan!!");
            }

            // All positions and rotations are sent relative to this root, so users whose scenes
            // are placed differently still agree.
            root = ApplicationConfig.AllSceneRoots[0];

            roomJoinTime = DateTime.Now;

            // Camera moves and root moves both resend the whole user pose.
            camTracker = VirtualObjectTracker.track(currCamGroup, data =>
            {
                OnUserChangeLocal();
            }, false);

            trackers.Add(camTracker);

            trackers.Add(VirtualObjectTracker.track(root.transform, data =>
            {
                OnUserChangeLocal();
            }, false));

            if (UIDataUIManager.Instance != null && UIDataUIManager.Instance.UIData != null && UIDataUIManager.Instance.UIData.SceneData != null)
            {
                if (UIDataUIManager.Instance.UIData.SceneData.MainModel)
                {

                    // Unlike the other trackers, the main model's tracker is created with true,
                    // and its changes go out through OnMainObjChangedLocal.
                    trackers.Add(VirtualObjectTracker.track(UIDataUIManager.Instance.UIData.SceneData.MainModel.transform, data =>
                    {
                        OnMainObjChangedLocal();
                    }, true));
                }
            }

            // Cross-section tracking and drag listeners are set up only if the helper is active
            // when the room starts.
            if (crossSection)
            {
                if (crossSection.gameObject.activeSelf)
                {
                    trackers.Add(VirtualObjectTracker.track(crossSection.crossSection.transform, data =>
                    {
                        OnCrossSectionChangedLocal();
                    }, false));

                    crossSection.CrossSectionDragEvent.AddListener(OnCrossSectionDragLocal);
                    crossSection.CrossSectionActivatedChange.AddListener(OnCrossSectionDragLocal);
                }
            }

            SetVrTrackersIfNeeded();




            // Each subscription from here to the end of the method has a matching removal in
            // LeaveRoom; keep the two lists in step.
            ShowInPartsListManager.instance.OnIsolateParts += SendIsolateLocal;
            ShowInPartsListManager.instance.OnSparePartsOnlyChanged += SendSparePartsOnlyLocal;

            ShowInPartsListManager.instance.OnHideCommand += OnHideHoldersLocal;

            ShowInPartsListManager.onXraySelectedPartsEvent += OnXrayPartsLocal;
            ShowInPartsListManager.OnShowAll += OnShowAllLocal;


            UndoRedoManager.Instance.OnCommandExecuted += OnSendURCommandLocal;

            DigitalTwinUndoRedoController.OnSendCommandBuffer += OnSendURCommandBufferLocal;

            MetaDataViewer.onPanelOpen += OnMetaDataPanelLocal;

            onMetadataPanelClosed += OnMetaDataPanelLocal;

            // The host flag comes from ApplicationConfig, and only a host records itself as
            // originalHostUser here.
            isHost = ApplicationConfig.isVirtualRoomHost;
            isVirtualRoomHost.Value = isHost;

            if (ApplicationConfig.isVirtualRoomHost)
            {
                originalHostUser = ApplicationConfig.ActiveUser.Email;
            }

            // Applies the permission-driven UI for the role just set.
            OnPermissionsChange();

            OnRoomStateEvent?.Invoke(true);

            // A failure while mapping interactables is logged and does not stop room setup.
            try
            {
                PopulateInteractables();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            Debug.Log($"isRemoteSupportAutoSession: {isRemoteSupportAutoSession}" +
                $"  joining room {ApplicationConfig.virtualRoomId} : RemoteConnectionInterface {RemoteConnectionInterface.Instance}");
            // Outside remote support sessions, the RemoteConnectionInterface room is joined under
            // the same id.
            if (!isRemoteSupportAutoSession && RemoteConnectionInterface.Instance)
            {
                RemoteConnectionInterface.Instance.JoinRoom(ApplicationConfig.virtualRoomId);
                isVirtualRoomRunning.Value = true;
            }

            UIMan.SetTalkState(false, true);


            // A guest waits for a host announcement. If no host is known after CheckIfHost, it
            // takes the role itself, as a temporary host unless its email matches
            // originalHostUser.
            if (!isHost)
            {
                StartCoroutine(CheckIfHost(foundHost =>
                {
                    if (!foundHost && !isHost)
                    {
                        Debug.Log("Joined a room and there's no host");
                        MakeHost(sockMan.sockId, originalHostUser != ApplicationConfig.ActiveUser.Email);
                        OnMakeHost();
                    }
                }));

            }

            SingletonMonoBehavior<SubSystemsManager>.Instance.mainUIs.ForEach(deviceUI =>
            {
                deviceUI.UpdateProcedureButtons();
            });

            InteractionsManager.OnOperationToggle += OnOperationActionHost;

            onCustomButtonPressedEvent += OnCustomBtnLocal;

            onDeviceActivatedEvent += OnDeviceActivatedLocal;

            sendVirtualRoomData += SendGeneralMessage;

            // Closes the exploded-parts view on joining.
            onExplodePartsCloseInvoker.Invoke();

            DeviceUI.onStaticAction += OnStaticActionLocal;

            ShowInPartsListManager.OnMakeAllSolid += OnMakeAllSolidLocal;

            // Clearing this lets ToggleRoom act again.
            IsNewVirtualRoomLoading = false;
        }

        /// <summary>
        /// Only the host broadcasts general messages raised through sendVirtualRoomData.
        /// </summary>
        public void SendGeneralMessage(GeneralVirtualRoomMessage data)
        {
            if (!isHost) { return; }

            sockMan.SendGeneralMessage(data);
        }

        /// <summary>
        /// Only the host sends device activation changes.
        /// </summary>
        private void OnDeviceActivatedLocal(int deviceId, bool isActive)
        {
            if (isHost)
            {
                sockMan.SendGeneralMessage(new SubSystemChangedData(deviceId, isActive));
            }

        }

        /// <summary>
        /// Passes a remote device activation on to the scriptable event.
        /// </summary>
        public void OnDeviceActivatedRemote(int deviceId, bool isDeviceActive)
        {
            onDeviceActivatedRemoteEvent.Invoke(deviceId, isDeviceActive);
        }

        /// <summary>
        /// Reports true at once if the host is already known; otherwise it checks once more after 5
        /// seconds, which gives the host's new-user message time to arrive.
        /// </summary>
        private IEnumerator CheckIfHost(Action<bool> cb)
        {
            if (GetHost() != null)
            {
                cb?.Invoke(true); yield break;
            }
            yield return new WaitForSeconds(5);
            cb?.Invoke(GetHost() != null);
        }

        /// <summary>
        /// Returns the host's VirtualUserRep when hostId is set and present among the remote users,
        /// else null.
        /// </summary>
        private VirtualUserRep GetHost()
        {
            if (!string.IsNullOrEmpty(hostId) && virtualUsers.ContainsKey(hostId))
            {
                return virtualUsers[hostId];
            }
            return null;
        }

        /// <summary>
        /// Adds a tracker for each VR controller and the VR camera that exist now. vrTrackersSet
        /// becomes true once any of them was found, so later calls add nothing, even for devices
        /// that were missing on the first call.
        /// </summary>
        void SetVrTrackers()
        {
            if (!vrTrackersSet)
            {
                if (vrMan.LeftHandControllerTransform())
                {
                    trackers.Add(
                        VirtualObjectTracker.track(vrMan.LeftHandControllerTransform(), data =>
                        {
                            OnUserChangeLocal();
                        }, false)
                    );
                    vrTrackersSet = true;
                }
                if (vrMan.RightHandControllerTransform())
                {
                    trackers.Add(
                        VirtualObjectTracker.track(vrMan.RightHandControllerTransform(), data =>
                        {
                            OnUserChangeLocal();
                        }, false)
                    );
                    vrTrackersSet = true;
                }
                if (vrMan.CameraTransform())
                {
                    trackers.Add(
                        VirtualObjectTracker.track(vrMan.CameraTransform(), data =>
                        {
                            OnUserChangeLocal();
                        }, false)
                    );
                    vrTrackersSet = true;
                }
            }
        }

        /// <summary>
        /// Removes subscriptions that would otherwise outlive this singleton and cleans up the
        /// procedure synchronizer.
        /// </summary>
        protected override void ClearOnDestroy()
        {



            ShowInPartsListManager.instance.OnHideCommand -= OnHideHoldersLocal;
            ShowInPartsListManager.onXraySelectedPartsEvent -= OnXrayPartsLocal;

            if (UndoRedoManager.HasInstance)
            {
                UndoRedoManager.Instance.OnCommandExecuted -= OnSendURCommandLocal;
            }

            ShowInPartsListManager.instance.OnIsolateParts -= SendIsolateLocal;

            exitDigitalTwinEvent -= LeaveRoom;

            RuntimeXrManager.onARStateLate -= OnArState;
            RuntimeXrManager.onVRStateLate -= OnVRState;

            ShowInPartsListManager.OnShowAll -= OnShowAllLocal;

            onMetadataPanelClosed -= OnMetaDataPanelLocal;



            ProcedureSynchronizer.Cleanup();
        }

        /// <summary>
        /// Creates a fresh room when none runs and leaves the current one otherwise; ignored while
        /// a new room is still loading.
        /// </summary>
        public void ToggleRoom()
        {
            if (IsNewVirtualRoomLoading) { return; }

            if (!IsVirtualRoomRunning())
            {
                CreateRoom(null);
            }
            else
            {
                LeaveRoom();
            }
        }

        /// <summary>
        /// Clears the sent highlight colors and the acknowledgement flags, so an earlier
        /// acknowledgement cannot stop a later resend of the initial state at once.
        /// </summary>
        public void ResetHostLocalData()
        {
            highlights.Clear();
            receievedInitialXray = false;
            receievedInitialHide = false;
            receievedInitialHighlight = false;
        }

        /// <summary>
        /// A room counts as running whenever ApplicationConfig holds a room id, whatever the socket
        /// state.
        /// </summary>
        public static bool IsVirtualRoomRunning()
        {
            return ApplicationConfig.virtualRoomId != null;
        }

        /// <summary>
        /// True from CreateRoom until StartRoom finishes or room creation fails.
        /// </summary>
        public static bool IsNewVirtualRoomLoading { get; private set; } = false;

        /// <summary>
        /// True only when an instance exists, a room runs and this user is not host.
        /// </summary>
        public static bool IsGuestInVirtualRoom()
        {
            return HasInstance && IsVirtualRoomRunning() && !Instance.isHost;
        }

        /// <summary>
        /// Leaves the room and tears down its state; does nothing when no room is running. A
        /// leaving host first hands the role to the oldest remaining user as a temporary host. Each
        /// teardown step has its own try/catch, so one failing step does not stop the rest, and the
        /// object is deactivated last.
        /// </summary>
        public void LeaveRoom()
        {
            if (IsVirtualRoomRunning())
            {
                if (!isRemoteSupportAutoSession)
                {
                    try
                    {
                        RemoteConnectionInterface.Instance.LeaveRoom();
                    }
                    catch (Exception e)
                    {
                        Debug.Log($"Error leaving room {e.Message}");
                    }
                }

                // The handover runs before the room id is cleared and the socket disconnected, so
                // the set-host message can still be sent.
                if (isHost)
                {
                    VirtualUserRep oldUser = GetOldestUser();
                    if (oldUser != null)
                    {
                        MakeHost(oldUser.sockId, true);
                    }
                }

                // From here on IsVirtualRoomRunning returns false.
                ApplicationConfig.virtualRoomId = null;
                ApplicationConfig.isVirtualRoomHost = false;
                isVirtualRoomRunning.Value = false;
                isVirtualRoomHost.Value = false;

                try
                {
                    OnRoomStateEvent?.Invoke(false);
                }
                catch (Exception e) { Debug.LogError(e); }

                try
                {
                    SingletonMonoBehavior<SubSystemsManager>.Instance.mainUIs.ForEach(deviceUI =>
                    {
                        deviceUI.UpdateProcedureButtons();
                    });
                }
                catch (Exception e) { Debug.LogError(e); }


                try
                {
                    sockMan.Disconnect();
                }
                catch (Exception e) { Debug.LogError(e); }

                try
                {
                    UIMan.ClearUserLists();
                    UIMan.CloseGui();
                }
                catch (Exception e) { Debug.LogError(e); }

                try
                {
                    trackers.Clear();
                }
                catch (Exception e) { Debug.LogError(e); }

                try
                {
                    if (measureTool)
                    {
                        measureTool.ToggleMeasure(false);
                    }
                }
                catch (Exception e) { Debug.LogError(e); }

                netObjects.Clear();
                netObjectsIds.Clear();
                changedObjects.Clear();

                ResetHostLocalData();


                try
                {
                    ExtractTool.OnMoveGlobal -= OnExtractedObjectMovedLocal;
                    ExtractTool.OnResetPartGlobal -= OnExtractedObjectResetLocal;
                    ExtractManager.OnResetAllGlobal -= OnResetLocationOfAllExtractedTools;
                }
                catch (Exception e) { Debug.LogError(e); }

                netObjects.Clear();
                netObjectsIds.Clear();
                changedObjects.Clear();

                highlights.Clear();
                // Remote avatars are destroyed before the dictionary is cleared.
                foreach (var i in virtualUsers)
                {
                    Destroy(i.Value.gameObject);
                }
                virtualUsers.Clear();

                try
                {
                    if (crossSection)
                    {
                        crossSection.CrossSectionDragEvent.RemoveListener(OnCrossSectionDragLocal);
                        crossSection.CrossSectionActivatedChange.RemoveListener(OnCrossSectionDragLocal);

                        UnityEngine.Debug.LogWarning("Set slicer true 1");
                        // Leaves the slicer shown for this owner after leaving the room.
                        crossSection.showSlicer.setCondition(this, true);
                    }
                }
                catch (Exception e) { Debug.LogError(e); }

                try
                {
                    ShowInPartsListManager.instance.OnIsolateParts -= SendIsolateLocal;
                    ShowInPartsListManager.instance.OnSparePartsOnlyChanged -= SendSparePartsOnlyLocal;
                    ShowInPartsListManager.instance.OnHideCommand -= OnHideHoldersLocal;
                    ShowInPartsListManager.onXraySelectedPartsEvent -= OnXrayPartsLocal;
                    ShowInPartsListManager.OnShowAll -= OnShowAllLocal;
                    ShowInPartsListManager.OnMakeAllSolid -= OnMakeAllSolidLocal;
                    if (UndoRedoManager.HasInstance)
                    {
                        UndoRedoManager.Instance.OnCommandExecuted -= OnSendURCommandLocal;
                    }
                    DigitalTwinUndoRedoController.OnSendCommandBuffer -= OnSendURCommandBufferLocal;
                    MetaDataViewer.onPanelOpen -= OnMetaDataPanelLocal;
                    onMetadataPanelClosed -= OnMetaDataPanelLocal;
                }
                catch (Exception e) { Debug.LogError(e); }

                InteractionsManager.OnOperationToggle -= OnOperationActionHost;

                onCustomButtonPressedEvent -= OnCustomBtnLocal;

                onDeviceActivatedEvent -= OnDeviceActivatedLocal;

                sendVirtualRoomData -= SendGeneralMessage;

                DeviceUI.onStaticAction -= OnStaticActionLocal;

                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns the remote user with the earliest join time, or null when there is none. Users
        /// whose join time is DateTime.MinValue are skipped; of two users who joined at 10:05 and
        /// 10:02, the 10:02 user is returned.
        /// </summary>
        private VirtualUserRep GetOldestUser()
        {
            VirtualUserRep oldestGuest = null;
            DateTime oldestTime = DateTime.MaxValue;
            foreach (var kv in virtualUsers)
            {
                //if it is not an actual user with time stumps the time will be 1/1/*001
                VirtualUserRep guest = kv.Value;
                if (guest.roomJoinTime != DateTime.MinValue && guest.roomJoinTime < oldestTime)
                {
                    oldestTime = guest.roomJoinTime;
                    oldestGuest = guest;
                }
            }
            return oldestGuest;
        }

        /// <summary>
        /// Switches the camera used for pointing and measuring and updates MRTK's cached main
        /// camera.
        /// </summary>
        void SetCurrCam(Camera cam)
        {
            Debug.Log("**SETTING CURR CAM TO " + cam.gameObject.name);
            currCam = cam;
            if (measureTool) { measureTool.currCam = cam; }
            CameraCache.UpdateCachedMainCamera(cam);
        }

        /// <summary>
        /// The drag or activation state passed in is not needed, because the full cross-section
        /// state is read and sent.
        /// </summary>
        void OnCrossSectionDragLocal(bool state)
        {
            OnCrossSectionChangedLocal();
        }

        /// <summary>
        /// Applies cross-section state only while the helper exists and is active; remote changes
        /// pass notify false so they are not sent back.
        /// </summary>
        void SetCrossSectionMode(bool state, bool interactable = true, bool notify = true)
        {
            if (crossSection && crossSection.gameObject.activeSelf)
            {
                crossSection.Activated = state;
                crossSection.SetInteractable(interactable);
                if (notify)
                {
                    OnCrossSectionChangedLocal();
                }
            }
        }

        /// <summary>
        /// Sends a highlight change, keyed by the object's GUID, when this user may highlight or is
        /// host. Objects without an InteractableObject cannot be addressed and are only logged. An
        /// added highlight stores its color and a removed one drops its entry.
        /// </summary>
        public void OnHighlightChangedLocal(GameObject go, Color color, HighlightOptions options, bool isHighlight)
        {
            if (ignoreHighlightsCb) { return; }
            if (permissions.canHightlight || isHost)
            {

                if (go.TryGetComponent(out InteractableObject obj))
                {
                    var id = obj.ObjectData.GameobjectGUID;
                    if (isHighlight)
                    {
                        UnityEngine.Debug.Log($"Hightlight changed {go.name} {color} {isHighlight}");
                        sockMan.SendHighlightChanged(id, color, options, isHighlight);
                        if (!highlights.ContainsKey(id) || highlights[id] != color)
                        {
                            highlights[id] = color;
                        }
                    }
                    else
                    {
                        Debug.Log("Highlight removed");
                        sockMan.SendHighlightChanged(id, color, options, isHighlight);
                        if (highlights.ContainsKey(id))
                        {
                            highlights.Remove(id);
                        }
                    }
                }
                else
                {
                    Debug.LogError($"No interactable on highlighted obj {go.name}");
                }
            }
        }

        /// <summary>
        /// Applies a highlight from another user by GUID. The flag set around it makes
        /// OnHighlightChangedLocal return early if the highlight change is reported back locally.
        /// </summary>
        public void OnHighlightChangedServer(string objId, Color color, HighlightOptions options, bool isHighlight)
        {
            ignoreHighlightsCb = true;
            if (netObjects.ContainsKey(objId))
            {
                if (isHighlight)
                {
                    HighlightManager.Instance.HighlightObject(netObjects[objId].gameObject, color, options);
                }
                else
                {
                    HighlightManager.Instance.UnHighlightObject(netObjects[objId].gameObject);
                }
            }
            else
            {
                Debug.LogError($"Highlight-obj with id {objId} not found");
            }
            ignoreHighlightsCb = false;
        }

        /// <summary>
        /// Set when another user confirms receiving the initial highlight state; this stops the
        /// resend loop.
        /// </summary>
        bool receievedInitialHighlight;
        public void OnOtherUserReceivedHighLightEvent()
        {
            receievedInitialHighlight = true;
        }

        public void SendInitialHighlightData(List<GameObject> highlightedObjects)
        {
            StartCoroutine(SendInitialHighlightDataCoroutine(highlightedObjects));
        }

        /// <summary>
        /// Resends the given highlighted objects once a second for about 15 seconds, stopping early
        /// once receievedInitialHighlight is set. Each object is sent with the parts list's
        /// highlight color and XR highlight options.
        /// </summary>
        IEnumerator SendInitialHighlightDataCoroutine(List<GameObject> highlightedObjects)
        {
            HighlightOptions option = new HighlightOptions();
            option.implementation = HighlightOptions.HIGHLIGHT_IMPLEMENTATION.XRHighlight;
            option.copyMaterialData = true;
            var timer = DateTime.Now.AddSeconds(15);

            while (DateTime.Now < timer)
            {
                if (receievedInitialHighlight)
                {
                    yield break;
                }

                foreach (var h in highlightedObjects)
                {
                    OnHighlightChangedLocal(h,
                        ShowInPartsListManager.instance.highlightedColor,
                        option,
                        true);
                }
                yield return new WaitForSeconds(1);
            }
        }

        bool receievedInitialHide;
        public void OnOtherUserReceivedHideEvent()
        {
            receievedInitialHide = true;
        }

        public void SendInitialHiddenPartsData(List<InteractableObjectHolder> hiddenParts)
        {
            StartCoroutine(SendInitialHiddenPartsDataCoroutine(hiddenParts));
        }

        /// <summary>
        /// Same resend pattern for hidden parts, sent through OnHideHoldersLocal with hidden set to
        /// true.
        /// </summary>
        IEnumerator SendInitialHiddenPartsDataCoroutine(List<InteractableObjectHolder> hiddenParts)
        {
            var timer = DateTime.Now.AddSeconds(15);
            while (DateTime.Now < timer)
            {
                if (receievedInitialHide)
                {
                    yield break;
                }

                OnHideHoldersLocal(hiddenParts, true);

                yield return new WaitForSeconds(1);
            }
        }

        bool receievedInitialXray;
        public void OnOtherUserReceivedXrayEvent()
        {
            receievedInitialXray = true;
        }

        public void SendInitialXrayData(List<InteractableObjectHolder> xrayedObjects)
        {
            StartCoroutine(SendInitialXrayDataCoroutine(xrayedObjects));
        }

        /// <summary>
        /// Same resend pattern for x-rayed parts, sent through OnXrayPartsLocal.
        /// </summary>
        IEnumerator SendInitialXrayDataCoroutine(List<InteractableObjectHolder> xrayedObjects)
        {
            var timer = DateTime.Now.AddSeconds(15);
            while (DateTime.Now < timer)
            {
                if (receievedInitialXray)
                {
                    yield break;
                }

                OnXrayPartsLocal(xrayedObjects, true);

                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// Only the host sends show-all.
        /// </summary>
        private void OnShowAllLocal()
        {
            if (isHost)
            {
                Debug.Log("show all");
                sockMan.SendShowAllLocal();
            }

        }

        /// <summary>
        /// Closing the panel is sent as no object with isOpen false.
        /// </summary>
        private void OnMetaDataPanelLocal()
        {
            OnMetaDataPanelLocal(null, false);
        }

        private void OnMetaDataPanelLocal(InteractableObject.InteractibleObjectData objectWithMetadata, bool isOpen)
        {
            if (!isHost) return;
            sockMan.SendMetaDataPanelLocal(objectWithMetadata == null ? null : objectWithMetadata.GameobjectGUID, isOpen);
        }

        /// <summary>
        /// A closed panel closes the local viewer. An open panel is shown only if its GUID is
        /// known; otherwise the message is dropped.
        /// </summary>
        public void OnReceivedMetaDataPanelServer(string guid, bool isOpen)
        {
            if (!isOpen)
            {
                if (MetaDataViewer.Instance)
                {
                    MetaDataViewer.Instance.Close();
                }
                return;
            }

            if (!netObjects.ContainsKey(guid)) return;
            MetaDataViewer.ShowMetaDataViewer(netObjects[guid].ObjectData);
        }

        /// <summary>
        /// Host only: sends the GUIDs of the holders that were x-rayed or un-x-rayed.
        /// </summary>
        private void OnXrayPartsLocal(List<InteractableObjectHolder> holders, bool isXray)
        {
            if (!isHost) return;
            List<string> guids = new List<string>();
            foreach (var holder in holders)
            {
                guids.Add(holder.ThisInteractableObject.GameobjectGUID);
            }
            sockMan.SendXrayPartsLocal(guids, isXray);
        }

        private void OnMakeAllSolidLocal()
        {
            if (!isHost) return;
            sockMan.SendMakeAllSolid();
        }

        /// <summary>
        /// Removes x-ray from all parts after the host made everything solid.
        /// </summary>
        public void OnMakeAllSolidServer()
        {
            ShowInPartsListManager.instance.UnxrayAllParts();
        }

        /// <summary>
        /// Returns early while a remote hide is being applied. When permitted it builds the GUID
        /// list of hidden or shown holders, but only the host sends it.
        /// </summary>
        private void OnHideHoldersLocal(List<InteractableObjectHolder> holders, bool isHidden)
        {
            if (ignoreIsolateCb) { return; }

            if (permissions.canExtract || isHost)
            {
                var ids = new List<string>();
                foreach (InteractableObjectHolder holder in holders)
                {
                    UnityEngine.Debug.Log($"Hide {isHidden} on {holder.ThisInteractableObject.GameobjectGUID}");
                    ids.Add(holder.ThisInteractableObject.GameobjectGUID);
                }
                if (!isHost) return;
                sockMan.SendHide(ids, isHidden);
            }

        }

        /// <summary>
        /// Resolves GUIDs to holders, logging and skipping unknown ones, then runs the matching
        /// command while ignoreIsolateCb is set.
        /// </summary>
        public void OnReceiveHideServer(List<string> objIds, bool setHidden)
        {
            ignoreIsolateCb = true;
            var holders = new List<InteractableObjectHolder>();

            foreach (var id in objIds)
            {
                if (netObjects.ContainsKey(id))
                {
                    holders.Add(netObjects[id].HolderRef);
                }
                else
                {
                    Debug.LogError($"hide Elem-obj with id {id} not found");
                }
            }

            // A hide message with setHidden false shows the parts again.
            IPersistantSyncDataCommand command = setHidden ? new HidePartsCommand(holders, true) : new ShowPartsCommand(holders);
            command.Execute();

            ignoreIsolateCb = false;

        }

        /// <summary>
        /// Resolves GUIDs the same way, then applies or removes x-ray through the parts list
        /// manager's remote methods.
        /// </summary>
        public void OnXRayPartServer(List<string> guids, bool isXray)
        {
            var holders = new List<InteractableObjectHolder>();

            foreach (var id in guids)
            {
                if (netObjects.ContainsKey(id))
                {
                    holders.Add(netObjects[id].HolderRef);
                }
                else
                {
                    Debug.LogError($"XRay Elem-obj with id {id} not found");
                }
            }
            if (isXray)
            {
                ShowInPartsListManager.instance.XRayPartsRemote(holders);
            }
            else
            {
                ShowInPartsListManager.instance.UnXRayPartsRemote(holders);
            }
        }

        /// <summary>
        /// Starts the retarget only while the object is active, because Unity cannot start a
        /// coroutine on an inactive object.
        /// </summary>
        void UpdateTrackedCam()
        {
            if (this.gameObject.activeInHierarchy)
            {
                StartCoroutine(UpdateTrackedCam_Delyed());
            }
        }

        /// <summary>
        /// Waits one frame, then takes currCam's transform as the tracked camera group and points
        /// camTracker at it.
        /// </summary>
        IEnumerator UpdateTrackedCam_Delyed()
        {
            yield return null;
            currCamGroup = currCam.transform;
            if (camTracker != null)
            {
                camTracker.targetTransform = currCamGroup;
            }
        }


        /// <summary>
        /// fromUI picks which switch changes. For example, with the UI switch on, starting to
        /// follow turns the internal switch off and hides other users.
        /// </summary>
        public void SetShowOthers(bool fromUI, bool val)
        {
            if (fromUI)
            {
                showOthersUI = val;
            }
            else
            {
                internalShowOthers = val;
            }
            ShowOthers(internalShowOthers && showOthersUI);
        }

        /// <summary>
        /// Applies visibility, near-camera hiding and pointer lines to every remote user.
        /// </summary>
        void ShowOthers(bool state)
        {
            foreach (var kv in virtualUsers)
            {
                kv.Value.hideNearCam = state;
                kv.Value.ShowPlayer(state);
                kv.Value.SetShowPointerLine(state);
            }
        }


        /// <summary>
        /// Maps every InteractableObject under all zero-state managers by GUID, skipping nulls and
        /// GUIDs already present, then subscribes to extraction events. Call it once per room;
        /// LeaveRoom removes those handlers.
        /// </summary>
        public void PopulateInteractables()
        {
            Debug.Log("Zero States");
            foreach (var zs in ZeroStateManager.allSceneZeroStateManager)
            {
                foreach (var io in zs.AllChildInteractableObject)
                {
                    if (io != null && !netObjects.ContainsKey(io.ObjectData.GameobjectGUID))
                    {
                        netObjects[io.ObjectData.GameobjectGUID] = io;
                        netObjectsIds[io] = io.ObjectData.GameobjectGUID;
                    }
                }
            }

            Debug.Log("ExtractTool");
            ExtractTool.OnMoveGlobal += OnExtractedObjectMovedLocal;
            ExtractTool.OnResetPartGlobal += OnExtractedObjectResetLocal;
            ExtractManager.OnResetAllGlobal += OnResetLocationOfAllExtractedTools;
        }

        /// <summary>
        /// Announces this user with its host flag and join time, records its own socket id as host
        /// id when hosting, and fires all trackers so its current pose and scene state go out.
        /// </summary>
        public void onSocketConnected()
        {
            sockMan.SendNewUser(isHost, roomJoinTime);

            if (isHost)
            {
                hostId = sockMan.sockId;
            }

            invokeAllTracked();
        }

        public void onRemoteSocketDisconnected(string senderId)
        {
            OnUserDisconnect(senderId);
        }

        /// <summary>
        /// Host only: sends the positions of the previously extracted tools after a reset-all,
        /// unless a remote reset is being applied.
        /// </summary>
        private void OnResetLocationOfAllExtractedTools(HashSet<ExtractTool> PrevExtractTools)
        {
            if (!isHost) return;
            if (!ignoreExtractCb)
            {
                List<ExtractTool> allExtractToolsList = new List<ExtractTool>(PrevExtractTools);
                sockMan.SendResetAllExtractedToolsPosition(allExtractToolsList);
            }
        }

        /// <summary>
        /// Host only: a reset is sent along the same path as a move, with isReset true.
        /// </summary>
        private void OnExtractedObjectResetLocal(ExtractTool extractTool)
        {
            if (!isHost) return;
            if (!ignoreExtractCb)
            {
                var obj = extractTool.InteractableObjectRef;
                if (obj != null)
                {
                    OnExtractedObjectMovedLocal(obj, true);
                }

            }
        }

        private void OnExtractedObjectMovedLocal(ExtractTool extractTool)
        {
            if (!isHost) return;
            if (!ignoreExtractCb)
            {
                InteractableObject obj = extractTool.InteractableObjectRef;
                if (obj != null)
                {
                    OnExtractedObjectMovedLocal(obj, false);
                }
            }
        }

        /// <summary>
        /// Records the object for later newcomers, then sends its root-relative transform as a move
        /// or as a reset. Callers have already checked the host role and ignoreExtractCb.
        /// </summary>
        private void OnExtractedObjectMovedLocal(InteractableObject changedObject, bool isReset)
        {

            changedObjects.Add(changedObject);
            var sTransform = GetTransformRelativeToSceneRoot(changedObject.transform);
            if (!isReset)
            {
                sockMan.SendExtractedObjectMoved(changedObject.ObjectData.GameobjectGUID, sTransform);
            }
            else
            {
                sockMan.SendExtractedObjectReset(changedObject.ObjectData.GameobjectGUID, sTransform);
            }
        }

        /// <summary>
        /// Converts a world transform into scene-root space: position and rotation become
        /// root-relative, while scale stays the world lossyScale. With the root unrotated and
        /// unscaled at (10,0,0), an object at (12,1,0) gives position (2,1,0).
        /// </summary>
        private SerializedTransform GetTransformRelativeToSceneRoot(Transform transform)
        {
            SerializedTransform sTransform = new SerializedTransform(false, false);
            Vector3 rootSpacePoint = root.transform.InverseTransformPoint(transform.position);
            Vector3 rootSpaceRot = (Quaternion.Inverse(root.transform.rotation) * transform.rotation).eulerAngles;

            sTransform.position.setVector(rootSpacePoint);
            sTransform.euler.setVector(rootSpaceRot);
            sTransform.scale.setVector(transform.lossyScale);
            return sTransform;
        }

        /// <summary>
        /// Applies a remote move. The pose is converted from root space to world space and set on
        /// the object's group parent, and the extract manager is told of the move. Unknown GUIDs
        /// and destroyed objects are only logged.
        /// </summary>
        public void OnObjectChangedServer(string objectId, SerializedTransform newTransform)
        {
            Debug.Log("Got object changed");
            if (netObjects.ContainsKey(objectId))
            {
                InteractableObject targetObject = netObjects[objectId];
                if (targetObject)
                {
                    targetObject = targetObject.GetMyGroupParent();
                    var t = TranslateTransformInRelationTo(newTransform, root.transform);
                    t.SetToTransform(targetObject.transform);
                    ExtractManager.ExtractToolMoved(targetObject.AddExtractToolIfNeeded());
                }
                else
                {
                    Debug.LogError($"Could not find target object {objectId}");
                }


            }
            else
            {
                Debug.LogError($"Could not find key {objectId}");
            }
        }

        /// <summary>
        /// Applies a remote reset by adding an ExtractTool if needed and resetting it while
        /// ignoreExtractCb is set, so the reset is not sent back.
        /// </summary>
        public void OnObjectResetServer(string objectId)
        {
            Debug.Log("Got object reset");
            netObjects.TryGetValue(objectId, out InteractableObject targetObject);
            if (targetObject)
            {
                if (!targetObject.TryGetComponent(out ExtractTool extractTool))
                {
                    extractTool = targetObject.gameObject.AddOrGetComponent<ExtractTool>();
                }

                ignoreExtractCb = true;
                extractTool.Reset(false);
                ignoreExtractCb = false;
            }
            else
            {
                Debug.LogError($"Could not find target object {objectId}");
            }
        }

        /// <summary>
        /// Builds and sends this user's pose, made of the camera, an optional pointer and both
        /// hands, all in scene-root space. Hands come from the fake hands when both are assigned.
        /// Otherwise they come from tracked palms, with VR controllers replacing palms and the VR
        /// camera replacing the tracked camera. A hand with no data is sent as null and flagged as
        /// pointing.
        /// </summary>
        public void OnUserChangeLocal()
        {
            // Starts from the tracked camera, then replaces its position and rotation with
            // root-space values.
            SerializedTransform t = new SerializedTransform(false, false);
            t.SetFromTransform(camTracker.targetTransform);
            Vector3 rootSpacePoint = root.transform.InverseTransformPoint(camTracker.targetTransform.position);
            Vector3 rootSpaceRot = (Quaternion.Inverse(root.transform.rotation) * camTracker.targetTransform.rotation).eulerAngles;
            t.position.setVector(rootSpacePoint);
            t.euler.setVector(rootSpaceRot);

            SerializedTransform pointerTransform = null, leftHandST = null, rightHandST = null;
            var rootSpaceForward = root.transform.forward;

            // The pointer is sent only while it is shown; otherwise null is sent.
            if (pointer && pointer.activeSelf)
            {
                pointerTransform = new SerializedTransform(false, false);
                pointerTransform.SetFromTransform(pointer.transform);

                var pRoot = root.transform.InverseTransformPoint(pointer.transform.position);
                var rRoot = (Quaternion.Inverse(root.transform.rotation) * pointer.transform.rotation).eulerAngles;
                pointerTransform.position.setVector(pRoot);
                pointerTransform.euler.setVector(rRoot);
            }

            leftHandST = null;

            rightHandST = null;


            SerializedTransform cameraST = new SerializedTransform(false, false);

            // Both fake hands use the rotation built from XOffset, YOffset and ZOffset.
            if (FakeLeftHand != null && FakeRightHand != null)
            {
                Quaternion rightHandOffset = Quaternion.Euler(XOffset, YOffset, ZOffset);
                rightHandST = new SerializedTransform(false, false);
                var rightHandPoint = root.transform.InverseTransformPoint(FakeRightHand.transform.position);
                var rightHandRot = FakeRightHand.transform.rotation * rightHandOffset;
                var fixedRightHandRot = (Quaternion.Inverse(root.transform.rotation) * rightHandRot).eulerAngles;
                rightHandST.SetFromPositionRotation(rightHandPoint, fixedRightHandRot);


                leftHandST = new SerializedTransform(false, false);
                var leftHandPoint = root.transform.InverseTransformPoint(FakeLeftHand.transform.position);
                var leftHandRot = FakeLeftHand.transform.rotation * rightHandOffset;
                var fixedLeftHandRot = (Quaternion.Inverse(root.transform.rotation) * leftHandRot).eulerAngles;
                leftHandST.SetFromPositionRotation(leftHandPoint, fixedLeftHandRot);


            }
            else
            {

                // A palm that MRTK does not track leaves that hand null.
                Quaternion rightHandOffset = Quaternion.Euler(MRTKHandsOffset.x, MRTKHandsOffset.y, MRTKHandsOffset.z);
                if (HandJointUtils.TryGetJointPose(TrackedHandJoint.Palm, Handedness.Right, out MixedRealityPose res))
                {
                    rightHandST = new SerializedTransform(false, false);
                    var rightHandPoint = root.transform.InverseTransformPoint(res.Position);
                    var rightHandRot = res.Rotation * rightHandOffset;
                    var fixedRightHandRot = (Quaternion.Inverse(root.transform.rotation) * rightHandRot).eulerAngles;
                    rightHandST.SetFromPositionRotation(rightHandPoint, fixedRightHandRot);
                }

                if (HandJointUtils.TryGetJointPose(TrackedHandJoint.Palm, Handedness.Left, out MixedRealityPose res2))
                {
                    leftHandST = new SerializedTransform(false, false);
                    var leftHandPoint = root.transform.InverseTransformPoint(res2.Position);
                    var leftHandRot = res2.Rotation * rightHandOffset;
                    var fixedLeftHandRot = (Quaternion.Inverse(root.transform.rotation) * leftHandRot).eulerAngles;
                    leftHandST.SetFromPositionRotation(leftHandPoint, fixedLeftHandRot);
                }

                if (vrMan)
                {

                    // Controller poses are lowered 0.3 units in world Y and get 90 degrees added
                    // to the X Euler angle before they are converted to root space.
                    if (vrMan.LeftHandControllerTransform())
                    {
                        leftHandST = new SerializedTransform(false, false); leftHandST.SetFromTransform(vrMan.LeftHandControllerTransform());

                        var lRoot = root.transform.InverseTransformPoint(vrMan.LeftHandControllerTransform().position + new Vector3(0, -0.3f, 0));

                        var lRootR = (Quaternion.Inverse(root.transform.rotation) * Quaternion.Euler(vrMan.LeftHandControllerTransform().eulerAngles + new Vector3(90, 0, 0))).eulerAngles;

                        leftHandST.position.setVector(lRoot);
                        leftHandST.euler.setVector(lRootR);
                    }
                    if (vrMan.RightHandControllerTransform())
                    {
                        rightHandST = new SerializedTransform(false, false); rightHandST.SetFromTransform(vrMan.RightHandControllerTransform());

                        var lRoot = root.transform.InverseTransformPoint(vrMan.RightHandControllerTransform().position + new Vector3(0, -0.3f, 0));

                        var lRootR = (Quaternion.Inverse(root.transform.rotation) * Quaternion.Euler(vrMan.RightHandControllerTransform().eulerAngles + new Vector3(90, 0, 0))).eulerAngles;

                        rightHandST.position.setVector(lRoot);
                        rightHandST.euler.setVector(lRootR);
                    }

                    // The VR camera pose replaces the camera position and rotation computed above.
                    if (vrMan.CameraTransform())
                    {
                        cameraST.SetFromTransform(vrMan.CameraTransform());

                        var camT = root.transform.InverseTransformPoint(vrMan.CameraTransform().position);
                        var camR = (Quaternion.Inverse(root.transform.rotation) * vrMan.CameraTransform().rotation).eulerAngles;

                        t.position.setVector(camT);
                        t.euler.setVector(camR);
                    }
                }
            }

            bool isRightHandPointing, isLeftHandPointing;

            // A hand without data is flagged as pointing. A hand with data points only when vrMan
            // exists and its hand state is Both or that hand.
            if (leftHandST == null)
            {
                isLeftHandPointing = true;
            }
            else
            {
                isLeftHandPointing = vrMan != null && (vrMan.handPointState == UserAvatarManager.AvatarHandsPointState.Both
                    || vrMan.handPointState == UserAvatarManager.AvatarHandsPointState.LeftHand);
            }

            if (rightHandST == null)
            {
                isRightHandPointing = true;
            }
            else
            {
                isRightHandPointing = vrMan != null && (vrMan.handPointState == UserAvatarManager.AvatarHandsPointState.Both
                    || vrMan.handPointState == UserAvatarManager.AvatarHandsPointState.RightHand);
            }

            sockMan.SendUserChanged(t, pointerTransform, leftHandST, rightHandST, isRightHandPointing, isLeftHandPointing);
        }

        /// <summary>
        /// Editor context-menu entry; its empty ids make OnNewUser add no user.
        /// </summary>
        [UnityEngine.ContextMenu("TESTUSER")]
        public void TestUser()
        {
            OnNewUser("", "", "", "", "", "", 0, true, true, DateTime.Now);
        }

        /// <summary>
        /// Adds a remote user, and a host first sends its undo/redo stack. Messages lacking a
        /// sender or user id are ignored, and a sender already present is rejected with false. On
        /// success the avatar is created, named, colored and listed, and OnStateRequest replies to
        /// the newcomer alone.
        /// </summary>
        public bool OnNewUser(string senderId,
            string userId, string userName, string icon, string background, string avatarFaceID, int avatarBodyType,
            bool avatarIsRightHanded, bool isHost,
            DateTime roomJoinTime)
        {
            if (this.isHost)
            {
                DigitalTwinUndoRedoController.SendURStack();
            }

            if (!string.IsNullOrEmpty(senderId) && !string.IsNullOrEmpty(userId))
            {
                // A hosting newcomer updates hostId; a guest newcomer is sent the current parts
                // list mode.
                if (isHost)
                {
                    hostId = senderId;
                }
                else
                {
                    sockMan.SendPartsCatalogListChanged(PartsCatalogLists.IsCADList);
                }

                if (virtualUsers.ContainsKey(senderId))
                {
                    Debug.LogError($"User {senderId}, {userId}, {userName} already connected");
                    return false;
                }

                var vru = Instantiate(virtualUserPrefab);
                vru.transform.SetParent(transform, false);
                vru.sockId = senderId;

                virtualUsers.Add(senderId, vru);

                vru.setName(userName);

                // If background is empty or not a valid HTML color, the avatar keeps its own color
                // and the UI list receives a default Color.
                Color colorParse = new Color();
                if (!String.IsNullOrEmpty(background) && ColorUtility.TryParseHtmlString(background, out colorParse))
                {
                    vru.SetColor(colorParse);
                }
                vru.SetAvatar(avatarFaceID, avatarBodyType, avatarIsRightHanded);

                vru.roomJoinTime = roomJoinTime;
                UIMan.AddUserToLists(senderId, userName, icon, colorParse);

                OnStateRequest(senderId, userId);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the talking state on a known user's avatar; unknown ids are ignored.
        /// </summary>
        public void OnUserTalking(string senderId)
        {
            if (virtualUsers.ContainsKey(senderId))
            {
                virtualUsers[senderId].userAvatar.SetIsTalking();
            }
        }

        /// <summary>
        /// Applies a remote user's pose, converting the hands from root space first. The camera
        /// follows only when that user is the followed one and no procedure is loading; while a
        /// procedure is open, it also needs the camera to be unlocked.
        /// </summary>
        public void OnUserChangeServer(string senderId, SerializedTransform newTransform, SerializedTransform pointTransform, SerializedTransform leftHandSerializedTransform,
                SerializedTransform rightHandSerializedTransform, bool isRightHandPointing, bool isLeftHandPointing)
        {
            if (virtualUsers.ContainsKey(senderId))
            {
                VirtualUserRep user = virtualUsers[senderId];
                user.setData(newTransform, pointTransform, root.transform);

                user.userAvatar.SetHandsTransform_Serialized(TranslateTransformInRelationTo(leftHandSerializedTransform, root.transform)
                    , TranslateTransformInRelationTo(rightHandSerializedTransform, root.transform));

                user.userAvatar.SetHandPointState(UserAvatarManager.AvatarHandsPointState.LeftHand, isLeftHandPointing);
                user.userAvatar.SetHandPointState(UserAvatarManager.AvatarHandsPointState.RightHand, isRightHandPointing);

                if (senderId == userToFollow && !ProcedureSynchronizer.loadingProcedure)
                {
                    if (isProcedureOpen.Value)
                    {
                        if (!isCameraLocked.Value)
                            followUser(senderId);
                    }
                    else
                    {
                        followUser(senderId);
                    }
                }
            }
            else
            {
                Debug.LogError("user doesn't exist " + senderId);
            }

        }

        /// <summary>
        /// SerializedTransform describe a transform in relation to the root
        /// this function takes a serialized transform of one elemnt in relation to root and convert it to real world coordinates
        /// </summary>
        /// <param name="newTransform"></param> the serialized transform in relation to Root
        /// <param name="relTo"></param> the param will become the root (tne transfrom of this game object)
        /// <returns></returns> the new serialized transform of the object related to the transform "relTo"
        public static SerializedTransform TranslateTransformInRelationTo(SerializedTransform newTransform, Transform relTo)
        {
            if (newTransform == null)
            {
                return null; // if transform is null, it means the other user didn't sent the data
            }

            SerializedTransform newSerializedTransform = new SerializedTransform(false, false);

            var point = newTransform.position.getVector();
            var euler = newTransform.euler.getVector();
            // Without relTo, position and rotation pass through unchanged; scale is copied either
            // way.
            if (relTo)
            {
                point = relTo.TransformPoint(point);
                // The rotation is rebuilt from Euler angles so that the root rotation can be
                // applied before converting back.
                Quaternion q = default(Quaternion);
                q.eulerAngles = euler;
                euler = (relTo.transform.rotation * q).eulerAngles;
            }

            newSerializedTransform.euler.setVector(euler);
            newSerializedTransform.position.setVector(point);
            newSerializedTransform.scale.setVector(newTransform.scale.getVector());
            return newSerializedTransform;
        }

        public void OnVRHandChange()
        {
            this.OnUserChangeLocal();
        }

        /// <summary>
        /// Moves the view to a remote user's stored pose. When the active scene camera is current
        /// it uses MoveToLocation; otherwise it sets currCamGroup directly. Rotation is copied only
        /// while rotateOnFollow is set.
        /// </summary>
        void followUser(string senderId)
        {
            if (virtualUsers.ContainsKey(senderId))
            {
                VirtualUserRep u = virtualUsers[senderId];
                if (currCam == RuntimeSceneManager.Instance.ActiveCamera.MainCamera)
                {
                    RuntimeSceneManager.Instance.ActiveCamera.MoveToLocation(u.pos, u.euler, 0, 0, rotateOnFollow);

                }
                else
                {
                    currCamGroup.position = u.pos;
                    if (rotateOnFollow)
                    {
                        currCamGroup.eulerAngles = u.euler;
                    }
                }
            }
        }

        /// <summary>
        /// Asks others to start or stop following this user and hides other users while leading.
        /// Storing this user's own id in userToFollow lets OnStateRequest repeat the request to
        /// newcomers.
        /// </summary>
        public void sendFollowRequest(bool follow)
        {
            sockMan.sendFollowRequest(follow);
            SetShowOthers(false, !follow);

            if (follow)
            {
                userToFollow = sockMan.sockId;
            }
            else
            {
                userToFollow = null;
            }
        }

        /// <summary>
        /// Applies remote cross-section state without sending it back. Local interaction is allowed
        /// only with slice permission or the host role, and not while the sender is dragging; the
        /// box transform is applied only when the section is active and a transform was sent.
        /// </summary>
        public void OnCrossSectionChangedServer(SerializedTransform boundBoxTransform, bool activated, bool dragging)
        {
            SetCrossSectionMode(activated, (permissions.canSlice || isHost) && !dragging, false);
            if (activated && boundBoxTransform != null)
            {
                boundBoxTransform.SetToTransform(crossSection.crossSection.transform);
            }
        }

        /// <summary>
        /// Sends the transform, activation and dragging state when this user may slice or is host.
        /// </summary>
        public void OnCrossSectionChangedLocal()
        {
            if (permissions.canSlice || isHost)
            {
                sockMan.SendCrossSectionChanged(crossSection.crossSection.transform, crossSection.Activated, crossSection.isDragging);
            }
        }

        /// <summary>
        /// Removes the user from the UI lists and destroys their avatar; an unknown id only affects
        /// the lists.
        /// </summary>
        public void OnUserDisconnect(string id)
        {
            Debug.Log("disconnected " + id);
            UIMan.RemoveUserFromLists(id);
            if (virtualUsers.ContainsKey(id))
            {
                VirtualUserRep u = virtualUsers[id];
                virtualUsers.Remove(id);
                Destroy(u.gameObject);
            }
        }

        /// <param name="sendTo">
        /// <para>user_id of the sender of the request</para>
        /// </param>
        public void OnStateRequest(string sendTo, string userId)
        {
            // Everything sent between SetSendOnlyTo and SetSendToAll reaches sendTo alone, so the
            // final reset must stay last. A host replies with a full snapshot: follow request,
            // handback to a returning original host, moved objects, tracked state, measure, host
            // info and permissions. A guest replies with its pose only.
            sockMan.SetSendOnlyTo(sendTo);
            sockMan.SendNewUser(isHost, roomJoinTime);

            if (isHost)
            {
                if (userToFollow == sockMan.sockId)
                {
                    sendFollowRequest(true);
                }

                // A temporary host hands the role back when the original host's user rejoins.
                if (isTempHost && originalHostUser == userId)
                {
                    Debug.Log("User joined a room with temp host and he was original");
                    MakeHost(sendTo, false);
                }
                foreach (InteractableObject io in changedObjects)
                {
                    sockMan.SendExtractedObjectMoved(io.ObjectData.GameobjectGUID, GetTransformRelativeToSceneRoot(io.transform));
                }

                invokeAllTracked();

                OnMeasureLocal();

                sockMan.SendSetHost(null, isTempHost, originalHostUser);

                sockMan.SendPermissionsUpdate(permissions);
            }
            else
            {
                OnUserChangeLocal();
            }

            sockMan.SetSendToAll();
        }

        /// <summary>
        /// Fires every tracker's callback so the current state is sent even when nothing moved.
        /// </summary>
        public void invokeAllTracked()
        {
            foreach (var vot in trackers)
            {
                vot.invokeChangeCb();
            }
        }

        /// <summary>
        /// Starts following senderId when asked and the camera is not locked. Otherwise it stops
        /// following when the request comes from the followed user or force is set, shows others
        /// again and may recenter on the main model. Free flight and the procedure sync state are
        /// updated in every case, the latter from follow alone.
        /// </summary>
        public void OnFollowRequest(string senderId, bool follow, bool force = false)
        {
            var oldIsCameraLockedState = isCameraLocked.Value;
            if (follow && !oldIsCameraLockedState)
            {
                userToFollow = senderId;
                followUser(senderId);
                SetShowOthers(false, false);
            }
            else if (userToFollow == senderId
                || force
            )
            {
                userToFollow = null;
                SetShowOthers(false, true);
                if (resetAfterFollowEnded)
                {
                    // Recentering aims at the main model's bounds center and keeps the current
                    // camera distance.
                    var pos = Functions.GetObjectFullSize(
                            UIDataUIManager.Instance.UIData.SceneData.MainModel.transform).center;

                    RuntimeSceneManager.Instance.ActiveCamera.CenterAroundPoint(pos,
                        (pos - RuntimeSceneManager.Instance.ActiveCamera.MainCamera.transform.position).magnitude);
                }
            }

            updateMoveCamPermissions();

            ProcedureSyncState newState = follow ? ProcedureSyncState.AttachToHost : ProcedureSyncState.FreeRoam;
            procedureSynchronizer.OnStateChanged(newState, oldIsCameraLockedState);
        }

        /// <summary>
        /// Hides the pointer and sends the change before changing whether pointing is allowed.
        /// </summary>
        public void setAllowPointer(bool state)
        {
            unSetPointer();
            allowPointer = state;
        }

        /// <summary>
        /// Replaces the permissions as a whole and reapplies the UI.
        /// </summary>
        public void SetPermissions(VirtualUserPermissions newPermissions)
        {
            permissions = newPermissions;
            OnPermissionsChange();
        }

        /// <summary>
        /// Enables each control when its permission is granted or this user is host. Measuring is
        /// host only, and guests without extract permission have extract tools turned off.
        /// </summary>
        public void OnPermissionsChange()
        {
            UIMan.setHostView(isHost);

            if (!permissions.canExtract && !isHost)
            {
                ExtractManager.Instance.SetExtractToolsState(false);
            }

            UIMan.setPointToggleEnabled(permissions.canPoint || isHost);
            UIMan.setMeasureToggleEnabled(isHost);
            crossSection.SetInteractable(permissions.canSlice || isHost);

            UnityEngine.Debug.LogWarning($"Slicer {permissions.canSlice} . {isHost}");
            crossSection.showSlicer.setCondition(this, permissions.canSlice || isHost);

            UIMan.setRotateToggleEnabled(permissions.canSlice || isHost);

            UIMan.setTalkToggleEnabled(permissions.canTalk || isHost);
        }

        /// <summary>
        /// Free flight is allowed only while userToFollow is null, so it is also off while this
        /// user leads.
        /// </summary>
        private void updateMoveCamPermissions()
        {
            var allowMove = !(userToFollow != null);
            FreeFlight.Instance.isFreeFlightEnabled = allowMove;
        }

        /// <summary>
        /// Polls the trackers every frame, then handles pointing when allowed. MRTK hand pointers
        /// are tried first: a pointer with a hit result is raycast from its position toward that
        /// point. The break leaves only that source's pointer loop, so a later hand source can
        /// place the pointer again. The mouse is used only when no hand pointer was used.
        /// </summary>
        private void Update()
        {
            foreach (var vot in trackers)
            {
                vot.checkChange();
            }

            if (allowPointer)
            {
                bool pressed = false;
                if (MixedRealityToolkit.InputSystem != null && MixedRealityToolkit.InputSystem.DetectedInputSources != null)
                {
                    foreach (var s in MixedRealityToolkit.InputSystem.DetectedInputSources)
                    {
                        if (s.SourceType == InputSourceType.Hand)
                        {
                            foreach (var p in s.Pointers)
                            {
                                if (p.Result != null)
                                {
                                    var start = p.Position;
                                    var end = p.Result.Details.Point;
                                    UnityEngine.Debug.Log($"point: {end} | S: {s.SourceName} {s.SourceId}");
                                    Ray r = new Ray(start, end - start);

                                    RaycastHit h = new RaycastHit();
                                    // Raycasts ignore the Spatial, SpatialPoint and UI layers; a
                                    // miss places the pointer 50 units along the ray.
                                    int mask = LayersManager.GetExcludingLayerMask(new LayersManager.Layer[] { LayersManager.Layer.Spatial, LayersManager.Layer.SpatialPoint, LayersManager.Layer.UI });
                                    if (Physics.Raycast(r.origin, r.direction, out h, Mathf.Infinity, mask))
                                    {
                                        setPointer(h.point, h.normal);

                                    }
                                    else
                                    {
                                        setPointer(r.GetPoint(50), Vector3.zero);
                                    }
                                    pressed = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (!pressed)
                {
                    // While the left mouse button is held and the mouse is in an allowed spot, the
                    // pointer follows the cursor ray and the pose is sent every frame.
                    if (Input.GetMouseButton(0) )
                    {
                        if (RuntimeSceneManager.Instance.ActiveCamera.IsMouseInRightPosition())
                        {

                            UnityEngine.Debug.Log("**Point, currcam: " + currCam.gameObject.name);
                            Ray r = currCam.ScreenPointToRay(Input.mousePosition);

                            RaycastHit h = new RaycastHit();
                            int mask = LayersManager.GetExcludingLayerMask(new LayersManager.Layer[] { LayersManager.Layer.Spatial, LayersManager.Layer.SpatialPoint, LayersManager.Layer.UI });
                            if (Physics.Raycast(r.origin, r.direction, out h, Mathf.Infinity, mask))
                            {
                                setPointer(h.point, h.normal);

                            }
                            else
                            {
                                setPointer(r.GetPoint(50), Vector3.zero);
                            }
                            OnUserChangeLocal();
                        }
                        else
                        {
                            Debug.Log("** MOUSE NOT IN RIGHT POS");
                        }
                    }
                }

            }


        }

        /// <summary>
        /// Creates the pointer under this object on first use, otherwise shows it again, then moves
        /// it to point.
        /// </summary>
        void setPointer(Vector3 point, Vector3 normal)
        {
            if (!pointer)
            {
                pointer = Instantiate(pointerPrefab);
                pointer.transform.SetParent(transform);
            }
            else
            {
                pointer.SetActive(true);
            }
            pointer.transform.position = point;
        }

        /// <summary>
        /// Hides an existing pointer and sends the updated pose, which then has no pointer.
        /// </summary>
        void unSetPointer()
        {
            if (pointer)
            {
                pointer.SetActive(false);
                OnUserChangeLocal();
            }
        }

        /// <summary>
        /// Stores the guest pointing permission and broadcasts the full permission set.
        /// </summary>
        public void OnGuestsAllowPointerClick(bool state)
        {
            permissions.canPoint = state;
            sockMan.SendPermissionsUpdate(permissions);
        }

        /// <summary>
        /// Stores the guest talk permission and broadcasts the full permission set.
        /// </summary>
        public void OnGuestsCanTalkClick(bool state)
        {
            permissions.canTalk = state;
            sockMan.SendPermissionsUpdate(permissions);
        }

        /// <summary>
        /// Talking on means unmuted.
        /// </summary>
        public void OnTalkClick(bool isTalk)
        {
            var isMute = !isTalk;
            UnityEngine.Debug.Log($"mutes state is : {isMute} in {this}");
            if (RemoteConnectionInterface.Instance)
            {
                RemoteConnectionInterface.Instance.SetMuteState(isMute);
            }
            else
            {
                UnityEngine.Debug.LogError("RemoteConnectionInterface is null");
            }

        }

        /// <summary>
        /// Creates the measure tool once, under the scene root, and wires it to send its state on
        /// every change.
        /// </summary>
        void InstantiateMeasureToolIfNeeded()
        {
            if (measureTool == null)
            {
                measureTool = Instantiate(measureToolPrefab);
                measureTool.transform.parent = root.transform;
                measureTool.currCam = currCam;
                measureTool.OnChange.AddListener(OnMeasureLocal);
            }
        }

        public void StartMeasure(bool state)
        {
            InstantiateMeasureToolIfNeeded();
            measureTool.ToggleMeasure(state);
        }

        /// <summary>
        /// Sends both measure points in root space with their visibility; does nothing before the
        /// tool exists.
        /// </summary>
        public void OnMeasureLocal()
        {
            if (measureTool != null)
            {
                SerializedTransform sStart = GetTransformRelativeToSceneRoot(measureTool.startPoint.transform);
                SerializedTransform sEnd = GetTransformRelativeToSceneRoot(measureTool.endPoint.transform);
                sockMan.SendMeasure(sStart, sEnd, measureTool.startPoint.activeSelf, measureTool.endPoint.activeSelf);
            }
        }

        /// <summary>
        /// Applies remote measure points after converting them from root space, then redraws the
        /// line with false.
        /// </summary>
        public void OnMeasureServer(SerializedTransform start, SerializedTransform end, bool isStart, bool isEnd)
        {
            InstantiateMeasureToolIfNeeded();
            measureTool.InstantiateIfNeeded();
            measureTool.startPoint.SetActive(isStart);
            measureTool.endPoint.SetActive(isEnd);
            TranslateTransformInRelationTo(start, root.transform).SetToTransform(measureTool.startPoint.transform);
            TranslateTransformInRelationTo(end, root.transform).SetToTransform(measureTool.endPoint.transform);
            measureTool.UpdateLine(false);
        }

        /// <summary>
        /// Toggles button operationId on each interaction module whose GameObject name matches; the
        /// id indexes OperationButtons directly.
        /// </summary>
        public void OnOperationActionServer(int operationId, bool operationState, string interactionModuleName)
        {
            foreach (var interactionModule in interactionsModules)
            {
                if (interactionModule.gameObject.name == interactionModuleName)
                {
                    if (operationState)
                    {
                        interactionModule.OperationButtons[operationId].ToggleEvents.OnToggleOn.Invoke();
                    }
                    else
                    {
                        interactionModule.OperationButtons[operationId].ToggleEvents.OnToggleOff.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// Only the host sends operation toggles.
        /// </summary>
        private void OnOperationActionHost(int newOperationID, bool newOperationState, string interactionModuleName)
        {
            if (isHost)
            {
                sockMan.SendOperationAction(newOperationID, newOperationState, interactionModuleName);
            }
        }

        /// <summary>
        /// Only the host sends custom button presses.
        /// </summary>
        private void OnCustomBtnLocal(int deviceId, int customBtnId, bool state)
        {
            if (isHost)
            {
                sockMan.SendCustomButtonAction(deviceId, customBtnId, state);
            }
        }

        /// <summary>
        /// Raises the custom button event with the button id and state, then activates the button
        /// on the matching device UI if one is found.
        /// </summary>
        public void OnCustomBtnServer(int deviceId, int customBtnId, bool state)
        {
            onCustomButtonPressedServerEvent.Invoke(customBtnId, state);
            var deviceUI = DeviceUI.GetById(deviceId);
            if (deviceUI)
            {
                deviceUI.ActivateCustomButton(customBtnId, state);
            }
        }

        /// <summary>
        /// Only the host sends static device actions.
        /// </summary>
        private void OnStaticActionLocal(int deviceId, DeviceUI.ACTION_TYPE actionType, bool state)
        {
            if (isHost)
            {
                sockMan.SendStaticAction(deviceId, actionType, state);
            }
        }

        /// <summary>
        /// Applies a remote device action by toggling state on the device UI; FROZEN_ENVIRONMENT
        /// and unknown types do nothing. Each action flips local state, so it mirrors the sender
        /// only when both sides started in the same state.
        /// </summary>
        public void OnstaticActionServer(int deviceId, DeviceUI.ACTION_TYPE actionType, bool state)
        {
            var deviceUI = DeviceUI.GetById(deviceId);
            if (deviceUI)
            {
                switch (actionType)
                {
                    case DeviceUI.ACTION_TYPE.DEVICE_XRAY:
                        deviceUI.ToggleXrayState();
                        break;
                    case DeviceUI.ACTION_TYPE.COVERS_XRAY:
                        deviceUI.ToggleCoversXRay();
                        break;
                    case DeviceUI.ACTION_TYPE.ISOLATE:
                        deviceUI.ToggleEnvironment();
                        break;
                    case DeviceUI.ACTION_TYPE.FROZEN_ENVIRONMENT:
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Sends the main model's transform when this user may slice or is host.
        /// </summary>
        public void OnMainObjChangedLocal()
        {
            if (permissions.canSlice || isHost)
            {
                sockMan.SendMainObjChanged(UIDataUIManager.Instance.UIData.SceneData.MainModel.transform);
            }
        }

        public void OnMainObjChangedServer(SerializedTransform transform)
        {
            transform.SetToTransform(UIDataUIManager.Instance.UIData.SceneData.MainModel.transform, false, false, true);
        }

        public void OnVRState(bool state)
        {
            UpdateTrackedCam();
        }

        /// <summary>
        /// Uses the AR camera in AR mode and the active scene camera otherwise, falls back to the
        /// scene manager's main camera when that choice is null, and retargets camTracker.
        /// </summary>
        public void OnArState(bool state)
        {
            Camera newCam = state ? XRIntegrationManager.Instance.ARCamera : RuntimeSceneManager.Instance.ActiveCamera.MainCamera;
            if (newCam == null)
            {
                newCam = RuntimeSceneManager.Instance.MainCamera.MainCamera;
            }
            SetCurrCam(newCam);
            currCamGroup = newCam.transform;
            if (camTracker != null)
            {
                camTracker.targetTransform = currCamGroup.transform;
            }
        }

        /// <summary>
        /// Applies a host change from the server. An empty userId keeps the current hostId, and
        /// this user takes the host role when named. The original host is recorded once; a later
        /// different value is only logged.
        /// </summary>
        public void OnHostChange(string userId, bool isTemp, string originalHost)
        {
            Debug.Log($"OnHostChange {userId}, {isTemp}, {originalHost}");
            if (!string.IsNullOrEmpty(userId))
            {
                hostId = userId;
            }

            isTempHost = isTemp;
            if (userId == sockMan.sockId)
            {
                OnMakeHost();
            }

            if (!string.IsNullOrEmpty(originalHost))
            {
                if (string.IsNullOrEmpty(originalHostUser))
                {
                    originalHostUser = originalHost;
                }
                else if (originalHostUser != originalHost)
                {
                    Debug.LogError($"Got different original hosts {originalHostUser}, {originalHost}");
                }
            }
        }

        /// <summary>
        /// Makes this user host: guest toggles follow the current permissions with follow off, then
        /// permissions are reapplied and procedure buttons updated.
        /// </summary>
        public void OnMakeHost()
        {
            isHost = true;
            isVirtualRoomHost.Value = true;

            UIMan.SetToggles(UIMan.guestsPointToggles, permissions.canPoint);
            UIMan.SetToggles(UIMan.guestsFollowToggles, false);
            UIMan.SetToggles(UIMan.guestsCanTalkToggles, permissions.canTalk);

            OnPermissionsChange();

            SingletonMonoBehavior<SubSystemsManager>.Instance.mainUIs.ForEach(deviceUI =>
            {
                deviceUI.UpdateProcedureButtons();
            });

            OnRoomHostChangeEvent?.Invoke(true);
        }

        /// <summary>
        /// Assigns the host role to userId and broadcasts it; a null isTemp keeps the current
        /// temporary flag. This user's isHost becomes true only if userId is its own socket id, so
        /// a host passing the role on drops it here. Following is stopped as well.
        /// </summary>
        public void MakeHost(string userId, bool? isTemp = null)
        {
            UnityEngine.Debug.LogError($"Make host {userId}, {isTemp}");
            this.hostId = userId;
            if (isTemp != null)
            {
                this.isTempHost = isTemp.Value;
            }

            sockMan.SendSetHost(userId, isTempHost, originalHostUser);
            isHost = userId == sockMan.sockId;
            isVirtualRoomHost.Value = isHost;

            OnRoomHostChangeEvent?.Invoke(false);
            sendFollowRequest(false);
            OnPermissionsChange();
        }

        /// <summary>
        /// Sends the removed message to that user alone, restores broadcasting, then removes the
        /// user locally.
        /// </summary>
        public void RemoveUser(string userId)
        {
            sockMan.SetSendOnlyTo(userId);
            sockMan.SendRemoved();
            sockMan.SetSendToAll();
            OnUserDisconnect(userId);
        }

        /// <summary>
        /// Leaving on quit lets a host hand the role on and closes the socket.
        /// </summary>
        private void OnApplicationQuit()
        {
            LeaveRoom();
        }

        /// <summary>
        /// Isolates the given parts by hiding all others; unknown GUIDs are logged and skipped.
        /// </summary>
        public void OnReceivedIsolateServer(List<string> guids)
        {
            var holders = new List<InteractableObjectHolder>();

            foreach (var id in guids)
            {
                if (netObjects.ContainsKey(id))
                {
                    holders.Add(netObjects[id].HolderRef);
                }
                else
                {
                    Debug.LogError($"IsolateElem-obj with id {id} not found");
                }
            }

            HideUnselectedCommand command = new HideUnselectedCommand(holders);
            command.Execute();
        }

        /// <summary>
        /// Host only: sends the GUIDs of the isolated holders.
        /// </summary>
        private void SendIsolateLocal(List<InteractableObjectHolder> holders)
        {
            if (!isHost) return;
            List<string> guids = new List<string>();
            foreach (var h in holders)
            {
                guids.Add(h.ThisInteractableObject.GameobjectGUID);
            }
            sockMan.SendIsolate(guids);
        }

        /// <summary>
        /// Host only: forwards each executed undo/redo command with its type, data and direction.
        /// </summary>
        private void OnSendURCommandLocal(Type commandType, object commandData, bool isDo)
        {
            if (!isHost) return;

            sockMan.SendDoURCommand(commandType, commandData, isDo);

        }

        /// <summary>
        /// Host only: forwards a whole undo/redo command buffer.
        /// </summary>
        private void OnSendURCommandBufferLocal(URCommandBufferSocketData commandBuffer)
        {
            if (!isHost) return;

            sockMan.SendURCommandBuffer(commandBuffer);
        }

        private void SendSparePartsOnlyLocal(bool state)
        {
            if (!isHost) return;
            sockMan.SendSparePartsOnly(state);
        }

        /// <summary>
        /// Sends the parts list mode whatever this user's role.
        /// </summary>
        public void SendPartsListState(bool isCadList)
        {
            sockMan.SendPartsCatalogListChanged(isCadList);
        }

        /// <summary>
        /// Isolates or shows all through the scene object's holder, then refreshes the list one
        /// frame later.
        /// </summary>
        public void OnIsolateSceneObject(IsolateSceneObjectListItemDataOld data)
        {
            var holder = RuntimeSceneManager.Instance.FindSceneObjectItemHolder(data.Id);

            if (holder != null)
            {
                holder.IsolateThisHolderOrShowAllHolders(data.needToIsolate, Lists.SceneObjects.SceneObjectsListManager.Instance);
                Functions.instance.CallInXFrames(Lists.SceneObjects.SceneObjectsListManager.Instance.RetrieveDataAndUpdate, 1);
            }
        }

        /// <summary>
        /// Sets the toggle without raising its change event, then applies the filter.
        /// </summary>
        public void OnSparePartsOnly(SparePartsOnlyData data)
        {
            Lists.SceneObjects.SceneObjectsListManager.Instance.SetSparePartsToggleWithoutNotifying(data.IsSparePartsOnly);
            Lists.SceneObjects.SceneObjectsListManager.Instance.OnSparePartsOnly(data.IsSparePartsOnly);
        }

        /// <summary>
        /// Static lookups go through the singleton's netObjects, so an instance with populated
        /// objects must exist; unknown GUIDs are logged and skipped.
        /// </summary>
        public static List<InteractableObjectHolder> IdsToObjectHolders(List<string> listOfIds)
        {
            var returnList = new List<InteractableObjectHolder>();
            foreach (string id in listOfIds)
            {
                if (VirtualRoomManager.Instance.netObjects.ContainsKey(id))
                {
                    returnList.Add(VirtualRoomManager.Instance.netObjects[id].HolderRef);
                }
                else
                {
                    Debug.LogError($"IdsToObjectHolders-obj with id {id} not found");
                }
            }

            return returnList;
        }

        /// <summary>
        /// Returns null for an unknown GUID.
        /// </summary>
        public static InteractableObjectHolder IdToObjectHolder(string guid)
        {
            if (VirtualRoomManager.Instance.netObjects.ContainsKey(guid))
            {
                return VirtualRoomManager.Instance.netObjects[guid].HolderRef;
            }
            else
            {
                Debug.LogError($"IdsToObjectHolders-obj with id {guid} not found");
                return null;
            }
        }

        /// <summary>
        /// Reads ObjectData.GameobjectGUID through each holder's interactable.
        /// </summary>
        public static List<string> ObjectHoldersToIds(List<InteractableObjectHolder> listOfHolders)
        {
            var returnList = new List<string>();
            foreach (var holder in listOfHolders)
            {
                returnList.Add(holder.interactable.ObjectData.GameobjectGUID);
            }

            return returnList;
        }

        /// <summary>
        /// Returns the interactable's Identifier property.
        /// </summary>
        public static string ObjectHolderToId(InteractableObjectHolder Holder)
        {
            return Holder.interactable.Identifier;
        }
    }


}
