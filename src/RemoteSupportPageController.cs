/*
 * Drives the remote support page. Awake fixes this device's ID, and Start wires the page buttons
 * and socket messages that turn clicks or incoming calls into a remote support session. Each way
 * of starting a session here (create, call device, call user, join, accept) runs through
 * CreateRemoteSupportIntegrator. That coroutine leaves any immersive room, ends an existing
 * session, instantiates the "Remote Support" prefab and waits for it to initialize. It then hooks
 * the call start and end events and runs the caller's callback. OnCallEnded tears the session down
 * and doubles as the shared failure handler. The flags creatingMeeting and acceptingCall, and a
 * non-null remoteSupportIntegrator, serve as guards against starting a second session.
 */
using System;
using System.Collections;
using BestHTTP;
using BestHTTP.SocketIO;
using Newtonsoft.Json;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data.Users;
using MaterialUI;
using UnityEngine;
using UnityEngine.Events;
using InnovationJam.UI.ScriptableData;
using SELVEVIK.Tools;
using SELVEVIK.Static;

public class RemoteSupportPageController : FrontlineUIController
{
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker exitDigitalTwinEvent;
    /// <summary>
    /// While a session exists this listener is subscribed to OnCallEnded, so a failed call tears
    /// the session down.
    /// </summary>
    [SerializeField] private ScriptableEventListener failRemoteSupportCallEvent;
    [SerializeField] private ScriptableEventInvoker<string> callDeviceEvent;
    /// <summary>
    /// Connected to CallDevice in Awake; this listener is the only route into CallDevice in this
    /// class.
    /// </summary>
    [SerializeField] private ScriptableEventListener<string> callDeviceEventObsolete;
    [SerializeField] private ScriptableEventInvoker createMeetingEvent;
    [SerializeField] private ScriptableEventInvoker openCallDevicePopupEvent;
    /// <summary>
    /// Shared slot for the pending CallRequested message; ClearIncomingCallSocketMessage resets it
    /// to null once the call is accepted, declined or times out.
    /// </summary>
    [SerializeField] private ScriptableVariable<SocketMessage> currentIncomingCallSocketMessage;
    /// <summary>
    /// A native notification skips the popup and goes straight to OnCallAccepted.
    /// </summary>
    [SerializeField] private ScriptableEventListener<SocketMessage> nativeNotificationIncomingCallEvent;

    private Viewer<RemoteSupportPageData, RemoteSupportPageEvents> viewer;
    private Viewer<NoData, CallUserItemEvents> usersListViewer;
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Non-null exactly while a session object exists: set in CreateRemoteSupportIntegrator, reset
    /// in OnCallEnded, and checked by several entry points to refuse a second session.
    /// </summary>
    private RemoteSupportIntegrationManager remoteSupportIntegrator;

    /// <summary>
    /// Used only when building a random fallback device ID in Awake.
    /// </summary>
    private const int DEVICE_ID_LENGTH = 9;
    /// <summary>
    /// The meeting ID popup accepts input only when it is exactly this many characters long.
    /// </summary>
    private const int ROOM_ID_LENGTH = 9;
    private const int PASSWORD_LENGTH = 6;
    /// <summary>
    /// Seconds after rejectTime during which incoming CallRequested messages are ignored.
    /// </summary>
    private const float CALL_COOL_DOWN_TIME = 10f;

    private bool creatingMeeting;
    private bool calling;
    private Coroutine callCoroutine;
    private Coroutine incomingCallCoroutine;
    /// <summary>
    /// Refreshed on every incoming call request; ValidateIncomingCallEnumerator keeps the popup
    /// open while this stays recent.
    /// </summary>
    private DateTime lastMessageTime;
    private bool acceptingCall;
    /// <summary>
    /// Time.time of the last accept or decline (or of Start), the base of the call cooldown.
    /// </summary>
    private float rejectTime;
    /// <summary>
    /// Last device ID passed to CallDevice, prefilled into the meeting ID and password popups.
    /// </summary>
    private string lastInputString = "";

