/*
 * Sync record listing the objects selected when an explode view starts; Newtonsoft serializes
 * SelectedItems through InteractableObjectHolderListConverter, and OnDataReceived raises a static
 * event that every subscriber receives.
 */
using System;
using System.Collections.Generic;
using SELVEVIK;
using SELVEVIK.Data;
using Newtonsoft.Json;

public class ExplodeStartSyncMessage : IPersistentSyncData
{
    [JsonConverter(typeof(InteractableObjectHolderListConverter))]
    public List<InteractableObjectHolder> SelectedItems;

    public static event Action<ExplodeStartSyncMessage> OnExplodeStartReceived;

    public string EditingSessionId;

    public void OnDataReceived()
    {
        OnExplodeStartReceived?.Invoke(this);
    }

    public string ImmersiveRoomId { get; set; }
    public string SceneObjectIdentifier { get; set; }
    public DateTime LastUpdate { get; set; }
    public bool IsLocked { get; set; }
    public bool IsExtracting { get; set; }

    public bool IsDeleted { get; set; }
}
