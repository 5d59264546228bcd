/*
 * Reads and writes IPersistentSyncData values whose concrete type is named by a "$type" property.
 * Reading resolves that name and accepts only a concrete implementation of the interface before
 * deserializing into it.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SELVEVIK.Data
{
    public class PersistentSyncDataConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Matches only the declared interface type, so the concrete types handled in ReadJson
            // and WriteJson do not re-enter this converter.
            return objectType == typeof(IPersistentSyncData);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jo = JObject.Load(reader);
            string typeName = jo["$type"]?.ToString();
            if (string.IsNullOrEmpty(typeName))
                throw new JsonSerializationException("Missing '$type' property.");

            Type concreteType = Type.GetType(typeName);
            if (concreteType == null)
                throw new JsonSerializationException($"Unable to find type: {typeName}");

            if (!typeof(IPersistentSyncData).IsAssignableFrom(concreteType) || concreteType.IsAbstract)
                throw new JsonSerializationException($"Type is not a persistent sync data type: {typeName}");

            return jo.ToObject(concreteType, serializer) as IPersistentSyncData;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Serializes by runtime type; whether a "$type" is written depends on the serializer's
            // TypeNameHandling, which this method does not set.
            serializer.Serialize(writer, value, value.GetType());
        }
    }
}