    private void Awake()
    {
        string deviceGuid = "";
        try
        {
            Debug.Log("device ID " + SystemInfo.deviceUniqueIdentifier);
            // If deriving the ID from the hardware identifier throws, the catch falls back to a
            // value persisted under the "DeviceGUID" key, or creates and persists one so later
            // runs reuse it.
            deviceGuid = Functions.StringToInt(SystemInfo.deviceUniqueIdentifier, true);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            if (ES3.KeyExists("DeviceGUID"))
            {
                deviceGuid = ES3.Load<string>("DeviceGUID");
            }
            else
            {
                deviceGuid = Functions.GetRandom10DigitsNumber(DEVICE_ID_LENGTH);
                ES3.Save<string>("DeviceGUID", deviceGuid);
            }
        }
        // Set in Awake so Start can draw it and join the socket room named after it.
        ApplicationConfig.DeviceGUID = deviceGuid;

        ScriptableDataUtils.Connect<string>(callDeviceEventObsolete, this, CallDevice);
        ScriptableDataUtils.Connect<SocketMessage>(nativeNotificationIncomingCallEvent, this, OnCallAccepted);
    }

    private void Start()
    {
        SupportARManager.supportInDontDestroyOnLoad = true;

        viewer = GetViewer<RemoteSupportPageViewer>();
        viewer.Draw(new RemoteSupportPageData
        {
            DeviceId = ApplicationConfig.DeviceGUID
        });

        RemoteSupportPageEvents events = viewer.GetEvents();
        events.OnRemoteSupportCreateMeetingClick += CreateMeeting;
        events.OnRemoteSupportCallADeviceClick += ShowCallDevicePopup;
        events.OnOpenUsersListClicked += OpenUsersList;
        events.OnRemoteSupportJoinMeetingClick += OpenJoinMeetingPanel;
        events.OnScheduleMeeting += CreateNewMeeting;

        // Joins the socket room named by this device's ID; peers address this device by putting
        // that ID in roomId (see OnCallDecline).
        SocketNetworkManager.Instance.JoinRoom(ApplicationConfig.DeviceGUID);
        // Without the receive-calls permission no socket messages are handled at all, so incoming
        // calls never show.
        if (PermissionsManager.CanReceiveCalls())
        {
            SocketNetworkManager.OnMessage += OnSocketEvents;
        }

        usersListViewer = GetViewer<RemoteSupportUsersListViewer>();
        usersListViewer.GetEvents().OnCallUserClicked += CallUser;

        // Starts the cooldown at Start, so call requests in the first 10 s are ignored.
        rejectTime = Time.time;
        // Logging out ends any active session.
        PostLoginManager.Instance.OnLogout.AddListener(OnCallEnded);
        ClearIncomingCallSocketMessage();
    }

    private void Update()
    {
        if (HotkeyManager.IsKey(HotKey.Escape))
        {
            PopupWindowsManager.ClosePopup();
        }
    }

    private void CreateNewMeeting()
    {
        GetController<RemoteSupportSchedulePanelController>().OpenCreateScheduleForm();
    }

    private void OnSocketEvents(Socket socket, string msg)
    {
        SocketMessage message = JsonConvert.DeserializeObject<SocketMessage>(msg);
        // Drops echoes of messages this socket sent itself.
        if (SocketNetworkManager.m_socketManager.Socket.Id == message.SenderSocketId)
        {
            return;
        }

        if (Singleton<RemoteConnectionManager>.HasInstance)
        {
            // message.data is parsed as room data for every message type; messages for the room
            // this device is already in are ignored.
            SupportRoomData roomData = JsonConvert.DeserializeObject<SupportRoomData>(message.data);
            if (roomData != null && Singleton<RemoteConnectionManager>.Instance.ActiveCallRoom.RoomIdentifier == roomData.RoomIdentifier)
            {
                return;
            }
        }

        if (ShouldUpdateCurrentCallSocketMessage(message))
        {
            currentIncomingCallSocketMessage.Value = message;
        }

        // Example: rejectTime 100 and a request at Time.time 108 gives 8 > 10 false, so it is
        // dropped; one at 111 opens the popup.
        if (Time.time - rejectTime > CALL_COOL_DOWN_TIME && message.MessageIdRef == MessageId.CallRequested)
        {
            OnIncomingCall(message);
        }
    }

    private bool ShouldUpdateCurrentCallSocketMessage(SocketMessage message)
    {
        // True only for a CallRequested whose roomId differs from the stored one, so repeats for
        // the same room leave the variable unassigned.
        return message.MessageIdRef == MessageId.CallRequested
               && (currentIncomingCallSocketMessage.Value == null || message.roomId != currentIncomingCallSocketMessage.Value.roomId);
    }

