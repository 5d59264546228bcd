/*
 * Json.NET converter that writes a Unity Matrix4x4 as an object with sixteen float properties, m00
 * through m33 (row digit first, then column), and reads that shape back. Null values map to JSON
 * null on writing. JSON null maps to a default matrix on reading.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class Matrix4x4ConverterFixed : JsonConverter
{
    /// <summary>
    /// A null value is written as JSON null. Otherwise each element is written under its own field
    /// name, so the output does not depend on Unity's default matrix serialization.
    /// </summary>
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        Matrix4x4 matrix = (Matrix4x4)value;
        writer.WriteStartObject();
        writer.WritePropertyName("m00"); writer.WriteValue(matrix.m00);
        writer.WritePropertyName("m01"); writer.WriteValue(matrix.m01);
        writer.WritePropertyName("m02"); writer.WriteValue(matrix.m02);
        writer.WritePropertyName("m03"); writer.WriteValue(matrix.m03);
        writer.WritePropertyName("m10"); writer.WriteValue(matrix.m10);
        writer.WritePropertyName("m11"); writer.WriteValue(matrix.m11);
        writer.WritePropertyName("m12"); writer.WriteValue(matrix.m12);
        writer.WritePropertyName("m13"); writer.WriteValue(matrix.m13);
        writer.WritePropertyName("m20"); writer.WriteValue(matrix.m20);
        writer.WritePropertyName("m21"); writer.WriteValue(matrix.m21);
        writer.WritePropertyName("m22"); writer.WriteValue(matrix.m22);
        writer.WritePropertyName("m23"); writer.WriteValue(matrix.m23);
        writer.WritePropertyName("m30"); writer.WriteValue(matrix.m30);
        writer.WritePropertyName("m31"); writer.WriteValue(matrix.m31);
        writer.WritePropertyName("m32"); writer.WriteValue(matrix.m32);
        writer.WritePropertyName("m33"); writer.WriteValue(matrix.m33);
        writer.WriteEnd();
    }

    public override bool CanRead
    {
        get { return true; }
    }

    public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            // A default Matrix4x4 has all sixteen elements at zero, which is not the identity
            // matrix.
            return default(Matrix4x4);
        }

        // The whole object is loaded and each element is read by name; any extra properties are
        // ignored.
        JObject jObject = JObject.Load(reader);
        var matrix = new Matrix4x4
        {
            m00 = (float)jObject["m00"],
            m01 = (float)jObject["m01"],
            m02 = (float)jObject["m02"],
            m03 = (float)jObject["m03"],
            m10 = (float)jObject["m10"],
            m11 = (float)jObject["m11"],
            m12 = (float)jObject["m12"],
            m13 = (float)jObject["m13"],
            m20 = (float)jObject["m20"],
            m21 = (float)jObject["m21"],
            m22 = (float)jObject["m22"],
            m23 = (float)jObject["m23"],
            m30 = (float)jObject["m30"],
            m31 = (float)jObject["m31"],
            m32 = (float)jObject["m32"],
            m33 = (float)jObject["m33"]
        };
        return matrix;
    }

    public override bool CanConvert(System.Type objectType)
    {
        // Only an exact Matrix4x4 match is accepted, so Nullable<Matrix4x4> is not handled by this
        // converter.
        return objectType == typeof(Matrix4x4);
    }
}
