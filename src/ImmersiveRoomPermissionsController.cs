/*
 * Keeps the room's permission flags in step between the host and the other participants. On the
 * host, each flag variable change is written into the current room properties and sent to the
 * server. A sync message carrying those properties is then broadcast. On other participants, a
 * received message raises a static event, which replaces the current properties and copies each
 * flag back into its variable. Which role a client takes is fixed by the host flag read at Start.
 */
using System;
using Frontline.Data;
using Frontline.Modules.ImmersiveRoom.Network;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using MaterialUI;
using UnityEngine;

public class ImmersiveRoomPermissionsController : MonoBehaviour
{
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;
    [SerializeField] private ScriptableVariable<bool> isHostInImmersiveRoom;
    [SerializeField] private ScriptableVariable<bool> isChatAllowed;
    [SerializeField] private ScriptableVariable<bool> isAddMediaAllowed;
    [SerializeField] private ScriptableVariable<bool> isEditMediaAllowed;
    [SerializeField] private ScriptableVariable<bool> isPointerAllowed;
    [SerializeField] private ScriptableVariable<bool> isInvitationsAllowed;
    [SerializeField] private ScriptableVariable<bool> isMicrophonesDisabled;
    [SerializeField] private ScriptableVariable<bool> isForceParticipantsView;
    [SerializeField] private ScriptableVariable<bool> isRoomRestrictedAccess;
    [SerializeField] private ImmersiveRoomNetworkService networkService;
    
    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker<ISyncData> syncLocalDataEvent;

    /// <summary>
    /// Built once in Start around the properties object current at that time. Host edits change
    /// fields on that object in place before it is sent.
    /// </summary>
    private UpdateImmersiveRoomPropertiesMessage updateImmersiveRoomPropertiesMessage;

    private void Start()
    {
        updateImmersiveRoomPropertiesMessage = new UpdateImmersiveRoomPropertiesMessage()
        {
            properties = currentImmersiveRoomProperties.Value
        };
        // Flags are filled in before any listener is attached. Otherwise the host's start-up
        // assignments would each trigger a server update and a broadcast.
        SetInitialState();
        InitEvents();
    }

    private void OnDestroy()
    {
        CleanupEvents();
    }

    private void InitEvents()
    {
        // A non-host only listens for incoming property messages and never pushes changes. This
        // stops received values from echoing back to the server.
        if (!isHostInImmersiveRoom.Value)
        {
            UpdateImmersiveRoomPropertiesMessage.onPropertiesChanged += SetUpdatedRoomProperties;
            return;
        }

        isChatAllowed.OnValueChanged += OnChatAllowedChanged;
        isAddMediaAllowed.OnValueChanged += OnAddMediaAllowedChanged;
        isEditMediaAllowed.OnValueChanged += OnEditMediaAllowedChanged;
        isPointerAllowed.OnValueChanged += OnPointerAllowedChanged;
        isInvitationsAllowed.OnValueChanged += OnInvitationsAllowedChanged;
        isMicrophonesDisabled.OnValueChanged += OnMicrophonesDisabledChanged;
        isForceParticipantsView.OnValueChanged += OnForceParticipantsViewChanged;
        isRoomRestrictedAccess.OnValueChanged += OnRoomRestrictedAccessChanged;
    }

    private void CleanupEvents()
    {
        // Unsubscribes by reading the host flag again. This matches InitEvents only if the flag
        // has not changed since Start.
        if (!isHostInImmersiveRoom.Value)
        {
            UpdateImmersiveRoomPropertiesMessage.onPropertiesChanged -= SetUpdatedRoomProperties;
            return;
        }

        isChatAllowed.OnValueChanged -= OnChatAllowedChanged;
        isAddMediaAllowed.OnValueChanged -= OnAddMediaAllowedChanged;
        isEditMediaAllowed.OnValueChanged -= OnEditMediaAllowedChanged;
        isPointerAllowed.OnValueChanged -= OnPointerAllowedChanged;
        isInvitationsAllowed.OnValueChanged -= OnInvitationsAllowedChanged;
        isMicrophonesDisabled.OnValueChanged -= OnMicrophonesDisabledChanged;
        isForceParticipantsView.OnValueChanged -= OnForceParticipantsViewChanged;
        isRoomRestrictedAccess.OnValueChanged -= OnRoomRestrictedAccessChanged;
    }

    private void OnChatAllowedChanged(bool state)
    {
        // Each flag handler writes its one field on the shared properties and then pushes the
        // whole object.
        currentImmersiveRoomProperties.Value.IsChatAllowed = state;
        OnPermissionChanged();
    }

    private void OnAddMediaAllowedChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.IsAddMediaAllowed = state;
        OnPermissionChanged();
    }

    private void OnEditMediaAllowedChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.IsEditMediaAllowed = state;
        OnPermissionChanged();
    }

    private void OnPointerAllowedChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.IsPointerAllowed = state;
        OnPermissionChanged();
    }

    private void OnInvitationsAllowedChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.IsInvitationsAllowed = state;
        OnPermissionChanged();
    }

    private void OnMicrophonesDisabledChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.IsMicrophonesDisabled = state;
        OnPermissionChanged();
    }

    private void OnForceParticipantsViewChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.IsForceParticipantsView = state;
        OnPermissionChanged();
    }

    private void OnRoomRestrictedAccessChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.IsRoomRestrictedAccess = state;
        OnPermissionChanged();
    }

    private void SetUpdatedRoomProperties(ImmersiveRoomProperties properties)
    {
        // The received object replaces the current properties, and its flags are copied into the
        // variables. On a non-host these assignments reach no update handler.
        currentImmersiveRoomProperties.Value = properties;
        SetInitialState();
    }

    private void SetInitialState()
    {
        // Copies every flag from the current properties into its matching variable.
        isChatAllowed.Value = currentImmersiveRoomProperties.Value.IsChatAllowed;
        isAddMediaAllowed.Value = currentImmersiveRoomProperties.Value.IsAddMediaAllowed;
        isEditMediaAllowed.Value = currentImmersiveRoomProperties.Value.IsEditMediaAllowed;
        isPointerAllowed.Value = currentImmersiveRoomProperties.Value.IsPointerAllowed;
        isInvitationsAllowed.Value = currentImmersiveRoomProperties.Value.IsInvitationsAllowed;
        isMicrophonesDisabled.Value = currentImmersiveRoomProperties.Value.IsMicrophonesDisabled;
        isForceParticipantsView.Value = currentImmersiveRoomProperties.Value.IsForceParticipantsView;
        isRoomRestrictedAccess.Value = currentImmersiveRoomProperties.Value.IsRoomRestrictedAccess;
    }

    private void OnPermissionChanged()
    {
        // The server update is started but not awaited, so the sync message goes out without
        // waiting for its outcome.
        networkService.UpdateImmersiveRoom(currentImmersiveRoomProperties.Value);
        syncLocalDataEvent.Invoke(updateImmersiveRoomPropertiesMessage);
    }

    /// <summary>
    /// The network payload for property sync. It is received through ISyncData, which calls
    /// OnDataReceived.
    /// </summary>
    public class UpdateImmersiveRoomPropertiesMessage : ISyncData
    {
        public ImmersiveRoomProperties properties;
        /// <summary>
        /// The event is static, so a received message can reach the controller without holding a
        /// reference to it.
        /// </summary>
        internal static event Action<ImmersiveRoomProperties> onPropertiesChanged;

        public void OnDataReceived() => onPropertiesChanged?.Invoke(properties);
    }
}