    private void OnIncomingCall(SocketMessage message)
    {
        lastMessageTime = DateTime.Now;
        // While an accept is in progress, further requests just close the popup and stop the
        // watcher.
        if (acceptingCall)
        {
            ValidateIncomingCallClosed();
            return;
        }

        PopupWindowsManager.OpenIncomingCallPopup(message, () => OnCallAccepted(message), () => OnCallDecline(message));

        // Only one watcher coroutine runs; later requests only refresh lastMessageTime.
        if (incomingCallCoroutine == null)
        {
            incomingCallCoroutine = StartCoroutine(ValidateIncomingCallEnumerator(message));
        }
    }

    private IEnumerator ValidateIncomingCallEnumerator(SocketMessage message)
    {
        // Example: requests at t = 0, 1.0 and 2.0 s keep the popup open until about t = 3.5 s,
        // when none has arrived for 1.5 s.
        while ((DateTime.Now - lastMessageTime).TotalSeconds < 1.5f)
        {
            yield return null;
        }

        PopupWindowsManager.ClosePopup();
        incomingCallCoroutine = null;
        ClearIncomingCallSocketMessage();
    }

    private void OnCallAccepted(SocketMessage callingMessage)
    {
        // Guards against both the popup button and the native notification accepting the same
        // call.
        if (acceptingCall)
        {
            return;
        }

        acceptingCall = true;
        // RunThen clears acceptingCall once the setup coroutine finishes, including when it stops
        // early on a failure.
        StartCoroutine(RunThen(CreateRemoteSupportIntegrator(() =>
        {
            // If setup left no connection manager, the accept is abandoned without announcing
            // CallStarted.
            if (!Singleton<RemoteConnectionManager>.HasInstance)
            {
                acceptingCall = false;
                return;
            }
            JoinRoom(callingMessage);
        }), () => acceptingCall = false));

        // Restarting the cooldown drops the caller's further requests for 10 s.
        rejectTime = Time.time;
        if (incomingCallCoroutine != null)
        {
            StopCoroutine(incomingCallCoroutine);
            incomingCallCoroutine = null;
        }
    }

    private void OnCallDecline(SocketMessage callingMessage)
    {
        ClearIncomingCallSocketMessage();

        // Sends CallRejected to the caller's device room, tagged with this socket's ID so this
        // client's own handler skips the echo.
        SocketMessage message = new SocketMessage();
        message.MessageIdRef = MessageId.CallRejected;
        message.Sender = (AppUserShort)ApplicationConfig.ActiveUser;
        message.roomId = callingMessage.Sender.DeviceGuid;
        message.SenderSocketId = SocketNetworkManager.m_socketManager.Socket.Id;
        SocketNetworkManager.m_socketManager.EmitAll("RoomMessage", JsonConvert.SerializeObject(message));

        rejectTime = Time.time;
        if (callCoroutine != null)
        {
            StopCoroutine(callCoroutine);
        }

        if (incomingCallCoroutine == null)
        {
            return;
        }
        StopCoroutine(incomingCallCoroutine);
        incomingCallCoroutine = null;
    }

    /// <summary>
    /// Blanks roomId on the object before dropping it, so anything still holding that same instance
    /// sees an empty roomId.
    /// </summary>
    private void ClearIncomingCallSocketMessage()
    {
        if (currentIncomingCallSocketMessage.Value == null)
        {
            return;
        }
        currentIncomingCallSocketMessage.Value.roomId = string.Empty;
        currentIncomingCallSocketMessage.Value = null;
    }

    /// <summary>
    /// Requires a RemoteConnectionManager instance, which OnCallAccepted checks before calling.
    /// Announces CallStarted to the caller's device room, then joins the room described in the
    /// original message's data.
    /// </summary>
    public void JoinRoom(SocketMessage callingMessage)
    {
        SocketMessage message = new SocketMessage();
        message.MessageIdRef = MessageId.CallStarted;
        message.Sender = (AppUserShort)ApplicationConfig.ActiveUser;
        // The announced device ID is the connection manager's, not ApplicationConfig.DeviceGUID.
        message.Sender.DeviceGuid = Singleton<RemoteConnectionManager>.Instance.DeviceGUID;
        message.roomId = callingMessage.Sender.DeviceGuid;
        message.SenderSocketId = SocketNetworkManager.m_socketManager.Socket.Id;
        SocketNetworkManager.m_socketManager.EmitAll("RoomMessage", JsonConvert.SerializeObject(message));

        Singleton<RemoteConnectionManager>.Instance.IsCall = true;
        Singleton<RemoteConnectionManager>.Instance.JoinRoom(JsonConvert.DeserializeObject<SupportRoomData>(callingMessage.data));
        acceptingCall = false;
        ValidateIncomingCallClosed();
        ClearIncomingCallSocketMessage();
    }

