/*
 * Places outgoing support calls, either to users identified by email or to one device identified
 * by a 9-digit number, and tracks each call until it is answered, rejected, timed out or
 * cancelled. Each call runs a coroutine on the SupportARMeetingManager singleton that sends a
 * CallRequested socket message once per second. User calls are kept in callingList and shown
 * through participantsList, while the single device call lives in otherDeviceID and
 * callDeviceCoroutine. Accept and reject events from RemoteConnectionManager stop the matching
 * coroutine, and cancelling a call that is still dialing sends a missed-call notification.
 * OnEndMeeting cancels everything and removes the handlers the constructor attached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BestHTTP;
using Frontline.Data;
using Newtonsoft.Json;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Static;
using MaterialUI;
using UnityEngine;
using CollectionsOperations = SELVEVIK.FunctionalPatterns.CollectionsOperations;
using Option = SELVEVIK.FunctionalPatterns.Option;

public class SupportARInvitationsManager
{
    private struct UserInvitation
    {
        public string roomIdentifier;
        public string password;
        public string userId;
    }

    [Header("Scriptable Data")]
    private ScriptableEventListener<Participant> onParticipantEndCallClickedEvent;

    private readonly ScriptableVariable<List<Participant>> participantsList;
    private String otherDeviceID;
    /// <summary>
    /// The device call's coroutine, paired with the action that sends its missed-call notification
    /// when the call is cancelled.
    /// </summary>
    private (Coroutine deviceCallingCoroutine, Action onStopAction) callDeviceCoroutine;
    private string _lastNativeNotificationId;
    private readonly CallNotificationService _callNotificationService;

    /// <summary>
    /// Coroutines are started and stopped on this MonoBehaviour singleton, since this class is not
    /// a MonoBehaviour itself.
    /// </summary>
    private SupportARMeetingManager manager => SingletonMonoBehavior<SupportARMeetingManager>.Instance;

    public bool IsCallingADevice => otherDeviceID != null;

    private bool DeviceNumberIsValid(string deviceNumber)
    {
        // Accepts exactly nine ASCII digits: "123456789" passes, while "12345678a" or an 8-digit
        // number is refused, and CallDevice then does nothing.
        return deviceNumber.Length == 9 && IsDigitsOnly(deviceNumber);
    }

    public SupportARInvitationsManager(CallNotificationService callNotificationService,
        ScriptableVariable<List<Participant>> participantsList,
        ScriptableEventListener<Participant> onParticipantEndCallClickedEvent)
    {
        this._callNotificationService = callNotificationService;
        this.participantsList = participantsList;
        this.onParticipantEndCallClickedEvent = onParticipantEndCallClickedEvent;

        // Removing before adding keeps a single subscription if the same handler is already
        // attached.
        onParticipantEndCallClickedEvent -= StopCallParticipant;
        onParticipantEndCallClickedEvent += StopCallParticipant;

        if (Singleton<RemoteConnectionManager>.HasInstance)
        {
            Singleton<RemoteConnectionManager>.Instance.CallAcceptedEvent -= OnCallAccepted;
            Singleton<RemoteConnectionManager>.Instance.CallAcceptedEvent += OnCallAccepted;
            Singleton<RemoteConnectionManager>.Instance.CallRejectedEvent -= OnCallRejected;
            Singleton<RemoteConnectionManager>.Instance.CallRejectedEvent += OnCallRejected;
            Singleton<RemoteConnectionManager>.Instance.OnCallEndedEvent.RemoveListener(OnEndMeeting);
            Singleton<RemoteConnectionManager>.Instance.OnCallEndedEvent.AddListener(OnEndMeeting);
        }
        else
        {
            // Without the singleton no accept, reject or call-ended handlers are attached, so
            // calls placed later are not stopped by those events.
            Debug.LogError(@"RemoteConnectionManager is not initialized");
        }
    }

    private void StopCallParticipant(Participant participant)
    {
        manager.StopCallUser(participant.Email, participant.UserId);
    }

    public event Action<string> OnCallEnded;

    public void CallDevice(string deviceNumber)
    {
        // Only one device call runs at a time: while otherDeviceID is set, further requests are
        // ignored.
        if (String.IsNullOrEmpty(otherDeviceID) && DeviceNumberIsValid(deviceNumber))
        {
            otherDeviceID = deviceNumber;
            _callNotificationService.SendDeviceCallNotification(deviceNumber);
            // The stored action sends the missed-call notification with its flag set to true, and
            // StopCallDevice invokes it.
            callDeviceCoroutine = (
                manager.StartCoroutine(CallCoroutine(deviceNumber)),
                () => { _callNotificationService.SendMissedCallNotification(deviceNumber, true); }
            );
        }
    }

    private Result<int, Exception> IsEven(int i)
    {
        if (i % 2 == 0)
            return i;
        return new Exception("Not even");
    }

    /// <summary>
    /// Outgoing user calls keyed by email; an entry lasts until StopCallUser, OnCallUserDeclined or
    /// OnEndMeeting removes it.
    /// </summary>
    private readonly Dictionary<string, (Participant participantData, Coroutine callingCoroutine, Action onStopAction)>
        callingList =
            new Dictionary<string, (Participant participantData, Coroutine callingCoroutine, Action onStopAction)>();

    private int usersCount = -1;

    void OnCallAccepted(AppUser user)
    {
        // A matching user call stops ringing but stays listed. Otherwise the accept counts only if
        // it comes from the device being called, and that device call is cleared without sending a
        // missed-call notification.
        callingList.LookUp(user.Email).Match(data =>
        {
            manager.StopCoroutine(data.callingCoroutine);
            // The entry stays in callingList after acceptance; HowManyCalling counts only entries
            // still dialing.
            data.participantData.IsDialing = false;
            participantsList.Notify();
        }, () =>
        {
            if (otherDeviceID == null || !otherDeviceID.Equals(user.DeviceGuid)) return;
            manager.StopCoroutine(callDeviceCoroutine.deviceCallingCoroutine);
            otherDeviceID = null;
        });
    }

    void OnCallRejected(AppUser user)
    {
        // For a known user, OnCallEnded fires and IsDialing is cleared before the manager stops
        // the call, so a later StopCallUser for this email skips the missed-call notification. Any
        // other rejection ends the device call, if one is running.
        callingList.LookUp(user.Email).Match(data =>
        {
            OnCallEnded?.Invoke(user.Email);
            data.participantData.IsDialing = false;
            manager.StopCallUser(user.Email, user.id);
        }, StopCallDevice);
    }

    public void SendInvitationLink(AppUser toUser)
    {
        var invite = new UserInvitation()
        {
            roomIdentifier = Singleton<RemoteConnectionManager>.Instance.ActiveCallRoom.RoomIdentifier,
            password = Singleton<RemoteConnectionManager>.Instance.ActiveCallRoom.Password,
            userId = toUser.id
        };
        // The first callback shows a confirmation toast; the second does nothing.
        GenericNetwork<HTTPResponse>.Post(
            ctx =>
            {
                ToastManager.Show("Invitation mail sent successfully.", 2f, ApplicationConfig.ToastBcgColor,
                    ApplicationConfig.ToastTextColor, 16, null);
            },
            responce => { }, "room-management/invite-user", invite);
    }

    public void RequestAllUsers(Action<List<AppUser>> eventHandler, Action failHandler)
    {
        // A single request with arguments 1 and 100 is made; no further pages are fetched here.
        UserNetworkManager.GetAllDomainUsersPaged(1, 100).Then(users => { eventHandler.Invoke(users); })
            .Fail(failHandler);
    }

    private bool IsDigitsOnly(string number)
    {
        foreach (char c in number)
        {
            // Only '0' to '9' pass. An empty string returns true, but the length check in
            // DeviceNumberIsValid rejects it.
            if (c < '0' || c > '9')
                return false;
        }

        return true;
    }

    public void CallUser(AppUser user)
    {
        var participant = (Participant)user;
        // The participant shows as dialing at once, and the callingList entry ties it to its
        // ringing coroutine and to a missed-call notification sent with flag false.
        participant.IsDialing = true;
        participantsList.Value.Add(participant);
        participantsList.Notify();
        _callNotificationService.SendUserCallNotification(participant.UserId);
        callingList[participant.Email] = (
            participant, manager.StartCoroutine(CallCoroutine(participant.UserId, participant.Email, participant.FullName)),
            () => { _callNotificationService.SendMissedCallNotification(participant.UserId, false); }
        );
    }

    private IEnumerator CallCoroutine(string id, string email = null, string userName = null)
    {
        // email is null for device calls.
        Singleton<RemoteConnectionManager>.Instance.StartInvitationCall(email);
        // One iteration per second, so the call rings for about CallMaxTime seconds: with
        // CallMaxTime 30, thirty messages go out before the timeout. id is the user id or the
        // device number.
        for (var passedTime = Singleton<RemoteConnectionManager>.Instance.CallMaxTime; passedTime > 0; passedTime--)
        {
            // Rebuilt each second, so the current ActiveCallRoom is serialized every time.
            var message = new SocketMessage
            {
                MessageIdRef = MessageId.CallRequested,
                Sender = (AppUserShort)ApplicationConfig.ActiveUser,
                roomId = id,
                data = JsonConvert.SerializeObject(Singleton<RemoteConnectionManager>.Instance.ActiveCallRoom),
                SenderSocketId = ApplicationConfig.SessionId
            };
            message.Sender.DeviceGuid = Singleton<RemoteConnectionManager>.Instance.DeviceGUID;
            SocketNetworkManager.m_socketManager.EmitAll("RoomMessage", JsonConvert.SerializeObject(message));
            yield return new WaitForSeconds(1);
            Debug.Log(@"Calling...");
        }

        // On timeout a user call waits 3 more seconds, fires OnCallEnded and asks the manager to
        // stop it, showing a toast when a name was given. A device call ends through
        // StopCallDevice, which sends its missed-call notification.
        if (email != null)
        {
            yield return new WaitForSeconds(3f);
            OnCallEnded?.Invoke(email);

            manager.StopCallUser(email, id);
            if (userName != null)
                ToastManager.Show($"{userName} is not available", 2f, ApplicationConfig.ToastBcgColor,
                    ApplicationConfig.ToastTextColor, 16, null);
        }
        else
        {
            StopCallDevice();
        }
    }

    public void StopCallUser(string email)
    {
        // An unknown email does nothing.
        callingList.LookUp(email).Do(data =>
        {
            manager.StopCoroutine(data.callingCoroutine);
            // onStopAction sends the missed-call notification, so it runs only while the user is
            // still dialing.
            if (data.participantData.IsDialing)
                data.onStopAction?.Invoke();
            participantsList.Value.Remove(data.participantData);
            participantsList.Notify();
            callingList.Remove(email);
        });
    }

    public void StopCallDevice()
    {
        if (otherDeviceID != null)
        {
            // Clearing otherDeviceID lets CallDevice start a new device call.
            otherDeviceID = null;
            manager.StopCoroutine(callDeviceCoroutine.deviceCallingCoroutine);
            callDeviceCoroutine.onStopAction?.Invoke();
            callDeviceCoroutine.deviceCallingCoroutine = null;
        }
    }

    public int HowManyCalling()
    {
        // Accepted calls remain in callingList but are not counted.
        return callingList.Values.Count(data => data.participantData.IsDialing);
    }

    public bool IsCallingUser(string username)
    {
        // Keys are emails, and accepted calls also return true.
        return callingList.ContainsKey(username);
    }

    public void OnEndMeeting()
    {
        // Iterates a copy of the keys because StopCallUser removes entries from callingList, which
        // would break enumeration of the live key collection.
        CollectionsOperations.ForEach(callingList.Keys.ToList(), StopCallUser);
        callingList.Clear();
        StopCallDevice();
        // After this the instance receives no more events, since only the constructor subscribes.
        onParticipantEndCallClickedEvent -= StopCallParticipant;

        if (Singleton<RemoteConnectionManager>.HasInstance)
        {
            Singleton<RemoteConnectionManager>.Instance.CallAcceptedEvent -= OnCallAccepted;
            Singleton<RemoteConnectionManager>.Instance.CallRejectedEvent -= OnCallRejected;
            Singleton<RemoteConnectionManager>.Instance.OnCallEndedEvent.RemoveListener(OnEndMeeting);
        }
    }

    public void OnCallUserDeclined(string email)
    {
        // Drops only the tracking entry; the ringing coroutine and participantsList are not
        // touched here.
        callingList.Remove(email);
    }

    public void OnCallDeviceDeclined()
    {
        // Clears only the id, which lets CallDevice accept a new number; the coroutine is not
        // stopped here.
        otherDeviceID = null;
    }
}
