/*
 * Runs a lobby poll while the lobby flag is open. Every second it sends a room data request
 * addressed to the room owner over the room socket service. A peer already marked as host in the
 * same room answers with its participant count, which sets the user counter here. After each wait,
 * the active user is marked as host when no answer has arrived since the loop started and that
 * user owns the room; from then on this client answers others' requests. Opening the lobby also
 * fetches the connected twin to rebuild the supported platforms, and closing it stops the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.ImmersiveRoom;
using UnityEngine;

public class ImmersiveRoomLobbyController : MonoBehaviour
{
    [SerializeField] private ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;
    [SerializeField] private ScriptableVariable<bool> isHostInImmersiveRoom;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomLobbyOpen;
    [SerializeField] private ScriptableVariable<List<Participant>> participantsList;
    [SerializeField] private ScriptableVariable<int> immersiveRoomUsersCount;
    [SerializeField] private ScriptableVariable<AppUser> activeUser;
    [SerializeField] private ScriptableVariable<string> deviceGUID;
    [SerializeField] private ImmersiveRoomRoomSocketSevice roomSocketService;

    /// <summary>
    /// Falls back to an empty string when the service has no socket id.
    /// </summary>
    private string SocketId =>
        roomSocketService.GetSocketId().Reduce(() => string.Empty);

    /// <summary>
    /// Null until another socket answers during the current loop; once set, it stops this user from
    /// being marked as host.
    /// </summary>
    private RoomDataMessage? currentRoomData;

    private void Awake()
    {
        RoomDataMessage.DataReceivedEvent += OnRoomDataMessageReceived;
        RequestRoomDataMessage.DataReceivedEvent += OnRequestRoomDataMessageReceived;
        isImmersiveRoomLobbyOpen.OnValueChanged += OnImmersiveRoomLobbyOpenChanged;
    }

    private void OnDestroy()
    {
        RoomDataMessage.DataReceivedEvent -= OnRoomDataMessageReceived;
        RequestRoomDataMessage.DataReceivedEvent -= OnRequestRoomDataMessageReceived;
        isImmersiveRoomLobbyOpen.OnValueChanged -= OnImmersiveRoomLobbyOpenChanged;
    }

    private void OnImmersiveRoomLobbyOpenChanged(bool isOpen)
    {
        if (isOpen)
        {
            OnImmersiveRoomLobbyOpened();
        }
        else
        {
            // Closing the lobby stops every coroutine on this component, including
            // RequestDataLoop.
            StopAllCoroutines();
        }
    }

    private void OnImmersiveRoomLobbyOpened()
    {
        // The platform fetch runs alongside the poll loop; a failure is only logged.
        if (!string.IsNullOrEmpty(currentImmersiveRoomProperties.Value.ConnectedDigitalTwinId))
        {
            UserNetworkManager.GetProcedureById(currentImmersiveRoomProperties.Value.ConnectedDigitalTwinId,
                    currentImmersiveRoomProperties.Value.Workspace)
                .Then(SetSupportedPlatforms)
                .Fail(Debug.LogError);
        }
        StartCoroutine(RequestDataLoop());
    }

    /// <summary>
    /// Rebuilds the platform mask from zero, adding one platform per 3D file list present; a
    /// WELSANIA twin adds all six.
    /// </summary>
    private void SetSupportedPlatforms(Procedure digitalTwin)
    {
        var immersiveRoomProperties = currentImmersiveRoomProperties.Value;
        immersiveRoomProperties.SupportedPlatforms = 0;
        // An WELSANIA twin is treated as supported on every platform listed.
        var flds = digitalTwin.WELSANIA != null;
        if (flds || digitalTwin.ThreeDFilesWin != null)
            ImmersiveRoomUtils.AddSupportedPlatform(immersiveRoomProperties,
                ImmersiveRoomProperties.SupportedPlatformsTypes.Windows);

        if (flds || digitalTwin.ThreeDFilesOsx != null)
            ImmersiveRoomUtils.AddSupportedPlatform(immersiveRoomProperties,
                ImmersiveRoomProperties.SupportedPlatformsTypes.Linux);

        if (flds || digitalTwin.ThreeDFilesAndroid != null)
            ImmersiveRoomUtils.AddSupportedPlatform(immersiveRoomProperties,
                ImmersiveRoomProperties.SupportedPlatformsTypes.Android);

        if (flds || digitalTwin.ThreeDFilesIOs != null)
            ImmersiveRoomUtils.AddSupportedPlatform(immersiveRoomProperties,
                ImmersiveRoomProperties.SupportedPlatformsTypes.IOS);

        if (flds || digitalTwin.ThreeDFilesWebgl != null)
            ImmersiveRoomUtils.AddSupportedPlatform(immersiveRoomProperties,
                ImmersiveRoomProperties.SupportedPlatformsTypes.WebGL);

        if (flds || digitalTwin.ThreeDFilesHololens != null)
            ImmersiveRoomUtils.AddSupportedPlatform(immersiveRoomProperties,
                ImmersiveRoomProperties.SupportedPlatformsTypes.HoloLens);
        
        // Raises the variable's change listeners once all flags are set.
        currentImmersiveRoomProperties.Notify();
    }

    /// <summary>
    /// Resets the count and any earlier answer, then loops: request, wait one second, reevaluate
    /// host status. Example: the owner opens the lobby and no reply comes within the first second,
    /// so they become host.
    /// </summary>
    private IEnumerator RequestDataLoop()
    {
        immersiveRoomUsersCount.Value = 0;
        currentRoomData = null;
        var wait = new WaitForSeconds(1);
        while (true)
        {
            RequestData();
            yield return wait;
            HandleIsHostInImmersiveRoom();
        }
    }

    private void HandleIsHostInImmersiveRoom()
    {
        isHostInImmersiveRoom.Value = currentRoomData == null && activeUser.Value.id == currentImmersiveRoomProperties.Value.Owner.id;
    }

    private void RequestData()
    {
        var owner = currentImmersiveRoomProperties.Value.Owner.id;
        var request = new RequestRoomDataMessage(deviceGUID.Value, SocketId, currentImmersiveRoomProperties.Value?.RoomId);
        roomSocketService.EmitRoomMessage(request, owner);
    }

    /// <summary>
    /// Ignores replies that carry this client's own socket id.
    /// </summary>
    private void OnRoomDataMessageReceived(RoomDataMessage data)
    {
        if (data.SocketId == SocketId)
        {
            return;
        }

        immersiveRoomUsersCount.Value = data.UsersCount;
        currentRoomData = data;
    }

    private void OnRequestRoomDataMessageReceived(RequestRoomDataMessage data)
    {
        // Only a host answers, skipping its own requests and those for other rooms; the reply is
        // sent to the requester's device id.
        if (!isHostInImmersiveRoom.Value || data.SocketId == SocketId || data.RoomId != currentImmersiveRoomProperties.Value?.RoomId)
        {
            return;
        }
        
        var response = new RoomDataMessage(participantsList.Value.Count, SocketId);
        roomSocketService.EmitRoomMessage(response, data.DeviceId);
    }

    /// <summary>
    /// Raises its static event when received, so the controller reacts without holding a reference
    /// to the socket payload.
    /// </summary>
    private struct RoomDataMessage : ISyncData
    {
        public static event Action<RoomDataMessage> DataReceivedEvent;
        public int UsersCount;
        public string SocketId;

        public void OnDataReceived() => DataReceivedEvent?.Invoke(this);

        public RoomDataMessage(int usersCount, string socketId)
        {
            UsersCount = usersCount;
            SocketId = socketId;
        }
    }

    private struct RequestRoomDataMessage : ISyncData
    {
        public static event Action<RequestRoomDataMessage> DataReceivedEvent;
        public string DeviceId;
        public string SocketId;
        public string RoomId;

        public void OnDataReceived() => DataReceivedEvent?.Invoke(this);

        public RequestRoomDataMessage(string deviceId, string socketId, string roomId)
        {
            DeviceId = deviceId;
            SocketId = socketId;
            RoomId = roomId;
        }
    }
}
