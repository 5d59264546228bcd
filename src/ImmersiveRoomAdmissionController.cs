/*
 * Handles admission to an immersive room between a host and guests over room socket messages. A
 * guest starts a coroutine that resends a request to the room owner every few seconds until an
 * answer arrives or loading is cancelled. When the host receives a request for the current room,
 * it raises an event so the request can be approved or denied, and the answer is sent to the
 * guest's device. Answered devices are kept in a short-lived set so the guest's repeats are
 * dropped, and a denied guest leaves the room or stops loading and sees a popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;

using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.Popups;

using UnityEngine;

public class ImmersiveRoomAdmissionController : MonoBehaviour
{
    #region Properties

    /// <summary>
    /// Read from the shared room properties on each access, so every message carries the id of the
    /// room that is current at send time.
    /// </summary>
    private string roomId => currentImmersiveRoomProperties.Value.RoomId;

    /// <summary>
    /// Device guids the host has answered in the last ten seconds; incoming requests from these
    /// devices are dropped.
    /// </summary>
    private readonly HashSet<string> handledAdmissionRequests = new();

    [Header("Scriptable Variables")]
    [SerializeField]
    private ScriptableVariable<bool> isHostInImmersiveRoom;
    [SerializeField]
    private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField]
    private ScriptableVariable<AppUser> activeUser;
    [SerializeField]
    private ScriptableVariable<int> immersiveRoomWaitingState;
    [SerializeField]
    private ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;

    [Header("Scriptable Events")]
    [SerializeField]
    private ScriptableEventInvoker<ISyncData> syncLocalDataEvent;
    [SerializeField]
    private ScriptableEventInvoker<AppUserShort> admissionRequestedEvent;
    [SerializeField]
    private ScriptableEventInvoker exitDigitalTwinEvent;
    [SerializeField]
    private ScriptableEventListener<AppUserShort> approvedAdmissionRequestEvent;
    [SerializeField]
    private ScriptableEventListener<AppUserShort> deniedAdmissionRequestEvent;
    [SerializeField]
    private ScriptableEventListener sendAdmissionRequestEvent;
    [SerializeField]
    private ScriptableEventListener cancelImmersiveRoomLoadingEvent;

    [SerializeField]
    private PopupsService popupsService;

    [SerializeField]
    private ImmersiveRoomRoomSocketSevice roomSocketService;

    #endregion



    #region Local Variables

    private ScriptableEventListener exitDigitalTwinEventListener;
    private ScriptableEventInvoker cancelImmersiveRoomLoadingEventInvoker;

    private bool isRequestingAdmission = false;
    /// <summary>
    /// Seconds between repeated requests. This is shorter than the ten-second hold on answered
    /// devices, so the next resend after an answer falls inside the hold and is ignored.
    /// </summary>
    private const int admissionRequestInterval = 5;

    #endregion



    #region Lifecycle

    private void Start()
    {
        exitDigitalTwinEventListener = new(exitDigitalTwinEvent);
        cancelImmersiveRoomLoadingEventInvoker = new(cancelImmersiveRoomLoadingEvent);

        // The message events are static and shared by every instance, so each handler subscribed
        // here is removed again in OnDestroy.
        sendAdmissionRequestEvent += RequestAdmission;

        RequestAdmissionMessage.DataReceived += OnRequestAdmissionMessageReceived;

        approvedAdmissionRequestEvent += OnAdmissionRequestApproved;
        deniedAdmissionRequestEvent += OnAdmissionRequestDenied;

        AdmissionResponseMessage.DataReceived += OnAdmissionResponseMessageReceived;

        cancelImmersiveRoomLoadingEvent += OnCancelImmersiveRoomLoading;
    }

    private void OnDestroy()
    {
        sendAdmissionRequestEvent -= RequestAdmission;

        RequestAdmissionMessage.DataReceived -= OnRequestAdmissionMessageReceived;

        AdmissionResponseMessage.DataReceived -= OnAdmissionResponseMessageReceived;

        approvedAdmissionRequestEvent -= OnAdmissionRequestApproved;
        deniedAdmissionRequestEvent -= OnAdmissionRequestDenied;

        cancelImmersiveRoomLoadingEvent -= OnCancelImmersiveRoomLoading;
    }

    #endregion



    #region Method

    private void RequestAdmission()
    {
        // Hosts never request admission, and the flag stops a second coroutine from starting while
        // one is already sending.
        if (isHostInImmersiveRoom.Value || isRequestingAdmission)
        {
            return;
        }

        isRequestingAdmission = true;

        StartCoroutine(AdmissionRequestEnumerator(activeUser.Value));
    }

    private IEnumerator AdmissionRequestEnumerator(AppUserShort user)
    {
        WaitForSeconds wait = new(admissionRequestInterval);

        // The flag is checked only after each wait, so the first request goes out at once and the
        // next ones every five seconds; clearing the flag ends the loop at its next check.
        while (isRequestingAdmission)
        {
            SendAdmissionRequest(user);

            yield return wait;
        }
    }

    private void SendAdmissionRequest(AppUserShort user)
    {
        var admissionRequestMessage = new RequestAdmissionMessage(roomId, user);

        // Requests are addressed to the room owner's id, while answers go to the guest's device
        // guid.
        var destination = currentImmersiveRoomProperties.Value.Owner.id;

        roomSocketService.EmitRoomMessage(admissionRequestMessage, destination);
    }

    private void OnAdmissionRequestApproved(AppUserShort approvedUser)
    {
        if (!isHostInImmersiveRoom.Value)
        {
            return;
        }

        var approvedMessage = new AdmissionResponseMessage(roomId, approvedUser, true);

        var destination = approvedUser.DeviceGuid;

        // The device is recorded before the answer is emitted, so a resend arriving at about the
        // same time is already filtered out.
        AddHandledAdmissionRequest(destination);

        roomSocketService.EmitRoomMessage(approvedMessage, destination);
    }

    private void OnAdmissionRequestDenied(AppUserShort deniedUser)
    {
        if (!isHostInImmersiveRoom.Value)
        {
            return;
        }

        var approvedMessage = new AdmissionResponseMessage(roomId, deniedUser, false);

        var destination = deniedUser.DeviceGuid;

        AddHandledAdmissionRequest(destination);

        roomSocketService.EmitRoomMessage(approvedMessage, destination);
    }

    private async void AddHandledAdmissionRequest(string deviceGuid)
    {
        handledAdmissionRequests.Add(deviceGuid);

        // The entry is removed ten seconds later without blocking the caller. A second answer to
        // the same device in that window adds nothing new to the set, and the first delay still
        // removes the entry.
        await Task.Delay(10000);

        handledAdmissionRequests.Remove(deviceGuid);
    }

    private void OnRequestAdmissionMessageReceived(RequestAdmissionMessage data)
    {
        // Only the host handles requests, and repeats from devices answered within the last ten
        // seconds are dropped.
        if (!isHostInImmersiveRoom.Value || handledAdmissionRequests.Contains(data.User.DeviceGuid))
        {
            return;
        }

        // A request for a different room yields no user, so the event is not raised.
        GetUser(data)
            .Do(admissionRequestedEvent.Invoke);
    }

    private void OnAdmissionResponseMessageReceived(AdmissionResponseMessage data)
    {
        if (isHostInImmersiveRoom.Value)
        {
            return;
        }

        // A guest ignores any answer whose device guid differs from its own.
        if (data.User.DeviceGuid != activeUser.Value.DeviceGuid)
        {
            return;
        }

        GetUser(data)
            .Do(_ =>
            {
                isRequestingAdmission = false;

                // The waiting state becomes 1 for an approval and 2 for a denial. For example, a
                // denial sets 2, stops the resend loop, then exits the room or cancels loading and
                // shows the popup.
                immersiveRoomWaitingState.Value = data.IsApproved ? 1 : 2;

                if (!data.IsApproved)
                {
                    OnUserKickedOrDenied();

                    ShowDeniedPopup();
                }
            });
    }

    private void ShowDeniedPopup()
    {
        popupsService.ShowMessage(title: "Access Denied", description: "Your room access has been denied.");
    }

    private void OnUserKickedOrDenied()
    {
        // A guest already inside the open room leaves it; otherwise the pending room load is
        // cancelled.
        if (isImmersiveRoomOpen.Value)
        {
            exitDigitalTwinEvent.Invoke();
        }
        else
        {
            cancelImmersiveRoomLoadingEventInvoker.Invoke();
        }
    }

    private Option<AppUserShort> GetUser(IAdmissionMessage message)
    {
        // Returns the message's user only when its room id matches the current room; otherwise it
        // returns Option.None, so the caller's Do callback is skipped.
        if (roomId == message.RoomId)
        {
            return message.User;
        }

        return Option.None;
    }

    private void OnCancelImmersiveRoomLoading()
    {
        isRequestingAdmission = false;
    }

    #endregion



    #region Inner Classes

    /// <summary>
    /// Shared shape of both message types, so GetUser can check room ids for either.
    /// </summary>
    private interface IAdmissionMessage
    {
        public string RoomId { get; set; }
        public AppUserShort User { get; set; }
    }

    private class RequestAdmissionMessage : ISyncData, IAdmissionMessage
    {
        public AppUserShort User { get; set; }
        public string RoomId { get; set; }

        public RequestAdmissionMessage(string roomId, AppUserShort user)
        {
            RoomId = roomId;
            User = user;
        }

        internal static event Action<RequestAdmissionMessage> DataReceived;

        public void OnDataReceived()
        {
            // Passes this message to every subscriber of the static DataReceived event.
            DataReceived?.Invoke(this);
        }
    }

    private class AdmissionResponseMessage : ISyncData, IAdmissionMessage
    {
        public AppUserShort User { get; set; }
        public string RoomId { get; set; }
        public bool IsApproved;

        public AdmissionResponseMessage(string roomId, AppUserShort user, bool isApproved)
        {
            RoomId = roomId;
            User = user;
            IsApproved = isApproved;
        }

        internal static event Action<AdmissionResponseMessage> DataReceived;

        public void OnDataReceived()
        {
            DataReceived?.Invoke(this);
        }
    }

    #endregion
}
