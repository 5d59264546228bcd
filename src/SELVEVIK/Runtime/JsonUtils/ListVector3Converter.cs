using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace SELVEVIK.Runtime.JsonUtils
{
    /// <summary>
    /// Writes a list of Vector3 as an array of {"x":..,"y":..,"z":..} objects, as Vector3Converter
    /// writes one vector, instead of letting Newtonsoft walk each vector's computed properties.
    /// </summary>
    public class ListVector3Converter : JsonConverter
    {
        private readonly Vector3Converter vector3Converter = new Vector3Converter();

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            foreach (Vector3 vector in (List<Vector3>)value)
            {
                vector3Converter.WriteJson(writer, vector, serializer);
            }
            writer.WriteEndArray();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A null reads as an empty list.
            List<Vector3> vectors = new List<Vector3>();
            if (reader.TokenType == JsonToken.Null)
            {
                return vectors;
            }

            foreach (JToken item in JArray.Load(reader))
            {
                vectors.Add(new Vector3(item.Value<float>("x"), item.Value<float>("y"), item.Value<float>("z")));
            }

            return vectors;
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(List<Vector3>);
        }
    }
}
