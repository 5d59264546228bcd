using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace SELVEVIK.Runtime.JsonUtils
{
    /// <summary>
    /// Writes a Color as an object of its four channels, {"r":..,"g":..,"b":..,"a":..}, each from
    /// 0 to 1.
    /// </summary>
    public class ColorConverterSELVEVIK : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Color color = (Color)value;

            writer.WriteStartObject();
            writer.WritePropertyName("r");
            writer.WriteValue(color.r);
            writer.WritePropertyName("g");
            writer.WriteValue(color.g);
            writer.WritePropertyName("b");
            writer.WriteValue(color.b);
            writer.WritePropertyName("a");
            writer.WriteValue(color.a);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A null reads as clear; a missing channel reads as 0.
            if (reader.TokenType == JsonToken.Null)
            {
                return Color.clear;
            }

            JObject jsonData = JObject.Load(reader);

            return new Color(jsonData.Value<float>("r"), jsonData.Value<float>("g"), jsonData.Value<float>("b"),
                jsonData.Value<float>("a"));
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Color);
        }
    }
}
