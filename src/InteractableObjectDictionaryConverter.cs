/*
 * Stores a dictionary keyed by InteractableObject as a JSON object keyed by each object's
 * Identifier string, and rebuilds it by looking each key up through InteractableObject.Get. Values
 * pass through the same serializer both ways, so its settings and converters apply to T.
 */
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;
using SELVEVIK;
using SELVEVIK.Tools;

public class InteractableObjectDictionaryConverter<T> : JsonConverter
{
    [Preserve]
    public InteractableObjectDictionaryConverter() { }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var dict = (Dictionary<InteractableObject, T>)value;
        var jsonObject = new JObject();
        foreach (var (holder, val) in dict)
        {
            var guid = holder.Identifier;
            // JObject.FromObject throws unless val serializes to a JSON object, so T must be an
            // object-like type, not a primitive or an array.
            var jsonValue = JObject.FromObject(val, serializer);
            // JObject.Add throws if two keys share the same Identifier.
            jsonObject.Add(guid, jsonValue);
        }

        jsonObject.WriteTo(writer);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        var result = new Dictionary<InteractableObject, T>();

        foreach (var (guid, value) in JObject.Load(reader))
        {
            var holder = InteractableObject.Get(guid);
            // Identifiers with no live object are dropped silently, so the result can hold fewer
            // entries than the JSON did.
            if (holder == null)
            {
                continue;
            }

            var val = value.ToObject<T>(serializer);
            result[holder] = val;
        }

        return result;
    }

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(Dictionary<InteractableObject, T>);
    }
}
