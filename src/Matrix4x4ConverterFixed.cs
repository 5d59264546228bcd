/*
 * Json.NET converter that writes a Unity Matrix4x4 as an object with sixteen properties, m00
 * through m33, and reads it back from that same shape. CanConvert limits it to Matrix4x4. Since
 * Matrix4x4 is a struct, a JSON null reads back as a default matrix rather than null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

public class Matrix4x4ConverterFixed : JsonConverter
{
    /// <summary>
    /// A null value becomes a JSON null token. Otherwise the elements are written in row-major
    /// order, where mRC is row R and column C.
    /// </summary>
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        Matrix4x4 matrix4x4 = (Matrix4x4)value;
        writer.WriteStartObject();
        writer.WritePropertyName("m00"); writer.WriteValue(matrix4x4.m00);
        writer.WritePropertyName("m01"); writer.WriteValue(matrix4x4.m01);
        writer.WritePropertyName("m02"); writer.WriteValue(matrix4x4.m02);
        writer.WritePropertyName("m03"); writer.WriteValue(matrix4x4.m03);
        writer.WritePropertyName("m10"); writer.WriteValue(matrix4x4.m10);
        writer.WritePropertyName("m11"); writer.WriteValue(matrix4x4.m11);
        writer.WritePropertyName("m12"); writer.WriteValue(matrix4x4.m12);
        writer.WritePropertyName("m13"); writer.WriteValue(matrix4x4.m13);
        writer.WritePropertyName("m20"); writer.WriteValue(matrix4x4.m20);
        writer.WritePropertyName("m21"); writer.WriteValue(matrix4x4.m21);
        writer.WritePropertyName("m22"); writer.WriteValue(matrix4x4.m22);
        writer.WritePropertyName("m23"); writer.WriteValue(matrix4x4.m23);
        writer.WritePropertyName("m30"); writer.WriteValue(matrix4x4.m30);
        writer.WritePropertyName("m31"); writer.WriteValue(matrix4x4.m31);
        writer.WritePropertyName("m32"); writer.WriteValue(matrix4x4.m32);
        writer.WritePropertyName("m33"); writer.WriteValue(matrix4x4.m33);
        writer.WriteEnd();
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            // A default struct has every element zero, so this is not the identity matrix.
            Matrix4x4 matrix4X = new Matrix4x4();
            return matrix4X;
        }
        // JObject.Load reads the whole object, and each element is then found by name. The order
        // of properties does not matter, and extra properties are ignored.
        JObject x = JObject.Load(reader);
        return new Matrix4x4
        {
            m00 = (float)x["m00"],
            m01 = (float)x["m01"],
            m02 = (float)x["m02"],
            m03 = (float)x["m03"],
            m10 = (float)x["m10"],
            m11 = (float)x["m11"],
            m12 = (float)x["m12"],
            m13 = (float)x["m13"],
            m20 = (float)x["m20"],
            m21 = (float)x["m21"],
            m22 = (float)x["m22"],
            m23 = (float)x["m23"],
            m30 = (float)x["m30"],
            m31 = (float)x["m31"],
            m32 = (float)x["m32"],
            m33 = (float)x["m33"]
        };

    }

    /// <summary>
    /// Reading is enabled so the serializer also uses ReadJson, not only WriteJson.
    /// </summary>
    public override bool CanRead
    {
        get
        {
            return true;
        }
    }

    // Can convert method in which we check the types and only for Matrix4x4 actually converts the object.
    public override bool CanConvert(Type objectType)
    {

        return objectType == typeof(Matrix4x4);

    }
}
