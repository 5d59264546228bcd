/*
 * Stores a dictionary keyed by InteractableObjectHolder as a JSON object keyed by the Identifier
 * of each holder's interactable. It rebuilds the dictionary by resolving each key through
 * InteractableObject.Get and taking that object's HolderRef as the new key.
 */
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;
using SELVEVIK;
using SELVEVIK.Tools;

public class InteractableObjectHolderDictionaryConverter<T> : JsonConverter
{
    [Preserve]
    public InteractableObjectHolderDictionaryConverter() { }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var dict = (Dictionary<InteractableObjectHolder, T>)value;
        var jsonObject = new JObject();
        foreach (var (holder, val) in dict)
        {
            var guid = holder.interactable.Identifier;
            // JObject.FromObject throws when a value does not become a JSON object. The catch
            // writes it as a plain token instead, such as a number, a string or an array.
            try
            {
                var jsonValue = JObject.FromObject(val, serializer);
                jsonObject.Add(guid, jsonValue);
            }
            catch (Exception)
            {
                JToken t = JToken.FromObject(val, serializer);
                jsonObject.Add(guid, t);
            }
        }

        jsonObject.WriteTo(writer);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        var result = new Dictionary<InteractableObjectHolder, T>();

        foreach (var (guid, value) in JObject.Load(reader))
        {
            var holder = InteractableObject.Get(guid);
            if (holder == null)
            {
                // Unknown identifiers are skipped, so the result can shrink.
                continue;
            }

            // ToObject is called here without the serializer, so custom converters and settings
            // applied while writing are not used when the values are read back.
            var val = value.ToObject<T>();
            result[holder.HolderRef] = val;
        }

        return result;
    }

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(Dictionary<InteractableObjectHolder, T>);
    }
}
