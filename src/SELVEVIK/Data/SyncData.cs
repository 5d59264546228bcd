/*
 * Contracts for synced data: a callback when data arrives, plus room, object id, update time and
 * state flags for persisted items.
 */
using System;

namespace SELVEVIK.Data
{
    public interface ISyncData
    {
        void OnDataReceived();
    }

    public interface IPersistentSyncData : ISyncData
    {
        string ImmersiveRoomId { get; set; }
        string SceneObjectIdentifier { get; set; }
        DateTime LastUpdate { get; set; }
        bool IsExtracting { get; set; }
        bool IsDeleted { get; set; }
    }
}