    private void ValidateIncomingCallClosed()
    {
        PopupWindowsManager.CloseIncomingCallPopup();
        if (incomingCallCoroutine != null)
        {
            StopCoroutine(incomingCallCoroutine);
        }
        incomingCallCoroutine = null;
    }

    private void ShowCanvas()
    {
        // canvasGroup is only assigned during a session (CreateRemoteSupportIntegrator) and reset
        // in OnCallEnded.
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    private void HideCanvas()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    private void OnDestroy()
    {
        if (Singleton<RemoteConnectionManager>.HasInstance)
        {
            Singleton<RemoteConnectionManager>.Instance?.OnCallStarted.RemoveListener(OnCallStarted);
            Singleton<RemoteConnectionManager>.Instance?.OnCallEndedEvent.RemoveListener(OnCallEnded);
        }

        // SocketNetworkManager.OnMessage is static, so it would keep this destroyed controller
        // referenced without this removal.
        SocketNetworkManager.OnMessage -= OnSocketEvents;

        if (PostLoginManager.Instance)
        {
            PostLoginManager.Instance.OnLogout.RemoveListener(OnCallEnded);
        }
    }

    public void CreateMeeting()
    {
        // Ignored while a meeting is being created or a session already exists.
        if (creatingMeeting || remoteSupportIntegrator != null)
        {
            return;
        }

        creatingMeeting = true;
        StartCoroutine(RunThen(CreateRemoteSupportIntegrator(() =>
        {
            createMeetingEvent.Invoke();
            creatingMeeting = false;
        }), () => creatingMeeting = false));
    }

    /// <summary>
    /// Used as the fallback in OpenScheduledRemoteSupport to create a meeting with a given ID and
    /// password when it cannot be joined; it does not consult the guards of the parameterless
    /// overload.
    /// </summary>
    public void CreateMeeting(string meetingId, string password)
    {
        creatingMeeting = true;
        StartCoroutine(CreateRemoteSupportIntegrator(() =>
        {
            if (Singleton<RemoteConnectionManager>.Instance)
            {
                Singleton<RemoteConnectionManager>.Instance.CreateMeeting(meetingId, password);
            }
            creatingMeeting = false;
        }));
    }

    private IEnumerator CreateRemoteSupportIntegrator(Action onCreation)
    {
        // Leaves the immersive room first and gives it 0.5 s before the session object is created.
        if (isImmersiveRoomOpen.Value)
        {
            exitDigitalTwinEvent.Invoke();
            yield return new WaitForSeconds(0.5f);
        }

        // An existing session is ended, then the coroutine waits until OnCallEnded (hooked to the
        // manager's end event) has reset remoteSupportIntegrator to null.
        if (remoteSupportIntegrator != null)
        {
            Singleton<RemoteConnectionManager>.Instance.EndCall();
            yield return new WaitForSeconds(1f);
            yield return new WaitWhile(() => remoteSupportIntegrator != null);
        }

        // C# forbids yield return inside a try block with a catch clause, so each risky step gets
        // its own try between the waits.
        try
        {
            remoteSupportIntegrator = Instantiate(Resources.Load<RemoteSupportIntegrationManager>("Remote Support"));
            // Keeps the session object alive across scene loads; OnCallEnded is what destroys it.
            DontDestroyOnLoad(remoteSupportIntegrator);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            ToastManager.Show("Failed to create meeting");
            // Resets whatever partial state exists before stopping.
            OnCallEnded();
            yield break;
        }

        // The canvas and manager events are used only after the prefab reports Initialized.
        yield return new WaitUntil(() => remoteSupportIntegrator.Initialized);

        try
        {
            canvasGroup = remoteSupportIntegrator.RemoteSupportCanvas.GetComponent<CanvasGroup>();
            canvasGroup.blocksRaycasts = true;
            Singleton<RemoteConnectionManager>.Instance.OnCallStarted.AddListener(OnCallStarted);
            Singleton<RemoteConnectionManager>.Instance.OnCallEndedEvent.AddListener(OnCallEnded);
            // From here a failed call or an ended call both route to OnCallEnded.
            failRemoteSupportCallEvent += new Action(OnCallEnded);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            ToastManager.Show("Failed to create meeting");
            // Once the manager exists, failure goes through EndCall, which reaches OnCallEnded via
            // the listener just added.
            if (Singleton<RemoteConnectionManager>.HasInstance)
            {
                Singleton<RemoteConnectionManager>.Instance.EndCall();
            }
            else
            {
                OnCallEnded();
            }
            yield break;
        }

        // A short delay before the caller's callback runs.
        yield return new WaitForSeconds(0.05f);

        try
        {
            onCreation?.Invoke();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            ToastManager.Show("Failed to create meeting");
            if (Singleton<RemoteConnectionManager>.HasInstance)
            {
                Singleton<RemoteConnectionManager>.Instance.EndCall();
            }
            else
            {
                OnCallEnded();
            }
        }
    }

    /// <summary>
    /// Runs after when routine finishes, including after a yield break, but not if the coroutine is
    /// stopped or throws.
    /// </summary>
    private IEnumerator RunThen(IEnumerator routine, Action after)
    {
        yield return routine;
        after();
    }

    private void OnCallStarted()
    {
        ShowCanvas();
    }

    private void OnCallEnded()
    {
        if (callCoroutine != null)
        {
            StopCoroutine(callCoroutine);
        }

        // Redraws the users list with no data when the session ends.
        usersListViewer.Draw(NoData.NONE);

        // Unity's overloaded null check also catches an already destroyed object; the field is
        // reset either way so new sessions can start.
        if (remoteSupportIntegrator)
        {
            Destroy(remoteSupportIntegrator.gameObject);
        }
        remoteSupportIntegrator = null;
        canvasGroup = null;

        if (Singleton<RemoteConnectionManager>.HasInstance)
        {
            Singleton<RemoteConnectionManager>.Instance.OnCallStarted.RemoveListener(OnCallStarted);
            Singleton<RemoteConnectionManager>.Instance.OnCallEndedEvent.RemoveListener(OnCallEnded);
            failRemoteSupportCallEvent -= new Action(OnCallEnded);
        }
    }

    private void ShowCallDevicePopup()
    {
        // No call popup while a session exists.
        if (remoteSupportIntegrator != null)
        {
            return;
        }
        openCallDevicePopupEvent.Invoke();
    }

    private void OpenUsersList()
    {
        GetController<PagesController>().OpenUsersList();
    }

    private void CallDevice(string deviceID)
    {
        lastInputString = deviceID;
        // Stored so OnCallEnded or OnCallDecline can stop the setup early.
        callCoroutine = StartCoroutine(CreateRemoteSupportIntegrator(() =>
        {
            if (!Singleton<RemoteConnectionManager>.HasInstance)
            {
                return;
            }

            UnityAction onCallStarted = null;
            // One-shot listener: once the meeting starts, it raises the call for deviceID and then
            // removes itself so later call starts do not re-call.
            onCallStarted = () =>
            {
                callDeviceEvent.Invoke(deviceID);
                Singleton<RemoteConnectionManager>.Instance.OnCallStarted.RemoveListener(onCallStarted);
                ToastManager.ShowInstantly("Calling device " + deviceID, 2f);
            };
            Singleton<RemoteConnectionManager>.Instance.OnCallStarted.AddListener(onCallStarted);
            // Starting the meeting is what eventually fires OnCallStarted and so the listener
            // above.
            createMeetingEvent.Invoke();
        }));
    }

    private void CallUser(AppUser user)
    {
        callCoroutine = StartCoroutine(CreateRemoteSupportIntegrator(() =>
        {
            if (!Singleton<RemoteConnectionManager>.Instance)
            {
                return;
            }

            UnityAction onCallStarted = null;
            onCallStarted = () =>
            {
                // The user is called only once the meeting manager's CanCallUser condition is met.
                Functions.Instance.CallAfterConditionIsMet(
                    SingletonMonoBehavior<SupportARMeetingManager>.Instance.CanCallUser,
                    () => SingletonMonoBehavior<SupportARMeetingManager>.Instance.CallUser(user),
                    -1f);
                Singleton<RemoteConnectionManager>.Instance.OnCallStarted.RemoveListener(onCallStarted);
            };
            Singleton<RemoteConnectionManager>.Instance.OnCallStarted.AddListener(onCallStarted);
            createMeetingEvent.Invoke();
        }));
    }

    private void OpenJoinMeetingPanel()
    {
        OpenJoinMeetingPanel(false);
    }

    public void OpenJoinMeetingPanel(bool showMyDeviceIDTitle, Func<Vector3> getWorldSpacePosition = null)
    {
        if (remoteSupportIntegrator != null)
        {
            return;
        }

        string deviceId = ApplicationConfig.DeviceGUID;
        // Shows this device's ID as the title only when asked; input must be exactly
        // ROOM_ID_LENGTH characters.
        PopupWindowsManager.OpenNumberInputPopup("Enter meeting ID", "", showMyDeviceIDTitle ? deviceId : "", "Meeting ID",
            id => JoinMeeting(id, showMyDeviceIDTitle, getWorldSpacePosition),
            s => s.Length == ROOM_ID_LENGTH,
            lastInputString, "Join", getWorldSpacePosition, ROOM_ID_LENGTH, false);
    }

    private void JoinMeeting(string meetingId, bool showMyDeviceIDTitle, Func<Vector3> getWorldSpacePosition = null, Action onFail = null)
    {
        // First tries without a password; the error status decides whether to ask for one.
        SupportRoomNetworkManager.GetRoom(meetingId, "")
            .Then((SupportRoomResponseData data) =>
            {
                StartCoroutine(CreateRemoteSupportIntegrator(() =>
                {
                    Singleton<RemoteConnectionManager>.Instance.JoinRoom(data.room);
                }));
            })
            .Fail((object error) =>
            {
                // The Fail payload is cast to HTTPResponse, so a non-HTTP error here throws.
                HTTPResponse response = (HTTPResponse)error;
                if (response.StatusCode == 532)
                {
                    if (onFail == null)
                    {
                        ToastManager.Show("Meeting not found or host is offline.", 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor, 16);
                    }
                    else
                    {
                        onFail.Invoke();
                    }
                }
                else if (response.StatusCode == 533)
                {
                    // This status means a password is required, so the password popup opens for
                    // the same meeting.
                    OpenPasswordPopup(meetingId, showMyDeviceIDTitle, getWorldSpacePosition);
                }
                else if (response.StatusCode == 413)
                {
                    ToastManager.Show("The meeting is full", 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor, 16);
                }
                // Runs after every failure status, including the one that opens the password
                // popup.
                OnCallEnded();
            });
    }

    private void OpenPasswordPopup(string meetingId, bool showMyDeviceIDTitle, Func<Vector3> getWorldSpacePosition = null)
    {
        string deviceId = ApplicationConfig.DeviceGUID;
        // Input must be exactly PASSWORD_LENGTH characters.
        PopupWindowsManager.OpenNumberInputPopup("Enter password", "", showMyDeviceIDTitle ? deviceId : "", "Password",
            password => JoinMeetingWithPassword(meetingId, password),
            s => s.Length == PASSWORD_LENGTH,
            lastInputString, "Join", getWorldSpacePosition, PASSWORD_LENGTH, false);
    }

    public void JoinMeetingWithPassword(string meetingID, string meetingPassword, Action onFail = null)
    {
        SupportRoomNetworkManager.GetRoom(meetingID, meetingPassword)
            .Then((SupportRoomResponseData data) =>
            {
                StartCoroutine(CreateRemoteSupportIntegrator(() =>
                {
                    // The entered password is copied onto the room data before joining.
                    data.room.Password = meetingPassword;
                    Singleton<RemoteConnectionManager>.Instance.JoinRoom(data.room);
                }));
            })
            .Fail((object error) =>
            {
                HTTPResponse response = (HTTPResponse)error;
                if (response.StatusCode == 532)
                {
                    if (onFail == null)
                    {
                        ToastManager.Show("Meeting not found or host is offline.", 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor, 16);
                        return;
                    }
                    onFail.Invoke();
                    return;
                }

                // On a mismatch the popup is reopened, without the device ID title or position.
                if (response.StatusCode == 533)
                {
                    ToastManager.Show("Password Mismatch", 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor, 16);
                    OpenPasswordPopup(meetingID, false);
                    return;
                }

                if (response.StatusCode == 413)
                {
                    ToastManager.Show("The meeting is full", 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor, 16);
                }
            });
    }

    public void OpenScheduledRemoteSupport(ScheduleCreationFormData meetingData)
    {
        // Example: a scheduled meeting with no password joins directly; with a password, a
        // not-found status (532) runs the fallback, which creates the meeting with that same ID
        // and password.
        if (string.IsNullOrEmpty(meetingData.MeetingPassword))
        {
            JoinMeeting(meetingData.MeetingID, false);
            return;
        }

        JoinMeetingWithPassword(meetingData.MeetingID, meetingData.MeetingPassword,
            () => CreateMeeting(meetingData.MeetingID, meetingData.MeetingPassword));
    }
}
