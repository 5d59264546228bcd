/*
 * Relays subsystem device on and off changes between clients of an immersive room. Only the host
 * publishes a local change, by sending one reused OnSubsystemChangedMessage through
 * syncLocalDataEvent. When OnDataReceived is called on a received message, it raises a static
 * event. This component forwards that event as deviceChangedRemoteEvent.
 */
using System;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using UnityEngine;

public class SubsystemsSynchronizer : MonoBehaviour
{
    [Header("Scriptable Variables")]
    [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<bool> isHostInImmersiveRoom;
    
    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventListener<int, bool> deviceChangedLocallyEvent;
    [SerializeField] private ScriptableEventInvoker<int, bool> deviceChangedRemoteEvent;

    [SerializeField]
    private ScriptableEventInvoker<ISyncData> syncLocalDataEvent;
    
    private void Awake()
    {
        subsystemChangedMessage = new OnSubsystemChangedMessage();
        
        deviceChangedLocallyEvent += OnDeviceChangedLocally;
        OnSubsystemChangedMessage.OnSubsystemChanged += OnDeviceChangedRemote;
    }

    private void OnDestroy()
    {
        deviceChangedLocallyEvent -= OnDeviceChangedLocally;
        OnSubsystemChangedMessage.OnSubsystemChanged -= OnDeviceChangedRemote;
    }
    
    private void OnDeviceChangedLocally(int deviceId, bool isActive)
    {
        // Non-hosts publish nothing and only receive.
        if (!isHostInImmersiveRoom.Value) return;
        
        // The previous state is first published as deleted, then the new state is sent, and a
        // deactivation is deleted once more. For example, switching device 5 off sends the old
        // state as deleted, then 5 off, then 5 off as deleted.
        DeleteCurrentSubsystemMessage();
        
        subsystemChangedMessage.DeviceId = deviceId;
        subsystemChangedMessage.IsDeviceActive = isActive;
        syncLocalDataEvent.Invoke(subsystemChangedMessage);
        
        if (!isActive) DeleteCurrentSubsystemMessage();
    }
    
    private void DeleteCurrentSubsystemMessage()
    {
        // IsDeleted is set only for this one send and then reset, so the reused message goes out
        // undeleted the next time.
        subsystemChangedMessage.IsDeleted = true;
        syncLocalDataEvent.Invoke(subsystemChangedMessage);
        subsystemChangedMessage.IsDeleted = false;
    }

    public void OnDeviceChangedRemote(int deviceId, bool isDeviceActive)
    {
        deviceChangedRemoteEvent.Invoke(deviceId, isDeviceActive);
    }
    
    private OnSubsystemChangedMessage subsystemChangedMessage = new OnSubsystemChangedMessage();
    private class OnSubsystemChangedMessage : IPersistentSyncData
    {
        /// <summary>
        /// Static, so a message received on any instance reaches every subscribed synchronizer.
        /// </summary>
        public static event Action<int, bool> OnSubsystemChanged;
        public int DeviceId;
        public bool IsDeviceActive;
        
        public void OnDataReceived()
        {
            OnSubsystemChanged?.Invoke(DeviceId, IsDeviceActive);
        }

        public string ImmersiveRoomId { get; set; }
        public string SceneObjectIdentifier { get; set; }
        public DateTime LastUpdate { get; set; }
        public bool IsLocked { get; set; }
        public bool IsExtracting { get; set; }
        public bool IsDeleted { get; set; }
    }
}
