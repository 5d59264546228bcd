/*
 * A sync record for one InteractableObject: room, name, user and flags, plus local position, Euler
 * angles and scale. It is serialized with Newtonsoft JSON, where the object reference is written
 * as its guid and the vectors go through Vector3Converter. Send stamps SceneObjectIdentifier from
 * the object and raises the "Sync Local Data Event" with this instance. OnDataReceived writes the
 * stored local values back onto the resolved object's transform.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.ExtensionFuncs;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Tools;
using Siccity.GLTFUtility.Converters;
using UnityEngine;

public class InteractableObjectSyncData : IPersistentSyncData
{
    public string ImmersiveRoomId { get; set; }
    public string SceneObjectIdentifier { get; set; } 
    public string Name { get; set; }
    public DateTime LastUpdate { get; set; }
    public AppUserShort AddedBy { get; set; }
    public bool IsLocked { get; set; }
    public bool IsExtracting { get; set; }
    public bool IsDeleted { get; set; }

    [JsonConverter(typeof(InteractableObjectConverter))]
    public InteractableObject InteractableObject;
    
    [JsonConverter(typeof(Vector3Converter))]
    public Vector3 LocalPosition;
    
    [JsonConverter(typeof(Vector3Converter))]
    public Vector3 LocalEulerAngles;
    
    [JsonConverter(typeof(Vector3Converter))]
    public Vector3 LocalScale;

    /// <summary>
    /// Dereferences InteractableObject, so it throws when the reference is null; OnDataReceived
    /// checks for that first.
    /// </summary>
    private Transform Transform => InteractableObject.transform;
    
    public void OnDataReceived()
    {
        // Null when the converter read "missing".
        if (InteractableObject == null)
        {
            return;
        }
        
        // Applies local values, so the result depends on the object's current parent.
        SetTransformFromData(Transform);    
    }
    
    private void SetLastMainModelInteractableSyncDataVariable()
    {
        // Stores this record in the global variable with this name if that variable exists;
        // otherwise nothing happens.
        GlobalScriptableData.GetScriptableVariable<IPersistentSyncData>("Last Main Model Interactable Sync Data Variable")
            .Do(variable => variable.Value = this);
    }

    private void SetRootOffsetInXR()
    {
        // The offset result is wrapped in Some, so only the availability of the main model
        // transform decides whether the offset is applied.
        ImmersiveRoomWelsaniaIntegrationService.GetMainModelTransform()
            .Zip(ImmersiveRoomWelsaniaIntegrationService.OffsetLocation((LocalPosition, LocalEulerAngles), Transform).Some())
            .Do((m, location) => m.SetLocalTransformPreservingWorld(location.Item1, location.Item2));
    }

    private void SetTransformFromData(Transform transform)
    {
        if (transform == null)
        {
            return;
        }
        
        transform.localPosition = LocalPosition;
        transform.localEulerAngles = LocalEulerAngles;
        transform.localScale = LocalScale;
    }

    /// <summary>
    /// Needs a non-null InteractableObject, because the identifier is read from it before the event
    /// is raised.
    /// </summary>
    public void Send()
    {
        SceneObjectIdentifier = InteractableObject.Identifier;
        GlobalScriptableData.GetScriptableEventInvoker<ISyncData>("Sync Local Data Event")
            .Do(invoker => invoker.Invoke(this));
    }
}

public class InteractableObjectConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        // Unity's bool conversion treats a null or destroyed object as false, which writes
        // "missing" instead of an identifier.
        var interactableObject = (InteractableObject) value;
        
        var obj = new JObject
        {
            {"guid", interactableObject ? interactableObject.Identifier : "missing"}
        };
        
        obj.WriteTo(writer);
    }
    
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        var obj = JObject.Load(reader);
        var guid = (string) obj["guid"];

        // "missing" is the marker WriteJson writes for an absent object; it maps back to null.
        if (guid == "missing")
        {
            return null;
        }
        
        return InteractableObject.Get(guid);

    }
    
    public override bool CanConvert(Type objectType) => objectType == typeof(InteractableObject);
}
