/*
 * Singleton that turns remote-support start and end events into the creation and teardown of a
 * participants manager and an invitations manager, then forwards call, invitation and participant
 * requests to them. StartMeeting builds both unless the immersive room is open; EndMeeting stops
 * this component's coroutines, including the participant polling, and drops both. Most device and
 * user call methods need invitationsManager, which exists only between those two events.
 */
using System;
using System.Collections.Generic;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data.Users;
using UnityEngine;
using SELVEVIK.Tools;

/// <summary>
/// A named colour, serializable so it can be edited in Inspector lists.
/// </summary>
[Serializable]
public class MarkerColor
{
    public string ColorName;
    public Color ColorRef;
}

public class SupportARMeetingManager : SingletonMonoBehavior<SupportARMeetingManager>, IOptionalExistenceLifeCycle
{
    [Header("Scriptable Data")]
    [SerializeField] ScriptableVariable<List<Participant>> participantsList;
    [SerializeField] ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] ScriptableEventListener<Participant> onParticipantEndCallClickedEvent;

    [SerializeField] CallNotificationService callNotificationService;

    /// <summary>
    /// Seconds between participant polls; it also scales the participant time-out in
    /// SupportARParticipantsManager.
    /// </summary>
    [SerializeField] float webPostSecondsIntervals = 15;

    [SerializeField] ScriptableEventListener<string> callDeviceEvent;
    [SerializeField] ScriptableEventListener endRemoteSupportCallEvent;
    [SerializeField] ScriptableEventListener stopCallingAnotherDeviceEvent;
    [SerializeField] ScriptableEventListener startRemoteSupportCallEvent;

    public SupportARParticipantsManager participantsManager;
    SupportARInvitationsManager invitationsManager;
    List<AppUser> users = new List<AppUser>();

    private AppUser thisUser;
    private bool connected = false;

    Action ParticipantsChangedEvent;
    public Action<string> OnParticipantSlotEndDialing;
    public event Action<string> OnTranscriptionTokenChanged;

    /// <summary>
    /// Event wiring in OnAwake and ClearOnDestroy is paired, so each handler added here must be
    /// removed there.
    /// </summary>
    protected override void OnAwake()
    {
        callDeviceEvent += CallDevice;
        stopCallingAnotherDeviceEvent += StopCallDevice;
        startRemoteSupportCallEvent += StartMeeting;
        endRemoteSupportCallEvent += EndMeeting;
    }

    protected override void ClearOnDestroy()
    {
        callDeviceEvent -= CallDevice;
        stopCallingAnotherDeviceEvent -= StopCallDevice;
        endRemoteSupportCallEvent -= EndMeeting;
        startRemoteSupportCallEvent -= StartMeeting;
    }

    void StartMeeting()
    {
        connected = true;
        // With the immersive room open no managers are created, so CanCallUser stays false and
        // IsParticipantListLoaded reports true.
        if (isImmersiveRoomOpen.Value) return;
        participantsManager = new SupportARParticipantsManager(this, webPostSecondsIntervals, participantsList);
        // Delegates combine by value: handlers added to ParticipantsChangedEvent after this line
        // never reach participantsManager.
        participantsManager.onParticipantsChanged += ParticipantsChangedEvent;
        // The lambda reads OnTranscriptionTokenChanged when a token arrives, so subscribers added
        // later still receive it.
        participantsManager.OnTranscriptionTokenChanged += (token) => { OnTranscriptionTokenChanged?.Invoke(token); };
        invitationsManager = new SupportARInvitationsManager(callNotificationService, participantsList, onParticipantEndCallClickedEvent);
    }

    void EndMeeting()
    {
        // Stops the RequestParticipants polling loop, which runs as a coroutine on this component;
        // ClearEvents only removes the join listener.
        StopAllCoroutines();
        if(participantsManager != null)
        {
            participantsManager.ClearEvents();
            participantsManager = null;
        }
        if(invitationsManager != null)
        {
            invitationsManager.OnEndMeeting();
            invitationsManager = null;
        }
        connected = false;
    }

    /// <summary>
    /// Hands the action over with CanCallUser as its condition, which holds once StartMeeting has
    /// created invitationsManager.
    /// </summary>
    void DoWhenCanCallUser(Action action) => Functions.Instance.CallAfterConditionIsMet(CanCallUser, action);

    #region Methods For Device Call/Connect

    public void CallDevice(string ID)
    {
        DoWhenCanCallUser(() =>
        {
            invitationsManager.CallDevice(ID);
        });
    }

    public void StopCallDevice() => invitationsManager?.StopCallDevice();
    /// <summary>
    /// Unlike StopCallDevice, this expects invitationsManager to exist.
    /// </summary>
    public bool IsCallingADevice() => invitationsManager.IsCallingADevice;

    #endregion

    #region Methods For User Call/Connect

    public void CallUser(AppUser user)
    {
        DoWhenCanCallUser(() =>
        {
            invitationsManager.CallUser(user);
        });
    }

    public void StopCallUser(string email, string id)
    {
        invitationsManager?.StopCallUser(email);
        // Raised with id even when invitationsManager is null.
        OnParticipantSlotEndDialing?.Invoke(id);
    }

    public bool CanCallUser() => invitationsManager != null;
    /// <summary>
    /// With no participants manager there is nothing to load, so this reports true.
    /// </summary>
    public bool IsParticipantListLoaded() => participantsManager == null || participantsManager.IsListLoaded;

    #endregion

    #region Methods For Host/Guest Common Actions

    public List<string> GetAllParticipantsDevicesID() => participantsManager.ParticipantsDevicesID();
    public bool IsHost() => participantsManager != null && participantsManager.IsHost();

    public void AddParticipant(Participant participant) => participantsManager.AddParticipant(participant);
    public void RemoveParticipant(Participant participant)
    {
        if(participantsManager != null)
            participantsManager.RemoveParticipant(participant);
    }
    #endregion

    public void SendInvitationLink(AppUser toUser) => invitationsManager.SendInvitationLink(toUser);

    public bool ParticipantsManagerIsReady() => participantsManager != null;

    /// <summary>
    /// A new invitations manager is made for each meeting, so callbacks registered here must be
    /// added again after every StartMeeting.
    /// </summary>
    public void OnCallEnd(Action<string> callback) => invitationsManager.OnCallEnded += callback;

    public void OnCallUserDeclined(string email) => invitationsManager.OnCallUserDeclined(email);
    public void OnCallDeviceDeclined() => invitationsManager.OnCallDeviceDeclined();
}
