/*
 * Sync record that ends an explode session; OnDataReceived raises a static event, so every
 * subscriber hears every end message, whichever instance or session sent it.
 */
using System;
using SELVEVIK.Data;

public class ExplodeEndSyncMessage : IPersistentSyncData
{
    public static event Action<ExplodeEndSyncMessage> OnExplodeEndReceived;

    public string EditingSessionId;

    public void OnDataReceived()
    {
        OnExplodeEndReceived?.Invoke(this);
    }


    public string ImmersiveRoomId { get; set; }
    public string SceneObjectIdentifier { get; set; }
    public DateTime LastUpdate { get; set; }
    public bool IsLocked { get; set; }
    public bool IsExtracting { get; set; }

    public bool IsDeleted { get; set; }
}
