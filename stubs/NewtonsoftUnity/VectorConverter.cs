// Stand-in for the converters that the Unity edition of Json.NET ships in Newtonsoft.Json.Converters
// and the NuGet package lacks: VectorConverter writes a Vector2/3/4 as an object of its components,
// {"x":..,"y":..} (z and w as the type has them), and reads such an object back (a missing
// component reads as 0). Put on a list or array member it writes and reads each vector of it.
// Not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Newtonsoft.Json.Converters
{
    public class VectorConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            Type type = Nullable.GetUnderlyingType(objectType) ?? objectType;
            return type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4)
                || (ItemType(type) is Type item && CanConvert(item));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            switch (value)
            {
                case null:
                    writer.WriteNull();
                    break;
                case Vector2 v2:
                    WriteComponents(writer, v2.x, v2.y);
                    break;
                case Vector3 v3:
                    WriteComponents(writer, v3.x, v3.y, v3.z);
                    break;
                case Vector4 v4:
                    WriteComponents(writer, v4.x, v4.y, v4.z, v4.w);
                    break;
                case IEnumerable items:
                    writer.WriteStartArray();
                    foreach (object item in items)
                    {
                        WriteJson(writer, item, serializer);
                    }
                    writer.WriteEndArray();
                    break;
                default:
                    throw new JsonSerializationException("VectorConverter cannot write " + value.GetType());
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return Read(JToken.Load(reader), objectType);
        }

        private static object Read(JToken token, Type objectType)
        {
            Type type = Nullable.GetUnderlyingType(objectType) ?? objectType;
            if (token.Type == JTokenType.Null)
            {
                return type == objectType && type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(Vector2))
            {
                return new Vector2(Component(token, "x"), Component(token, "y"));
            }
            if (type == typeof(Vector3))
            {
                return new Vector3(Component(token, "x"), Component(token, "y"), Component(token, "z"));
            }
            if (type == typeof(Vector4))
            {
                return new Vector4(Component(token, "x"), Component(token, "y"), Component(token, "z"), Component(token, "w"));
            }
            Type itemType = ItemType(type) ?? throw new JsonSerializationException("VectorConverter cannot read " + objectType);
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
            foreach (JToken item in (JArray)token)
            {
                list.Add(Read(item, itemType));
            }
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(itemType, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            return list;
        }

        internal static void WriteComponents(JsonWriter writer, params float[] components)
        {
            string[] names = { "x", "y", "z", "w" };
            writer.WriteStartObject();
            for (int i = 0; i < components.Length; i++)
            {
                writer.WritePropertyName(names[i]);
                writer.WriteValue(components[i]);
            }
            writer.WriteEndObject();
        }

        internal static float Component(JToken token, string name)
        {
            JToken value = token[name];
            return value == null || value.Type == JTokenType.Null ? 0f : value.Value<float>();
        }

        private static Type ItemType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            if (type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type))
            {
                return type.GetGenericArguments()[0];
            }
            return null;
        }
    }
}
