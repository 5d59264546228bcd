// Stand-in for the Unity edition of Json.NET's Newtonsoft.Json.Converters.ColorConverter, which
// the NuGet package lacks: a Color is written as {"r":..,"g":..,"b":..,"a":..} and
// read back from such an object (a missing channel reads as 0, a missing alpha as opaque).
// Not the real library.
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Newtonsoft.Json.Converters
{
    public class ColorConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            Type type = Nullable.GetUnderlyingType(objectType) ?? objectType;
            return type == typeof(Color);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            Color color = (Color)value;
            writer.WriteStartObject();
            Channel(writer, "r", color.r);
            Channel(writer, "g", color.g);
            Channel(writer, "b", color.b);
            Channel(writer, "a", color.a);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            Type type = Nullable.GetUnderlyingType(objectType) ?? objectType;
            if (token.Type == JTokenType.Null)
            {
                return type == objectType ? Activator.CreateInstance(type) : null;
            }
            return new Color(Read(token, "r", 0f), Read(token, "g", 0f), Read(token, "b", 0f), Read(token, "a", 1f));
        }

        private static void Channel(JsonWriter writer, string name, float value)
        {
            writer.WritePropertyName(name);
            writer.WriteValue(value);
        }

        private static float Read(JToken token, string name, float missing)
        {
            JToken value = token[name];
            return value == null || value.Type == JTokenType.Null ? missing : value.Value<float>();
        }
    }
}
