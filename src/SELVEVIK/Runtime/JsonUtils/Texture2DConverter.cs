using System;
using Newtonsoft.Json;
using UnityEngine;

namespace SELVEVIK.Runtime.JsonUtils
{
    /// <summary>
    /// Writes a Texture2D as a Base64 string of its PNG bytes and loads it back into a new texture.
    /// </summary>
    public class Texture2DConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Texture2D texture = value as Texture2D;

            if (texture == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteValue(Convert.ToBase64String(texture.EncodeToPNG()));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string base64 = reader.Value as string;

            if (string.IsNullOrEmpty(base64))
            {
                return null;
            }

            // The size given here is replaced by the size of the loaded image.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(Convert.FromBase64String(base64));

            return texture;
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Texture2D);
        }
    }
}
