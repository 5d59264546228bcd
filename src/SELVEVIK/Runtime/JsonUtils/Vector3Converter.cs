using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace SELVEVIK.Runtime.JsonUtils
{
    /// <summary>
    /// Writes a Vector3 as an object of its three components, {"x":..,"y":..,"z":..}, instead of
    /// letting Newtonsoft walk its computed properties.
    /// </summary>
    public class Vector3Converter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Vector3 vector = (Vector3)value;

            writer.WriteStartObject();
            writer.WritePropertyName("x");
            writer.WriteValue(vector.x);
            writer.WritePropertyName("y");
            writer.WriteValue(vector.y);
            writer.WritePropertyName("z");
            writer.WriteValue(vector.z);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A null reads as the zero vector; a missing component reads as 0.
            if (reader.TokenType == JsonToken.Null)
            {
                return Vector3.zero;
            }

            JObject jsonData = JObject.Load(reader);

            return new Vector3(jsonData.Value<float>("x"), jsonData.Value<float>("y"), jsonData.Value<float>("z"));
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Vector3);
        }
    }
}
