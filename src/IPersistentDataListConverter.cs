/*
 * Converts a List<IPersistentSyncData> to and from a JSON array for Newtonsoft.Json. Each element
 * is written with its assembly-qualified runtime type under "$type", and ReadJson uses that type
 * to rebuild the concrete object. When reading, entries whose type is missing, abstract or not an
 * IPersistentSyncData are logged to the Unity console and skipped, so reading never throws for a
 * bad element.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;

public class IPersistentDataListConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var arr = new JArray();
        // Writes each item as an object carrying its "$type", in the array shape ReadJson expects.
        foreach (var item in (List<IPersistentSyncData>)value)
        {
            // A null element becomes a JSON null, so the array keeps the list's length and order.
            if (item == null)
            {
                arr.Add(JValue.CreateNull());
                continue;
            }
            var jItem = JObject.FromObject(item, serializer);
            jItem["$type"] = item.GetType().AssemblyQualifiedName;
            arr.Add(jItem);
        }
        arr.WriteTo(writer);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        var outputList = new List<IPersistentSyncData>();
        var jArr = JArray.Load(reader);
        foreach (var jToken in jArr)
        {
            try
            {
                // The "$type" string is turned back into a Type. Any entry that fails here is
                // logged by the catch below and dropped, so the returned list can be shorter than
                // the JSON array.
                var itemType = jToken["$type"].ToObject<Type>();
                if (itemType == null || itemType.IsAbstract ||
                    !typeof(IPersistentSyncData).IsAssignableFrom(itemType))
                {
                    UnityEngine.Debug.LogError("Unexpected persistent data type: " + jToken["$type"]);
                    continue;
                }

                outputList.Add(jToken.ToObject(itemType) as IPersistentSyncData);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e);
            }
        }

        return outputList;
    }

    public override bool CanConvert(Type objectType)
    {
        // Only the exact List<IPersistentSyncData> type matches, not other collection types.
        return objectType == typeof(List<IPersistentSyncData>);
    }
}
