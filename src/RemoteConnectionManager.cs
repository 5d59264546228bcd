/*
 * Runs the local device's remote-support calls and meetings. At start it derives a device id,
 * joins a socket room under that id, and handles incoming socket messages (call requested,
 * started, rejected, ended) by updating the incoming-call panel, the pending invitations and the
 * meeting state. Meeting state lives in scriptable variables shared with other components: whether
 * support is open, the active room and the fullscreen video. Meetings are either created through
 * SupportRoomNetworkManager promises or joined directly; both paths then update ActiveCallRoom and
 * ApplicationConfig before ConferenceApp joins. Layout methods drop destroyed video holders and
 * switch between the general and fullscreen presentation, while microphone choice and virtual
 * camera processing are kept in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BestHTTP.SocketIO;
using FrostweepGames.VoicePro;
using Frontline.Data;
using SELVEVIK.Tools;
using Newtonsoft.Json;
using MaterialUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;
using UnifiedIO;
using File = UnifiedIO.File;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Static;
using Microsoft.MixedReality.Toolkit.UI;
using TMPro;
using Unity.Collections;
using SELVEVIK.Modules.Popups;
using SELVEVIK.Managers.Panelmanager;
/// <summary>
/// Holds the reference to the conference app.
/// Handle incoming calls and generate meeting information for the current instance.
/// </summary>
public class RemoteConnectionManager : Singleton<RemoteConnectionManager>
{
    [SerializeField] CallNotificationService callNotificationService;
    [SerializeField] PopupsService popupsService;
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportOpen;
    [SerializeField] private ScriptableVariable<bool> isProcessingVideoRemoteSupportVariable;
    /// <summary>
    /// Backing store for ActiveCallRoom, shared through the scriptable variable so other components
    /// see the same room.
    /// </summary>
    [SerializeField] private ScriptableVariable<SupportRoomData> activeSupportRoomData;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportInfoPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportMinimized;
    /// <summary>
    /// A non-null value means the fullscreen layout is active; IsFullscreen reads it directly
    /// instead of the local isFullscreen field.
    /// </summary>
    [SerializeField] private ScriptableVariable<RemoteViewHolder> currentVideoInFullscreen;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportSelfVideoEnabled;
    [SerializeField] private ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker startRemoteSupportCallEvent;
    [SerializeField] private ScriptableEventInvoker endRemoteSupportCallEvent;
    /// <summary>
    /// Raising this event runs CreateMeeting() with no arguments; it is hooked up in InitEvents and
    /// unhooked in OnDestroy.
    /// </summary>
    [SerializeField] private ScriptableEventListener createMeetingEvent;
    [SerializeField] private ScriptableEventInvoker failRemoteSupportCallEvent;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
    
    /// <summary>
    /// Whether the local user is in a meeting.
    /// </summary>
    private bool isInMeeting;

    public ConferenceApp MainCallAppUi;

    public ContactList ContactList;
    public TextMeshProUGUI ThisDeviceGuid;
    public TMP_InputField CustomRoomInputField;
    public Button CallCustomGO;
    public string DeviceGUID;
    public Transform SmallPlayerControl;
    public Transform LargePlayerControl;

    public UnityEvent OnEnlargeEvent;
    public UnityEvent OnMinimizeEvent;
    public UnityEvent OnCallRequestedEvent;
    public UnityEvent OnCallIncoming;
    public UnityEvent OnCallStarted;
    public UnityEvent OnCallEndedEvent;
    public UnityEvent OnCallRejected;
    public Action<AppUser> CallRejectedEvent;
    public Action<AppUser> CallAcceptedEvent;
    
    /// <summary>
    /// Whether the user is currently calling.
    /// </summary>
    public bool IsCalling = false;

    public Panel mainPanel;
 
    /// <summary>
    /// Only this class can change the value, and every change is copied to isRemoteSupportOpen so
    /// listeners on the variable see each change.
    /// </summary>
    public bool IsInMeeting
    {
        get { return isInMeeting;}
        private set
        {
            isInMeeting = value;
            isRemoteSupportOpen.Value = value;
        }
    }
    /// <summary>
    /// Emails of invited users whose answer is still pending. An entry is removed when that sender
    /// starts, rejects or ends the call. Adding the same email twice keeps two entries, and each
    /// answer removes only one of them.
    /// </summary>
    private List<string> invitationCalls = new List<string>();
    public float CallMaxTime = 60;
    public UnityEventBool OnIsInCall;
    public GameObject LowerToggleBar;

    public Transform PresentationHolder;
    public Transform OtherHolder;
    public Transform PresentationOtherMainHolder;
    public Transform[] GeneralRows;

    public UnityEventBool OnFullscreenEvent;
    public UnityEventBool OnFullscreenOppositeEvent;
    public UnityEventBool IsSinlgeEvent;
    public UnityEventBool IsMultiEvent;
    private bool isFullscreen = false;
    public RemoteViewHolder ActiveView;

    public bool IsFullscreen => currentVideoInFullscreen.Value != null;
    public bool IsHost;
    /// <summary>
    /// The setter dereferences the new value, so it must not be null. Any room with an empty
    /// RoomServerId gets the default conference socket endpoint, so ActiveCallRoom always has a
    /// server id after assignment.
    /// </summary>
    public SupportRoomData ActiveCallRoom {
        get => activeSupportRoomData.Value;
        set
        {
            activeSupportRoomData.Value = value;
            if (activeSupportRoomData.Value.RoomServerId.IsNullOrEmpty())
            {
                activeSupportRoomData.Value.RoomServerId = ApplicationConfig.GetDefaultConferenceAppSocketEndPoint;
                Debug.Log("RoomServerId is empty, setting default value : " + activeSupportRoomData.Value.RoomServerId);
            }
        }
    }
    

    public GameObject ConnectingGameObject;
    public MeetingInfoPanelViewer meetingInfoPanelViewerRef;
    public UnityEventBool OnEnableMinimize;
    public static float voiceThresholdHigh = 0.65f;
    public static float voiceThreshold = 0.09f;
    public bool IsCall = true;
    public bool DoProcessVirtualCamera = false;
    public MaterialDropdown microphonesDropdown;
    public List<string> MicOptions;
    public Panel pagesPanel;
    private Button micDropdownBtn;
    public RoomChatManager chat;
    private bool invitationDeviceCall;
    private ARCameraManager arCameraManager;
    private string _lastNativeNotificationId;

    /// <summary>
    /// Whether the presently user viwed in big screen.
    /// </summary>
    public bool IsLargePlayer = false;
    /// <summary>
    /// Returns Some only when the singleton exists, ActiveView is set and that view holds AR frame
    /// information; any missing link gives None, so callers never touch a null view.
    /// </summary>
    public static Option<SupportArSystemType> GetActiveFrameSystemType()
    {
        if (Singleton<RemoteConnectionManager>.HasInstance && Singleton<RemoteConnectionManager>.Instance.ActiveView != null &&
            Singleton<RemoteConnectionManager>.Instance.ActiveView.ActiveArFrameInformation != null)
        {
            return Option<SupportArSystemType>.Some(Singleton<RemoteConnectionManager>.Instance.ActiveView.ActiveArFrameInformation.SupportArSystemType);
        }

        return Option<SupportArSystemType>.None;
    }

    /// <summary>
    /// Resets the open flag when the scene loads. Also caches the dropdown's Button and looks up
    /// the ARCameraManager once; that lookup gives null in scenes without AR, which
    /// SetToggleProcessCamera checks for.
    /// </summary>
    private void Awake()
    {
        isRemoteSupportOpen.Value = false;
        if (microphonesDropdown){
            microphonesDropdown.gameObject.TryGetComponent(out micDropdownBtn);
        }
        RemoteViewHolder.onTalk += OnTalkState;
        arCameraManager = FindObjectOfType<ARCameraManager>();
        InitEvents();
    }

    /// <summary>
    /// Any change to the minimized flag, whatever its new value, shrinks the player controls
    /// through SetControlStateFalse.
    /// </summary>
    private void InitEvents()
    {
        createMeetingEvent += new Action(CreateMeeting);
        isRemoteSupportMinimized.OnValueChanged += SetControlStateFalse;
    }

    /// <summary>
    /// The socket and talk events are static, so these handlers must be removed here; otherwise
    /// those events keep calling this instance after it is destroyed.
    /// </summary>
    public void OnDestroy()
    {
        RemoteConnectionInterface.LeaveRoomEvent -= EndCallAndSkipCallback;
        SocketNetworkManager.OnMessage -= SocketNetworkManagerOnOnMessage;
        SocketNetworkManager.OnSocketConnected -= SocketNetworkManagerOnOnSocketConnected;
        RemoteViewHolder.onTalk -= OnTalkState;
        createMeetingEvent -= new Action(CreateMeeting);
        isRemoteSupportMinimized.OnValueChanged -= SetControlStateFalse;
    }

    /// <summary>
    /// Builds the device id, then the session id. Next it joins the device's socket room, hooks up
    /// message handling and starts polling microphones. The id is used below as three 3-character
    /// groups.
    /// </summary>
    void Start()
    {
        try
        {
            //get unique string and length limited to 9 digits
            DeviceGUID = Functions.StringToInt(SystemInfo.deviceUniqueIdentifier, true);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            // The fallback id is stored with ES3, so a device that cannot produce an id from its
            // identifier keeps the same random id across launches.
            if (ES3.KeyExists("DeviceGUID"))
            {
                DeviceGUID = ES3.Load<string>("DeviceGUID");
            }
            else
            {
                DeviceGUID = Functions.GetRandom10DigitsNumber(9);
                ES3.Save<string>("DeviceGUID", DeviceGUID);
            }
          
        }
        MainCallAppUi = ConferenceApp.Instance;
		
        ApplicationConfig.DeviceGUID = DeviceGUID;
        // WasSessionSet makes the session id get created once per run, even when this component
        // starts more than once.
        if (!ApplicationConfig.WasSessionSet)
        {
            ApplicationConfig.WasSessionSet = true;
            ApplicationConfig.SessionId = Guid.NewGuid().ToString("N");
        }

        if (ThisDeviceGuid != null)
        {
            // Requires DeviceGUID to have at least 9 characters; "123456789" is shown as "123 456
            // 789 ".
            ThisDeviceGuid.text = DeviceGUID.Substring(0, 3) + " " + DeviceGUID.Substring(3, 3) + " " +
                                         DeviceGUID.Substring(6, 3) + " ";
        }
        // Joining the room named after the device id lets calls addressed to this device arrive.
        // The CallEnded handling compares packet.roomId with this same id.
        SocketNetworkManager.Instance.JoinRoom(ApplicationConfig.DeviceGUID);
        try
        {
            // If the socket is not yet connected, the message handler is attached later through
            // OnSocketConnected; Init replaces the handler, so it is attached once on either path
            // and after each reconnect.
            if (SocketNetworkManager.m_socketManager != null && SocketNetworkManager.Instance.isConnected)
            {
                Init();
            }
            else
            {
                SocketNetworkManager.OnSocketConnected += SocketNetworkManagerOnOnSocketConnected;
            }
        }
        catch (Exception e)
        {
            SocketNetworkManager.OnSocketConnected += SocketNetworkManagerOnOnSocketConnected;
        }

        // A room leave raised elsewhere ends the call without raising the end-call events (see
        // EndCall(bool)).
        RemoteConnectionInterface.LeaveRoomEvent += EndCallAndSkipCallback;
        try
        {
            RefreshMicrophonesButtonOnClickHandler();
        }
        catch (Exception e)
        {

            Debug.Log(e);
            // The exception is rethrown, so a failure here stops Start and the repeating refresh
            // below is never scheduled.
            throw;
        }
        // Polls again every 5 seconds, after a first delay of 5 seconds, so microphones plugged in
        // later appear in the dropdown.
        InvokeRepeating(nameof(RefreshMicrophonesButtonOnClickHandler), 5, 5);
    }
    /// <summary>
    /// Returns true for any sender while a device invitation is pending, not only for listed
    /// emails.
    /// </summary>
    private bool isInvitationCall(string email)
    {
        return invitationCalls.Contains(email) || invitationDeviceCall;
    }
    /// <summary>
    /// A null argument marks a pending device invitation through the flag instead of adding a list
    /// entry.
    /// </summary>
    public void StartInvitationCall(string data)
    {
        if (data != null)
        {
            invitationCalls.Add(data);
        }
        else
        {
            invitationDeviceCall = true;
        }
    }

    public void StartInvitationDeviceCall(string data)
    {
        invitationCalls.Add(data);
    }

    /// <summary>
    /// When enabled, picks the first device whose lowercase name contains a bluetooth marker;
    /// without such a device, or when disabled, it falls back to the first device in the list.
    /// </summary>
    public void SetBluetoothMicState(bool state)
    {
        if (state)
        {
            foreach (var VARIABLE in CustomMicrophone.devices)
            {
                if (VARIABLE.ToLower().Contains("bluetoothhfp")|| VARIABLE.ToLower().Contains("bluetooth"))
                {
                    Recorder.Instance.SetMicrophone(VARIABLE);
                    return;
                }
            }
            Recorder.Instance.SetMicrophone(CustomMicrophone.devices[0]);
            
        }
        else
        {
            Recorder.Instance.SetMicrophone(CustomMicrophone.devices[0]);
        }
    }


    /// <summary>
    /// The dropdown index is used as an index into CustomMicrophone.devices, matching the order in
    /// which the refresh method adds the options. Negative indexes, or a lack of connected devices,
    /// leave the recorder unchanged.
    /// </summary>
    public void MicrophoneDropdownOnValueChanged(int index)
    {
        if(index >= 0 && CustomMicrophone.HasConnectedMicrophoneDevices())
            Recorder.Instance.SetMicrophone(CustomMicrophone.devices[index]);
    }

    /// <summary>
    /// Asks for microphone permission on every call, even when no dropdown is assigned. The options
    /// are added again only when the device count differs from the dropdown's option count, and the
    /// dropdown button stays clickable only while at least one device exists.
    /// </summary>
    public void RefreshMicrophonesButtonOnClickHandler()
    {
        CustomMicrophone.RequestMicrophonePermission();
        if (microphonesDropdown == null)
        {
            return;
        }
        microphonesDropdown.ClearData();
        var newMics = CustomMicrophone.devices.ToList();
        if (newMics.Count == microphonesDropdown.optionDataList.options.Count)
        {
            return;
        }
        foreach (string VARIABLE in newMics)
        {
            microphonesDropdown.AddData(new OptionData(VARIABLE));
        }

        if (micDropdownBtn)
        {
            micDropdownBtn.interactable = newMics.Count != 0;
        }
    }

    public void ToggleProcessCamera()
    {
        SetToggleProcessCamera(!DoProcessVirtualCamera);
    }
    
    /// <summary>
    /// Does nothing without a VirtualCamera. Otherwise it applies the state to the camera, to the
    /// scriptable variable and to AR autofocus. Update copies the camera's ProcessCamera back into
    /// DoProcessVirtualCamera every frame.
    /// </summary>
    public void SetToggleProcessCamera(bool state)
    {
        if (VirtualCamera.Instance == null)
        {
            return;
        }
        
        Debug.Log($"SetToggleProcessCamera DoProcessVirtualCamera:{DoProcessVirtualCamera} state:{state}");
        DoProcessVirtualCamera = state;
        if (VirtualCamera.Instance)
        {
            VirtualCamera.Instance.SetProcessCamera(state);
        }
        isProcessingVideoRemoteSupportVariable.Value = DoProcessVirtualCamera;
        if (arCameraManager != null)
            arCameraManager.autoFocusRequested = state;
    }

    public void EnableMinmize(bool state)
    {
        OnEnableMinimize?.Invoke(state);
    }

    /// <summary>
    /// The first join starts the call, and later joins only redo the layout. Frame sending is
    /// turned on 0.5 seconds later, after the layout has settled.
    /// </summary>
    public void OnUserJoined()
    {
        if (ConnectingGameObject)
        {
            ConnectingGameObject.SetActive(false);
        }
        if (IsInMeeting == false)
        {
            CallStarted();
        }

        ValidateAllVideosHolders();
        if (!IsFullscreen)
        {
            UpdateLayouts();
            SetGeneralLayout();
        }
        else
        {
            if (currentVideoInFullscreen.Value == null)
            {
                //remote support technical difficulties fix
                SetGeneralLayout();
                return;
            }
            UpdateAllViewers();
        }
        Invoke(nameof(TriggerFrameUpdate), 0.5f);
    }
    public void TriggerFrameUpdate()
    {
        if (SupportARManager.Instance)
        {
            SupportARManager.Instance.SetSendState(true);
        }
    }

    /// <summary>
    /// During a call, when only one video entry remains the layout is left as it is.
    /// </summary>
    public void OnUserLeft()
    {
        ValidateAllVideosHolders();
        if (IsCall && MainCallAppUi.AllVideosData.Count == 1)
        {
            return;
        }

        // Fullscreen with no active view cannot be shown, so the general layout is restored first.
        if (IsFullscreen && !ActiveView)
        {
            SetGeneralLayout();
        }

        if (!IsFullscreen)
        {
            UpdateLayouts();
        }
        else
        {

            //if current fullscreen object somehow gets destroyed (the user left the room)
            //switch back to default layout and recalculate all video sizes
            bool flag = false;
            foreach (var VARIABLE in MainCallAppUi.AllVideosData)
            {
                if (currentVideoInFullscreen.Value == VARIABLE.uiObject.GetComponent<RemoteViewHolder>())
                {
                    flag = true;
                }
            }

            if (flag == false)
            {
                SetGeneralLayout();
            }
        }
    }
    /// <summary>
    /// Walks backwards so RemoveAt does not shift entries that are still to be checked; Unity's
    /// destroyed objects test false here.
    /// </summary>
    public void ValidateAllVideosHolders()
    {
        for (int i = MainCallAppUi.AllVideosData.Count - 1; i >= 0; i--)
        {
            if (!MainCallAppUi.AllVideosData[i].uiObject)
            {
                MainCallAppUi.AllVideosData.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Raises the single or multi event from the video count. Per row the value is at least 2, and
    /// otherwise a third of the count rounded up; for example 7 videos give ceil(2.33) = 3.
    /// </summary>
    public void UpdateLayouts()
    {

        if (MainCallAppUi.AllVideosData.Count == 1)
        {
            IsSinlgeEvent?.Invoke(true);
        }
        else
        {
            IsMultiEvent?.Invoke(true);
        }

        int maxValForRow = Mathf.Max(2, Mathf.CeilToInt(MainCallAppUi.AllVideosData.Count / 3f));
        int rows = 0;
        bool empty = false;
        for (int i = 0; i < MainCallAppUi.AllVideosData.Count;)
        {
            for (int j = 0; j < maxValForRow; j++)
            {
                if (i + j >= MainCallAppUi.AllVideosData.Count)
                {
                    empty = true;
                    break;
                }
            }

            if (empty)
            {
                break;
            }
            rows++;
            i += maxValForRow;
        }
        UpdateAllViewers();
    }

    public void SetActivView(RemoteViewHolder view)
    {
        ActiveView = view;
    }
    
    /// <summary>
    /// Moves the chosen view to the top of PresentationHolder. With one video or none it shows that
    /// view alone and hides the holder for the others. With more, every view resizes for
    /// presentation, and currentVideoInFullscreen ends up on the chosen view.
    /// </summary>
    public void SetUserFullscreen(RemoteViewHolder view)
    {
        ActiveView = view;
        currentVideoInFullscreen.Value = view;
        UpdateEvents();
        view.transform.SetParent(PresentationHolder);
        view.transform.SetAsFirstSibling();
        if (MainCallAppUi.AllVideosData.Count <= 1)
        {
            view.Single();
            PresentationOtherMainHolder.gameObject.SetActive(false);
            return;
        }

        PresentationOtherMainHolder.gameObject.SetActive(true);
        view.UpdateFullscreen();
        foreach (var VARIABLE in MainCallAppUi.AllVideosData)
        {
            if (VARIABLE.uiObject.transform != view.transform)
            {
                // Inside this loop, currentVideoInFullscreen points at each non-selected view in
                // turn; it is set back to the view passed in after the loop.
                currentVideoInFullscreen.Value = VARIABLE.RemoteViewHolderRef;
                VARIABLE.RemoteViewHolderRef.UpdateFullscreen();
            }
        }
        currentVideoInFullscreen.Value = view;

    }

    /// <summary>
    /// A lone video uses the single layout and several use the fullscreen sizing. The holder for
    /// the other videos is visible only when there is more than one.
    /// </summary>
    public void UpdateAllViewers()
    {
        bool OnlyOne = MainCallAppUi.AllVideosData.Count == 1;
        foreach (var VARIABLE in MainCallAppUi.AllVideosData)
        {
            if (OnlyOne)
            {
                VARIABLE.uiObject.GetComponent<RemoteViewHolder>().Single();
            }
            else
            {

                VARIABLE.uiObject.GetComponent<RemoteViewHolder>().UpdateFullscreen();
            }
        }
        if (PresentationOtherMainHolder)
        {
            PresentationOtherMainHolder.gameObject.SetActive(MainCallAppUi.AllVideosData.Count > 1);
        }
    }

    /// <summary>
    /// The order matters: destroyed holders are dropped before the layout counts videos, and the
    /// events then publish the current fullscreen state.
    /// </summary>
    public void SetGeneralLayout()
    {
        ValidateAllVideosHolders();
        UpdateLayouts();
        UpdateEvents();
    }
    /// <summary>
    /// Raises the two events with opposite values, so each listener can bind to whichever sense it
    /// needs.
    /// </summary>
    private void UpdateEvents()
    {
        OnFullscreenEvent?.Invoke(IsFullscreen);
        OnFullscreenOppositeEvent?.Invoke(!IsFullscreen);
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is true when the loaded procedure has an
    /// identifier, or when the active procedure is THREE_D or Qualification.
    /// </summary>
    private bool IsInFusionOr3DProcedure()
    {
        return ApplicationConfig.LoadedProcedure != null && !string.IsNullOrEmpty(ApplicationConfig.LoadedProcedure.ProcedureIdentifier)
                || ApplicationConfig.ActiveProcedure != null && ( ApplicationConfig.ActiveProcedure.ProcedureType == ProcedureTypeEnum.THREE_D || ApplicationConfig.ActiveProcedure.ProcedureType == ProcedureTypeEnum.Qualification);
    }
    
    /// <summary>
    /// Returns early when the state is unchanged, so the enlarge and minimize events fire only on
    /// real changes. The pages panel follows only when turnPages is set and a fusion or 3D
    /// procedure is open.
    /// </summary>
    public void SetControlState(bool state, bool turnPages)
    {
        if (IsLargePlayer == state)
        {
            return;
        }

        IsLargePlayer = state;
        if (IsLargePlayer)
        {
            OnEnlargeEvent?.Invoke();
            if (turnPages && IsInFusionOr3DProcedure())
            {
                pagesPanel?.OpenPanel();
            }
        }
        else
        {
            OnMinimizeEvent?.Invoke();
            if (turnPages && IsInFusionOr3DProcedure())
            {
                pagesPanel?.ClosePanel();
            }
        }
    }

    /// <summary>
    /// The new minimized value is ignored; every change leads to the small controls.
    /// </summary>
    private void SetControlStateFalse(bool state)
    {
        SetControlState(false);
    }
    
    public void SetControlState(bool state)
    {
        SetControlState(state, true);
    }

    void SocketNetworkManagerOnOnSocketConnected()
    {
        Init();
    }

    /// <summary>
    /// Removing a handler that is not attached is a no-op for C# events, so this order is valid on
    /// the first call as well.
    /// </summary>
    public void Init()
    {
        SocketNetworkManager.OnMessage -= SocketNetworkManagerOnOnMessage;
        SocketNetworkManager.OnMessage += SocketNetworkManagerOnOnMessage;
    }
    
    /// <summary>
    /// OnCallStarted and OnCallState fire on every call of this method, even when the meeting was
    /// already running.
    /// </summary>
    void CallStarted()
    {
        OnCallStarted?.Invoke();
        OnCallState?.Invoke(true);
        // The meeting starts once: an answer to a call made from it starts the call again, not
        // the meeting.
        if (!IsInMeeting)
        {
            IsInMeeting = true;
            startRemoteSupportCallEvent.Invoke();
        }
    }

    /// <summary>
    /// Messages sent from this socket are ignored. Other messages are handled by type, and
    /// invitation bookkeeping is cleared in each case that handles an invitation: the sender's
    /// email entry is removed if present, otherwise the device invitation flag is cleared.
    /// </summary>
    void SocketNetworkManagerOnOnMessage(Socket s, string msg)
    {
        var packet = JsonConvert.DeserializeObject<SocketMessage>(msg.ToString());
        if (s.Id == packet.SenderSocketId)
        {
            return;
        }

        switch (packet.MessageIdRef)
        {
            case MessageId.CallRequested:
            {
                // The panel is shown only when it is not set to act on answers only.
                if (IncomingCallPanel.Instance && !IncomingCallPanel.Instance.InvokeOnAnswerOnly)
                {
                    IncomingCallPanel.Instance.ShowPanel(packet);
                    OnCallIncoming?.Invoke();
                }

                break;
            }
            case MessageId.CallStarted:
            {
                if (IncomingCallPanel.Instance)
                {
                    IncomingCallPanel.Instance.ClosePanel();
                }
                IsCalling = false;
                CallStarted();
                if (isInvitationCall(packet.Sender.Email))
                {
                    if (invitationCalls.Contains(packet.Sender.Email))
                    {
                        invitationCalls.Remove(packet.Sender.Email);
                    }
                    else
                    {
                        invitationDeviceCall = false;
                    }
                }

                CallAcceptedEvent?.Invoke(packet.Sender);
                ToastManager.ShowInstantly(packet.Sender.GetFullName() + " joined");
                break;

            }
            case MessageId.CallRejected:
            {
                if (IncomingCallPanel.Instance)
                {
                    IncomingCallPanel.Instance.ClosePanel();
                }
                if (isInvitationCall(packet.Sender.Email))
                {
                    CallRejectedEvent?.Invoke(packet.Sender);
                    ToastManager.Show($"{packet.Sender.GetFullName()} is not available", 2,ApplicationConfig.ToastBcgColor, ApplicationConfig.ToastTextColor, 16);
                    if (invitationCalls.Contains(packet.Sender.Email))
                    {
                        invitationCalls.Remove(packet.Sender.Email);
                    }
                    else
                    {
                        invitationDeviceCall = false;
                    }

                }

                break;
            }
            case MessageId.CallEnded:
            {
                if (isInvitationCall(packet.Sender.Email))
                {
                    CallRejectedEvent?.Invoke(packet.Sender);
                    if (invitationCalls.Contains(packet.Sender.Email))
                    {
                        invitationCalls.Remove(packet.Sender.Email);
                    }
                    else
                    {
                        invitationDeviceCall = false;
                    }

                }
                else
                {
    
                    // A call end that is not an invitation ends the meeting only when it refers to
                    // the room named after this device.
                    if (IsInMeeting && packet.roomId == DeviceGUID)
                    {
                        IsInMeeting = false;
                        OnEndCall();
                    }
                }
                    
                break;
            }
        }
    }

    public void CallUser(AppUser user)
    {
        if (SingletonMonoBehavior<SupportARMeetingManager>.HasInstance)
        {
            SingletonMonoBehavior<SupportARMeetingManager>.Instance.CallUser(user);
            
        }
    }
    
    public void OnCallMobile()
    {
        if (SupportARManager.Instance.SupportArSystemType == SupportArSystemType.MobileAR || SupportARManager.Instance.SupportArSystemType == SupportArSystemType.ARWithHistory)
        {
            SetToggleProcessCamera(true);
        }
    }
    /// <summary>
    /// When a CustomServer file exists in the data folder, a dialog offers its text as the server
    /// id. Confirm writes it into the room data and Cancel keeps the room as it is. Either button,
    /// or a missing file, runs the callback.
    /// </summary>
    public void ChackLocalSettings(SupportRoomData d, Action callback)
    {
        Debug.Log(Application.dataPath+"/CustomServer");
        if (File.Exists(Application.dataPath + "/CustomServer"))
        {
            string newId = File.ReadAllText(Application.dataPath + "/CustomServer");
            PopupDialogManager.Show("Attention", "Confirm",
                ((arg0, s) => {
                    d.RoomServerId = newId; 
                    callback(); 
                }), "Cancel", 
                (arg0 => { 
                    callback(); 
                }), null,
                "Custom "+newId +" Server used ", true, false, true);
        }
        else
            callback();
    }

    /// <summary>
    /// Stops a second room creation from starting while one is pending; Finally clears the flag
    /// after both success and failure.
    /// </summary>
    bool creatingMeeting;
    public void CreateMeeting()
    {
        CreateMeeting(false);
    }
    /// <summary>
    /// Generates a 9-digit room id and a 6-digit password, then asks the server to create the room.
    /// On success it lets the local server override apply, marks this device as host and joins the
    /// room.
    /// </summary>
    public void CreateMeeting(bool IsCall)
    {
        if (creatingMeeting)
        {
            return;
        }
        
        creatingMeeting = true;
        string newRoomId = Functions.GetRandom10DigitsNumber(9);
        ActiveCallRoom = new SupportRoomData($"{ApplicationConfig.ActiveUser.GetFullName()} Meeting", newRoomId, Functions.GetRandom10DigitsNumber(6), false, "");
        SupportRoomNetworkManager.CreateSupportRoom(ActiveCallRoom).Then(meet =>
        {
            ChackLocalSettings(meet, () =>
            {
                ConferenceApp.Instance.IsConnected = true;
                IsHost = true;
                // Keeps the locally generated password on the room object the server returned,
                // before that object replaces ActiveCallRoom.
                meet.Password = ActiveCallRoom.Password;
                ActiveCallRoom = meet;
                ApplicationConfig.activeSupportRoom = meet;
                UpdateSDK(ActiveCallRoom);
                MainCallAppUi.Join(newRoomId, false, true);
                CallStarted();
            });
        }).Fail(error =>
        {
            // The promise fails with an object: an exception as it is, any other reason as the
            // message of one.
            Exception ex = error as Exception ?? new Exception(error?.ToString());
            Debug.LogError($"Failed to create room: {ex.Message}");
            if (ex.InnerException != null)
            {
                Debug.LogError($"Inner Exception: {ex.InnerException.Message}");
            }

            Debug.LogError($"Stack Trace: {ex.StackTrace}");
        }).Finally(() =>
        {
            creatingMeeting = false;
        });
    }

    /// <summary>
    /// Without a connection it only shows a toast. Otherwise it rejoins only when a room identifier
    /// is still set; OnEndCall clears it, so no rejoin happens after a normal end.
    /// </summary>
    public void TryReconnect()
    {
        if(!OnlineIndicator.IsOnline) {

            ToastManager.Show("Join failed, please check internet connection and try again");
            return;
        }

        if (ActiveCallRoom != null && !ActiveCallRoom.RoomIdentifier.IsNullOrEmpty())
            JoinRoom(ActiveCallRoom);
    }
    
    /// <summary>
    /// Same flow as CreateMeeting(bool), but the caller supplies the room id and password.
    /// ApplicationConfig.activeSupportRoom is set through UpdateSDK.
    /// </summary>
    public void CreateMeeting(string meetingId, string meetingPassword)
    {
        if (creatingMeeting)
        {
            return;
        }

        creatingMeeting = true;
        ActiveCallRoom = new SupportRoomData($"{ApplicationConfig.ActiveUser.GetFullName()} Meeting", meetingId, meetingPassword, false, "");
        SupportRoomNetworkManager.CreateSupportRoom(ActiveCallRoom).Then(meet => {
            ChackLocalSettings(meet, () =>
            {
                ConferenceApp.Instance.IsConnected = true;
                IsHost = true;
                meet.Password = ActiveCallRoom.Password;
                ActiveCallRoom = meet;
                UpdateSDK(ActiveCallRoom);
                MainCallAppUi.Join(meetingId, false, true);
                CallStarted();
                IsCall = IsCall;
            });
        }).Fail(error =>
        {            
            Exception ex = error as Exception ?? new Exception(error?.ToString());
            Debug.LogError($"Failed to create room: {ex.Message}");
            if (ex.InnerException != null)
            {
                Debug.LogError($"Inner Exception: {ex.InnerException.Message}");
            }
            
            Debug.LogError($"Stack Trace: {ex.StackTrace}");
        }).Finally(() =>
        {
            creatingMeeting = false;
        });
    }
    
    /// <summary>
    /// Ends the call from the call UI: the meeting flag is cleared and the controls go back to
    /// large before the end-call events fire.
    /// </summary>
    public void OnCallEnded()
    {
        IsCall = false;
        IsInMeeting = false;
        SetControlState(true);
        OnEndCall();
    }

    /// <summary>
    /// Raises the end events and clears the room identifier, which stops TryReconnect from
    /// rejoining. The lower toggle bar returns only outside fusion and 3D procedures.
    /// </summary>
    private void OnEndCall()
    {
        OnCallEndedEvent?.Invoke();
        endRemoteSupportCallEvent.Invoke();
        OnCallState?.Invoke(false);
        ActiveCallRoom.RoomIdentifier = "";
        if (!IsInFusionOr3DProcedure() && LowerToggleBar)
        {
            LowerToggleBar?.SetActive(true);
        }
    }

    /// <summary>
    /// Unlike EndCall(bool), this also marks ConferenceApp as disconnected.
    /// </summary>
    public void EndCall()
    {
        ConferenceApp.Instance.IsConnected = false;
        EndCall(false);
    }
    public void EndCallAndSkipCallback()
    {
        EndCall(true);
    }
    /// <summary>
    /// Tears down the local session: mute, shutdown, recording stop, chat reset and host flag
    /// cleared. A true skipcb skips OnEndCall, so the end events stay silent and the room
    /// identifier is kept.
    /// </summary>
    public void EndCall(bool skipcb)
    {
        IsCalling = false;
        IsInMeeting = false;
        currentVideoInFullscreen.Value = null;
        if (RemoteSupportManager.Instance)
        {
            RemoteSupportManager.Instance.ActiveRoom = "";
        }
        ConferenceApp.Instance.SetMute(true);
        ConferenceApp.Instance.ShutdownButtonPressed();
        EnableMinmize(true);
        SetControlState(true);
        if (Recorder.Instance && Recorder.Instance.recording)
        {
            Recorder.Instance.StopRecord();
        }

        chat?.Clear();
        chat?.ClosePanel();
        ApplicationConfig.activeSupportRoom = null;
        IsHost = false;
        if (!skipcb)
        {
            OnEndCall();
        }

        if (IsInFusionOr3DProcedure())
        {
            pagesPanel?.ClosePanel();
        }
    }

    /// <summary>
    /// Socket messages are not handled while the app is paused; the handler is attached again when
    /// the app resumes.
    /// </summary>
    public void OnApplicationPause(bool state)
    {
        if (state)
        {
            SocketNetworkManager.OnMessage -= SocketNetworkManagerOnOnMessage;
        }
        else
        {
            SocketNetworkManager.OnMessage += SocketNetworkManagerOnOnMessage;
        }
    }

    /// <summary>
    /// Any running meeting or call is shut down first. Then the room is created with the given host
    /// and joining allowed without that host; if creation fails, the existing room is fetched and
    /// joined instead.
    /// </summary>
    public void JoinImmersiveRoom(string roomName, string roomId, AppUserShort host)
    {
        string roomIdCopy = roomId;
       
        if (IsInMeeting || IsCalling)
        {
            MainCallAppUi.ShutdownButtonPressed();
        }
        ActiveCallRoom = new SupportRoomData(roomName, roomIdCopy, "", false, "");
        ActiveCallRoom.CreatedBy = host;
        ActiveCallRoom.AllowJoinWithoutHost = true;
        SupportRoomNetworkManager.CreateSupportRoom(ActiveCallRoom).Then(chj).Fail(() =>
        {
            
            SupportRoomNetworkManager.GetRoom(roomIdCopy, "").Then(data => 
                { 
                        chj(data.room); 
                }).Fail( Debug.LogError);
        } );
        
        // Marks the immersive room as open and joins under the given id; the room data comes from
        // either the create path or the fetch path.
        void chj(SupportRoomData room)
        {
            ActiveCallRoom = room;
            isImmersiveRoomOpen.Value = true;
            MainCallAppUi.Join(roomIdCopy, false, false);
            UpdateSDK(ActiveCallRoom);
        }
    }

    /// <summary>
    /// The room data is built from the active procedure, so ApplicationConfig.ActiveProcedure must
    /// be set; the call connects to the room argument.
    /// </summary>
    public void JoinRoomWithVideo(string room)
    {
        if (IsInMeeting || IsCalling)
        {
            MainCallAppUi.ShutdownButtonPressed();
        }
        ActiveCallRoom = new SupportRoomData(ApplicationConfig.ActiveProcedure.ProcedureName, ApplicationConfig.ActiveProcedure.ProcedureIdentifier, "", false, "");
        MainCallAppUi.Join(room, false, true);
        activeSupportRoomData.Value = ActiveCallRoom;
        UpdateSDK(ActiveCallRoom);
    }

    /// <summary>
    /// Shuts down any current meeting or call, publishes the room and then joins it by its
    /// identifier.
    /// </summary>
    public void JoinRoom(SupportRoomData room)
    {
        Debug.Log("starting join room " + room.RoomIdentifier + "in remote connection manager");
        if (IsInMeeting || IsCalling)
        {
            MainCallAppUi.ShutdownButtonPressed();
        }
        ActiveCallRoom = room;
        activeSupportRoomData.Value = ActiveCallRoom;
        UpdateSDK(ActiveCallRoom);
        MainCallAppUi.Join(ActiveCallRoom.RoomIdentifier, false, true);


        Debug.Log("starting join room " + room.RoomIdentifier +" in remote connection manager");
    }



    /// <summary>
    /// Static, but reads the singleton's IsHost, so IsHost must be set before this call; the create
    /// paths set it to true first.
    /// </summary>
    private static void UpdateSDK(SupportRoomData roomInfo)
    {
        ApplicationConfig.activeSupportRoom = roomInfo;
        ApplicationConfig.isActiveSupportRoomHost = Instance.IsHost;
    }
    /// <summary>
    /// Reports true while either a meeting or an outgoing call is active.
    /// </summary>
    public void InvokeOnIsInCall()
    {
        OnIsInCall?.Invoke(IsInMeeting || IsCalling);
    }

    /// <summary>
    /// The lower toggle bar is shown only when no meeting or call is active, and the controls are
    /// enlarged.
    /// </summary>
    public void OnFocus()
    {
        if (LowerToggleBar)
        {
            LowerToggleBar.SetActive(!IsInMeeting && !IsCalling);
        }

        SetControlState(true);
    }

    private void OnTalkState(bool state)
    {
    }

    /// <summary>
    /// The custom call button is enabled only when the input holds at least 8 characters ("1234567"
    /// keeps it off). The two checks write interactable only when it has to change, and
    /// CallCustomGO must be assigned whenever the input field is.
    /// </summary>
    private void Update()
    {
        if (CustomRoomInputField!=null)
        {
            if (CustomRoomInputField.text.Length < 8 && CallCustomGO.interactable)
            {
                CallCustomGO.interactable = false;
            }
            if (CustomRoomInputField.text.Length >= 8 && !CallCustomGO.interactable)
            {
                CallCustomGO.interactable = true;
            }
            
            
        }
        if (VirtualCamera.Instance)
        {
            DoProcessVirtualCamera = VirtualCamera.Instance.ProcessCamera; 
        }
    }
    
    /// <summary>
    /// Raised with true from CallStarted and with false from OnEndCall.
    /// </summary>
    public static event Action<bool> OnCallState;
}
