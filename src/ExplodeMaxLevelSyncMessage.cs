/*
 * Sync record carrying how many hierarchy levels an explode view splits into; OnDataReceived
 * raises a static event shared by all instances, which listeners use to rebuild their levels.
 */
using System;
using SELVEVIK.Data;

public class ExplodeMaxLevelSyncMessage : IPersistentSyncData
{
    public int MaxExplodeLevel { get; set; }

    public static event Action<ExplodeMaxLevelSyncMessage> OnExplodeMaxLevelChangedReceived;

    public string EditingSessionId;

    public void OnDataReceived()
    {
        OnExplodeMaxLevelChangedReceived?.Invoke(this);
    }

    public string ImmersiveRoomId { get; set; }
    public string SceneObjectIdentifier { get; set; }
    public DateTime LastUpdate { get; set; }
    public bool IsLocked { get; set; }
    public bool IsExtracting { get; set; }

    public bool IsDeleted { get; set; }
}
