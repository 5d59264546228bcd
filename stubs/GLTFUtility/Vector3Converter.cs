// Stand-in for GLTFUtility (Siccity.GLTFUtility.Converters.Vector3Converter): a Json.NET converter
// that writes a Vector3 as glTF does, an array of three floats [x, y, z], and reads it back (a
// Vector3? reads null as null). Not the real library.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Siccity.GLTFUtility.Converters
{
    public class Vector3Converter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(Vector3) || objectType == typeof(Vector3?);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            Vector3 vector = (Vector3)value;
            writer.WriteStartArray();
            writer.WriteValue(vector.x);
            writer.WriteValue(vector.y);
            writer.WriteValue(vector.z);
            writer.WriteEndArray();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return objectType == typeof(Vector3) ? Vector3.zero : (object)null;
            }
            float[] floats = JArray.Load(reader).ToObject<float[]>();
            return new Vector3(floats[0], floats[1], floats[2]);
        }
    }
}
