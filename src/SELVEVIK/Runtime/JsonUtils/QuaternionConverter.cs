using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace SELVEVIK.Runtime.JsonUtils
{
    /// <summary>
    /// Writes a Quaternion as an object of its four components, {"x":..,"y":..,"z":..,"w":..},
    /// instead of letting Newtonsoft walk its computed properties (eulerAngles, normalized).
    /// </summary>
    public class QuaternionConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Quaternion quaternion = (Quaternion)value;

            writer.WriteStartObject();
            writer.WritePropertyName("x");
            writer.WriteValue(quaternion.x);
            writer.WritePropertyName("y");
            writer.WriteValue(quaternion.y);
            writer.WritePropertyName("z");
            writer.WriteValue(quaternion.z);
            writer.WritePropertyName("w");
            writer.WriteValue(quaternion.w);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A null reads as no rotation.
            if (reader.TokenType == JsonToken.Null)
            {
                return Quaternion.identity;
            }

            JObject jsonData = JObject.Load(reader);

            return new Quaternion(jsonData.Value<float>("x"), jsonData.Value<float>("y"), jsonData.Value<float>("z"), jsonData.Value<float>("w"));
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Quaternion);
        }
    }
}
