/*
 * Shows an incoming-call panel for a socket call message and rings one of two audio sources,
 * depending on whether a meeting or call is already running. Each repeat of the message refreshes
 * LastReceivedTime, and Update closes the panel once no message has arrived for MaxHangupTime
 * seconds. Answering sends a CallStarted room message, ends any running meeting and joins the room
 * described in the stored message. Declining sends CallRejected and starts a cooldown during which
 * repeats from the same room are ignored. The panel state is mirrored into the shared
 * hasIncomingCall flag.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using D = SELVEVIK.Singleton<RemoteConnectionManager>;
using MaterialUI;
using Newtonsoft.Json;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using SELVEVIK.Managers.Panelmanager;

public class IncomingCallPanel : Panel
{
    [Header("UI Elements")]
    public UserIconUi UserIconUiRef;
    public TextMeshProUGUI CallingUserName;
    public Text ConfirmBtnText;
    
    [Header("Other")]
    public static IncomingCallPanel Instance;
    public SocketMessage ActiveSM;
    public AudioSource IncomingCallAudioSource;
    public AudioSource IncomingCallWhileInCallAudioSource;
    
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> hasIncomingCall;
    [SerializeField] private ScriptableEventListener requestDeclineCallEvent;
    [SerializeField] private ScriptableEventInvoker declineCallEvent;
    [SerializeField] private ScriptableEventListener acceptCallEvent;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportCallPanelOpen;
    
    [Header("Data")]
    public float LastReceivedTime = 0;
    public float MaxHangupTime = 5;
    public float CallCooldownTime = 10f;
    public bool WasCallRejected = false;
    public bool InvokeOnAnswerOnly = false;
    public bool IsAnswering = false;
    /// <summary>
    /// Stays -1 until a call is declined. OnDecline then sets it to Time.time, and ShowPanel
    /// compares it against CallCooldownTime.
    /// </summary>
    float rejectTime = -1;
    
    private void Awake()
    {
        // Lets shared scriptable events decline or answer the call. OnDestroy detaches the same
        // handlers.
        requestDeclineCallEvent += OnDeclineVoiceCommand;
        acceptCallEvent += AnswerCall;
    }

    private void OnDestroy()
    {
        requestDeclineCallEvent -= OnDeclineVoiceCommand;
        acceptCallEvent -= AnswerCall;
    }
    
    public override void Start()
    {
        Instance = this;
        base.Start();

    }

    public void Update()
    {
        if (!IsPanelOpen)
        {
            return;
        }

        // The panel stays open while ring messages keep arriving. With MaxHangupTime 5 and a last
        // message at t=10, it closes on the first frame after t=15.
        if (!(Time.time - LastReceivedTime > MaxHangupTime))
        {
            return;
        }
        
        StopAllAudio();
        TogglePanelVisibility(false);
    }

    public void ShowPanel(SocketMessage message)
    {
        // Ignores new rings while AnswerCallRoutine is still running.
        if (IsAnswering)
        {
            return;
        }

        //check if call is from room you are currently inside of
        if (message.data.Length > 0)
        {
            // Message data holds the room as SupportRoomData JSON. A ring for the room this device
            // is already in is dropped.
            var roomInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<SupportRoomData>(message.data);

            if (D.HasInstance && D.Instance.ActiveCallRoom.RoomIdentifier == roomInfo.RoomIdentifier)
            {
                return;    
            }
        }

        // The && terms group before ||: the message is ignored if the panel is already open, or if
        // the same room was declined within the cooldown. For example, after a decline at t=100
        // with cooldown 10, a ring at t=105 is ignored and a ring at t=111 shows again.
        if (IsPanelOpen || ActiveSM.roomId == message.roomId && WasCallRejected == true && Time.time - rejectTime < CallCooldownTime)
        {
            LastReceivedTime = Time.time;
            return;
        }

        LastReceivedTime = Time.time;
        WasCallRejected = false;
        TogglePanelVisibility(true);
        CallingUserName.text = message.Sender.GetFullName(true);
        if (D.HasInstance)
        {
            // An ongoing meeting or call switches the button text and uses the second ringtone
            // source.
            if (D.Instance.IsInMeeting || D.Instance.IsCalling)
            {
                ConfirmBtnText.text = "End call and Answer";
                IncomingCallWhileInCallAudioSource.playOnAwake = true;
                IncomingCallWhileInCallAudioSource.Play();
            }
            else
            {

                ConfirmBtnText.text = "Answer";
                IncomingCallAudioSource.playOnAwake = true;

                IncomingCallAudioSource.Play();
            }
        }
        else
        {
            ConfirmBtnText.text = "Answer";
            IncomingCallAudioSource.playOnAwake = true;

            IncomingCallAudioSource.Play();
        }

        // Stored for AnswerCall and OnDecline, which take the caller's device GUID and room data
        // from it.
        ActiveSM = message;
        UserIconUiRef.Draw(message.Sender);
    }



    public void AnswerCall()
    {
        StartCoroutine(AnswerCallRoutine());
    }

    private IEnumerator AnswerCallRoutine()
    {
        Debug.Log("start of call accepted " + ActiveSM.Sender.GetFullName());
        // Set until the routine ends so that ShowPanel cannot reopen the panel mid-answer.
        IsAnswering = true;
        StopAllAudio();
        SocketMessage msg = new SocketMessage();
        msg.MessageIdRef = MessageId.CallStarted;
        msg.Sender = ApplicationConfig.ActiveUser;
        msg.Sender.DeviceGuid = D.Instance.DeviceGUID;
        // The reply is addressed using the caller's device GUID as the room id.
        msg.roomId = ActiveSM.Sender.DeviceGuid;
        msg.SenderSocketId = SocketNetworkManager.m_socketManager.Socket.Id;

        SocketNetworkManager.m_socketManager.EmitAll("RoomMessage", JsonConvert.SerializeObject(msg));

        TogglePanelVisibility(false);
        // Only a running meeting is ended first, with a two-second wait before joining the new
        // room.
        if (D.Instance.IsInMeeting)
        {
            D.Instance.EndCall();
            yield return new WaitForSeconds(2);
        }
        if(ArStandaloneAppManager.Instance)
        {
        ArStandaloneAppManager.Instance.OnJoinCall();
        }

        D.Instance.IsCall = true;
        // Joins the room parsed from the stored message's data.
        D.Instance.JoinRoom(JsonConvert.DeserializeObject<SupportRoomData>(ActiveSM.data));

        IncomingCallWhileInCallAudioSource.playOnAwake = false;
        IncomingCallAudioSource.playOnAwake = false;
        // Resets ringing on awake and signals that the remote-support call panel is open.
        isRemoteSupportCallPanelOpen.Value = true;
        IsAnswering = false;
    }

    public void StopAllAudio()
    {
        IncomingCallAudioSource.Stop();
        IncomingCallWhileInCallAudioSource.Stop();
    }

    public void OnDeclineVoiceCommand()
    {
        OnDecline();
    }
    
    public void OnDecline()
    {
        SocketMessage msg = new SocketMessage();
        msg.MessageIdRef = MessageId.CallRejected;
        msg.Sender = ApplicationConfig.ActiveUser;
        msg.roomId = ActiveSM.Sender.DeviceGuid;
        msg.SenderSocketId = SocketNetworkManager.m_socketManager.Socket.Id;

        SocketNetworkManager.m_socketManager.EmitAll("RoomMessage", JsonConvert.SerializeObject(msg));

        // These two values drive the same-room cooldown check in ShowPanel.
        WasCallRejected = true;
        rejectTime = Time.time;
        TogglePanelVisibility(false);
        StopAllAudio();
        declineCallEvent.Invoke();
    }

    private void TogglePanelVisibility(bool state)
    {
        if (state)
        {
            OpenPanel();
        }
        else
        {
            ClosePanel();
        }
        
        // Keeps the shared flag equal to the panel's open state for every open and close.
        hasIncomingCall.Value = state;
    }
}
