// Stand-in for Easy Save 3 (the built-in ES3Type_* serializers the project names: primitives, enums,
// DateTime, arrays and lists of them, math types, and the engine objects GameObject, Transform,
// Texture, Material, Shader, RenderTexture, Camera, Light, Image, BoxCollider). Each Instance is made
// by ES3TypeMgr. Not the real library.
using System;
using System.Collections.Generic;
using System.Xml;
using ES3Internal;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace ES3Types
{
    #region Values

    /// <summary>A value kept as one JSON value (number, bool, string).</summary>
    public class ES3PrimitiveType : ES3Type
    {
        public ES3PrimitiveType(Type type) : base(type)
        {
        }

        internal override bool IsValue => true;

        public override void Write(object obj, ES3Writer writer) => writer.WriteToken(ToToken(obj));

        public override object Read<T>(ES3Reader reader) => FromToken(reader.CurrentToken, TargetType<T>());

        protected Type TargetType<T>() => typeof(T) != typeof(object) && !typeof(T).IsAbstract ? typeof(T) : type;

        protected virtual JToken ToToken(object obj)
        {
            switch (obj)
            {
                case float value:
                    return new JValue(value);
                case double value:
                    return new JValue(value);
                case byte[] bytes:
                    return new JValue(Convert.ToBase64String(bytes));
                default:
                    return JToken.FromObject(obj);
            }
        }

        protected virtual object FromToken(JToken token, Type target)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }
            if (target == typeof(byte[]))
            {
                return Convert.FromBase64String((string)token);
            }
            return token.ToObject(target);
        }
    }

    public class ES3Type_bool : ES3PrimitiveType
    {
        public ES3Type_bool() : base(typeof(bool)) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_bool>();
    }

    public class ES3Type_int : ES3PrimitiveType
    {
        public ES3Type_int() : base(typeof(int)) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_int>();
    }

    public class ES3Type_float : ES3PrimitiveType
    {
        public ES3Type_float() : base(typeof(float)) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_float>();
    }

    public class ES3Type_string : ES3PrimitiveType
    {
        public ES3Type_string() : base(typeof(string)) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_string>();
    }

    public class ES3Type_DateTime : ES3PrimitiveType
    {
        public ES3Type_DateTime() : base(typeof(DateTime)) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_DateTime>();

        protected override JToken ToToken(object obj) => new JValue(((DateTime)obj).ToBinary());

        protected override object FromToken(JToken token, Type target) => token.Type == JTokenType.Date ? (DateTime)token : DateTime.FromBinary((long)token);
    }

    /// <summary>Any enum, kept as its number; read back as the enum asked for.</summary>
    public class ES3Type_enum : ES3PrimitiveType
    {
        public ES3Type_enum() : base(typeof(Enum)) { }

        internal ES3Type_enum(Type enumType) : base(enumType) { }

        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_enum>();

        protected override JToken ToToken(object obj) => new JValue(Convert.ToInt64(obj));

        protected override object FromToken(JToken token, Type target)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }
            Type enumType = target.IsEnum ? target : Nullable.GetUnderlyingType(target) ?? type;
            return token.Type == JTokenType.String ? Enum.Parse(enumType, (string)token) : Enum.ToObject(enumType, (long)token);
        }
    }

    /// <summary>An XML document, kept as its text.</summary>
    public class ES3Type_XmlDocument : ES3PrimitiveType
    {
        public ES3Type_XmlDocument() : base(typeof(XmlDocument)) { }

        protected override JToken ToToken(object obj) => new JValue(((XmlDocument)obj).OuterXml);

        protected override object FromToken(JToken token, Type target)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }
            XmlDocument document = new XmlDocument();
            document.LoadXml((string)token);
            return document;
        }
    }

    public class ES3Type_floatArray : ES3ArrayType
    {
        public ES3Type_floatArray() : base(typeof(float[]), ES3Type_float.Instance) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_floatArray>();
    }

    public class ES3Type_intArray : ES3ArrayType
    {
        public ES3Type_intArray() : base(typeof(int[]), ES3Type_int.Instance) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_intArray>();
    }

    public class ES3Type_GameObjectList : ES3ListType
    {
        public ES3Type_GameObjectList() : base(typeof(List<GameObject>), ES3Type_GameObject.Instance) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_GameObjectList>();
    }

    public class ES3Type_Vector3 : ES3ReflectedObjectType
    {
        public ES3Type_Vector3() : base(typeof(Vector3)) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_Vector3>();
    }

    public class ES3Type_Color : ES3ReflectedObjectType
    {
        public ES3Type_Color() : base(typeof(Color)) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_Color>();
    }

    public class ES3Type_LayerMask : ES3ReflectedObjectType
    {
        public ES3Type_LayerMask() : base(typeof(LayerMask)) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_LayerMask>();
    }

    #endregion

    #region Engine objects

    /// <summary>A texture: its size (a Texture2D also its pixels as PNG, see ES3Type_Texture2D).</summary>
    public class ES3Type_Texture : ES3UnityObjectType
    {
        public ES3Type_Texture() : base(typeof(Texture)) { }

        protected ES3Type_Texture(Type type) : base(type) { }

        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_Texture>();

        protected override void WriteUnityObject(object obj, ES3Writer writer)
        {
            Texture texture = (Texture)obj;
            writer.WriteProperty("name", texture.name, ES3Type_string.Instance);
            writer.WriteProperty("width", texture.width, ES3Type_int.Instance);
            writer.WriteProperty("height", texture.height, ES3Type_int.Instance);
        }

        protected override void ReadUnityObject<T>(ES3Reader reader, object obj)
        {
            Texture texture = (Texture)obj;
            foreach (string propertyName in reader.Properties)
            {
                switch (propertyName)
                {
                    case "name":
                        texture.name = reader.Read<string>(ES3Type_string.Instance);
                        break;
                    default:
                        ReadTextureMember(reader, texture, propertyName);
                        break;
                }
            }
        }

        protected virtual void ReadTextureMember(ES3Reader reader, Texture texture, string propertyName)
        {
            reader.Skip();
        }

        protected override UnityEngine.Object CreateUnityObject(ES3Reader reader, Type objectType)
        {
            int width = reader.Member<int>("width");
            int height = reader.Member<int>("height");
            if (objectType == typeof(RenderTexture))
            {
                return new RenderTexture(Math.Max(1, width), Math.Max(1, height), 24);
            }
            return new Texture2D(Math.Max(1, width), Math.Max(1, height));
        }
    }

    /// <summary>A Texture2D: its size and its pixels as PNG.</summary>
    public class ES3Type_Texture2D : ES3Type_Texture
    {
        public ES3Type_Texture2D() : base(typeof(Texture2D)) { }

        protected override void WriteUnityObject(object obj, ES3Writer writer)
        {
            base.WriteUnityObject(obj, writer);
            writer.WriteProperty("bytes", ((Texture2D)obj).EncodeToPNG(), ES3TypeMgr.GetOrCreateES3Type(typeof(byte[])));
        }

        protected override void ReadTextureMember(ES3Reader reader, Texture texture, string propertyName)
        {
            if (propertyName == "bytes")
            {
                ((Texture2D)texture).LoadImage(reader.Read<byte[]>(ES3TypeMgr.GetOrCreateES3Type(typeof(byte[]))));
            }
        }
    }

    public class ES3Type_RenderTexture : ES3Type_Texture
    {
        public ES3Type_RenderTexture() : base(typeof(RenderTexture)) { }
        public static new ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_RenderTexture>();
    }

    /// <summary>A shader: its name; reading finds the shader of that name.</summary>
    public class ES3Type_Shader : ES3UnityObjectType
    {
        public ES3Type_Shader() : base(typeof(Shader)) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_Shader>();

        protected override void WriteUnityObject(object obj, ES3Writer writer) => writer.WriteProperty("name", ((Shader)obj).name, ES3Type_string.Instance);

        protected override void ReadUnityObject<T>(ES3Reader reader, object obj)
        {
            foreach (string propertyName in reader.Properties)
            {
                reader.Skip();
            }
        }

        protected override UnityEngine.Object CreateUnityObject(ES3Reader reader, Type objectType) => Shader.Find(reader.Member<string>("name") ?? "Standard");
    }

    /// <summary>A material: its name, its shader's name and its plain settings (colour, render queue...).</summary>
    public class ES3Type_Material : ES3ReflectedUnityObjectType
    {
        public ES3Type_Material() : base(typeof(Material)) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_Material>();

        protected override void WriteUnityObject(object obj, ES3Writer writer)
        {
            writer.WriteProperty("shader", ((Material)obj).shader?.name, ES3Type_string.Instance);
            base.WriteUnityObject(obj, writer);
        }

        protected override UnityEngine.Object CreateUnityObject(ES3Reader reader, Type objectType) => new Material(Shader.Find(reader.Member<string>("shader") ?? "Standard"));
    }

    /// <summary>A transform: its local position, rotation and scale (the hierarchy is the GameObject's).</summary>
    public class ES3Type_Transform : ES3ComponentType
    {
        public ES3Type_Transform() : base(typeof(Transform)) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_Transform>();

        protected override void WriteComponent(object obj, ES3Writer writer)
        {
            Transform transform = (Transform)obj;
            writer.WriteProperty("localPosition", transform.localPosition, ES3Type_Vector3.Instance);
            writer.WriteProperty("localRotation", transform.localRotation, ES3TypeMgr.GetOrCreateES3Type(typeof(Quaternion)));
            writer.WriteProperty("localScale", transform.localScale, ES3Type_Vector3.Instance);
        }

        protected override void ReadComponent<T>(ES3Reader reader, object obj)
        {
            Transform transform = (Transform)obj;
            foreach (string propertyName in reader.Properties)
            {
                switch (propertyName)
                {
                    case "localPosition":
                        transform.localPosition = reader.Read<Vector3>(ES3Type_Vector3.Instance);
                        break;
                    case "localRotation":
                        transform.localRotation = reader.Read<Quaternion>(ES3TypeMgr.GetOrCreateES3Type(typeof(Quaternion)));
                        break;
                    case "localScale":
                        transform.localScale = reader.Read<Vector3>(ES3Type_Vector3.Instance);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
        }
    }

    public class ES3Type_Camera : ES3ReflectedComponentType
    {
        public ES3Type_Camera() : base(typeof(Camera)) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_Camera>();
    }

    public class ES3Type_Light : ES3ReflectedComponentType
    {
        public ES3Type_Light() : base(typeof(Light)) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_Light>();
    }

    public class ES3Type_Image : ES3ReflectedComponentType
    {
        public ES3Type_Image() : base(typeof(UnityEngine.UI.Image)) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_Image>();
    }

    public class ES3Type_BoxCollider : ES3ReflectedComponentType
    {
        public ES3Type_BoxCollider() : base(typeof(BoxCollider)) { }
        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_BoxCollider>();
    }

    #endregion
}
