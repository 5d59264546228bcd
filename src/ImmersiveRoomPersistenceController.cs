/*
 * Once the room is open, it subscribes to local sync events and fetches every stored scene object
 * for the room from the network service, replaying them oldest first when the main model is placed
 * in AR or AR is closed. Incoming persistent data is stamped with UTC time and the room id, then
 * queued in update or delete dictionaries keyed by object identifier. Update flushes both queues
 * at most once per second. Objects this device is editing are remembered so their edit lock can be
 * cleared and sent before deletes on destroy.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using Frontline.Data;
using Frontline.Modules.ImmersiveRoom.Network;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using Teldazo.Data.ImmersiveRoom;
using UnityEngine;

/// <summary>
/// It ensures that local models are saved in remote server, so they are reachable between sessions.
/// </summary>
public class ImmersiveRoomPersistenceController : MonoBehaviour
{
    
    [SerializeField] ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;
    
    [SerializeField] ScriptableEventListener<ISyncData> syncLocalDataEvent;
    [SerializeField] ScriptableEventInvoker doneSyncAllSceneObjectsEvent;

    [SerializeField] ImmersiveRoomNetworkService networkService;

    [SerializeField] ScriptableVariable<string> deviceGUID;

    [SerializeField] ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] ScriptableVariable<bool> isMainModelPlacedInAR;
    [SerializeField] ScriptableVariable<bool> isAROpen;
    
    const float syncTickTime = 1f;

    float lastSyncTime;

    /// <summary>
    /// Keyed by SceneObjectIdentifier, so several changes to one object within a tick collapse into
    /// the last one sent.
    /// </summary>
    Dictionary<string, IPersistentSyncData> persistentDataToDelete = new Dictionary<string, IPersistentSyncData>();
    Dictionary<string, IPersistentSyncData> persistentDataToUpdate = new Dictionary<string, IPersistentSyncData>();

    /// <summary>
    /// Holds queued objects whose EditByDeviceGuid matched this device's GUID, so the lock can be
    /// released on destroy.
    /// </summary>
    Dictionary<string, IPersistentSyncData> lockedPersistentData = new Dictionary<string, IPersistentSyncData>();
    
    string RoomId => currentImmersiveRoomProperties.Value.RoomId;
    
    /// <summary>
    /// Example: lastSyncTime 10.0 and Time.time 10.6 give 0.6 &lt; 1, so the tick is skipped; at
    /// 11.0 it sends.
    /// </summary>
    bool IsTooSoonToSendData => Time.time - lastSyncTime < syncTickTime;
    
    void Awake()
    {
        // Init waits for isImmersiveRoomOpen because RoomId reads the current room properties.
        this.After(() => isImmersiveRoomOpen.Value).Call(Init);
    }

    void OnDestroy()
    {
        // Unsubscribing first stops new data being queued while the final flush runs.
        syncLocalDataEvent -= OnSyncLocalData;
        // Unlocking queues and sends the cleared locks as updates before pending deletes are
        // flushed.
        UnlockLockedData();
        DeleteDataIfNeeded();
    }
    
    void Init()
    {
        syncLocalDataEvent += OnSyncLocalData;

        networkService
            .GetAllSceneObjects(RoomId)
            .Then(OnAllSceneObjectsReceived)
            .Fail(Debug.LogError);
    }
    
    void UnlockLockedData()
    {
        foreach (var data in lockedPersistentData.Values)
        {
            if (data is SceneObjectData sceneObjectData)
            {
                sceneObjectData.EditByDeviceGuid = null;
                persistentDataToUpdate[sceneObjectData.SceneObjectIdentifier] = sceneObjectData;
            }
        }
        
        UpdateDataIfNeeded();
    }

    void Update()
    {
        if (IsTooSoonToSendData)
        {
            return;
        }
        
        lastSyncTime = Time.time;
        
        UpdateDataIfNeeded();
        DeleteDataIfNeeded();
    }

    void UpdateDataIfNeeded()
    {
        if (persistentDataToUpdate.Count > 0)
        {
            networkService.UpdateSceneObjects(RoomId, persistentDataToUpdate.Values);
        }
        
        // Cleared even when empty, so each queued entry is handed to the service once.
        persistentDataToUpdate.Clear();
    }

    void DeleteDataIfNeeded()
    {
        if (persistentDataToDelete.Count > 0)
        {
            networkService.DeleteSceneObjects(RoomId, persistentDataToDelete.Values);
        }

        persistentDataToDelete.Clear();
    }
    
    void OnAllSceneObjectsReceived(List<IPersistentSyncData> allSceneObjects)
    {
        // Replay is held until the main model is placed in AR, or runs as soon as AR is not open.
        this.After(() => isMainModelPlacedInAR.Value || !isAROpen.Value).Call(() =>
        {
            // Ascending LastUpdate order means the most recently updated entries are applied last.
            allSceneObjects.Sort((a, b) => a.LastUpdate.CompareTo(b.LastUpdate));
            
            foreach (var data in allSceneObjects)
            {
                // A failing entry is logged and skipped, so the rest still load and the done event
                // still fires.
                try
                {
                    data.OnDataReceived();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }

            doneSyncAllSceneObjectsEvent.Invoke();
        });
    }
    
    void OnSyncLocalData(ISyncData data)
    {
        // Data that is not IPersistentSyncData gives None, so none of the chained steps run.
        ValidatePersistence(data)
            .Then(SetDateTime)
            .Then(SetRoomId)
            .Then(StoreDataToSendLater);
    }
       
    void SetDateTime(IPersistentSyncData data)
    {
        data.LastUpdate = DateTime.UtcNow;
    }
    
    void SetRoomId(IPersistentSyncData data)
    {
        data.ImmersiveRoomId = currentImmersiveRoomProperties.Value.RoomId;
    }
    
    void StoreDataToSendLater(IPersistentSyncData data)
    {
        if (data.IsDeleted)
        {
            StoreDeletedData(data);
        }
        else
        {
            StoreUpdatedData(data);
        }
    }

    void StoreDeletedData(IPersistentSyncData data)
    {
        // A delete supersedes any pending update or lock for the same identifier.
        persistentDataToUpdate.Remove(data.SceneObjectIdentifier);
        lockedPersistentData.Remove(data.SceneObjectIdentifier);
        
        persistentDataToDelete[data.SceneObjectIdentifier] = data;
    }

    void StoreUpdatedData(IPersistentSyncData data)
    {
        
        // Once an object is queued for deletion, later updates are ignored until the delete is
        // flushed.
        if (persistentDataToDelete.ContainsKey(data.SceneObjectIdentifier))
        {
            return;
        }
        
        persistentDataToUpdate[data.SceneObjectIdentifier] = data;
        
        // Only objects whose edit lock names this device are tracked for unlocking.
        if (data is SceneObjectData sceneObjectData && sceneObjectData.EditByDeviceGuid == deviceGUID.Value)
        {
            lockedPersistentData[data.SceneObjectIdentifier] = data;
        }
    }

    static Option<IPersistentSyncData> ValidatePersistence(ISyncData data)
    {
        if (data is not IPersistentSyncData persistentSyncData)
        {
            return Option<IPersistentSyncData>.None;
        }

        return Option.Some(persistentSyncData);
    }
}
