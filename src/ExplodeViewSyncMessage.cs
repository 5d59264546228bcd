/*
 * Sync record holding the per-axis explode multiplier, serialized through Vector3Converter for
 * Newtonsoft; OnDataReceived raises a static event, and the same message is updated and resent
 * each time the multiplier changes.
 */
using System;
using Newtonsoft.Json;
using SELVEVIK.Data;
using SELVEVIK.Runtime.JsonUtils;
using UnityEngine;

public class ExplodeViewSyncMessage : IPersistentSyncData
{
    [JsonConverter(typeof(Vector3Converter))]
    public Vector3 ExplodeMultiplier { get; set; }

    public static event Action<ExplodeViewSyncMessage> OnExplodeChangedReceived;

    public string EditingSessionId;

    public void OnDataReceived()
    {
        OnExplodeChangedReceived?.Invoke(this);
    }

    public string ImmersiveRoomId { get; set; }
    public string SceneObjectIdentifier { get; set; }
    public DateTime LastUpdate { get; set; }
    public bool IsLocked { get; set; }
    public bool IsExtracting { get; set; }

    public bool IsDeleted { get; set; }
}
