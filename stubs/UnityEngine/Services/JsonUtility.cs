// Stand-in for the Unity engine (UnityEngine.JsonUtility), over Json.NET with the engine's rules:
// public fields and [SerializeField] non-public ones (not static, readonly or [NonSerialized]) of
// primitive, enum, string, [Serializable] or engine value types and lists or arrays of them; no
// properties, no dictionaries; the top level must be an object. A field that holds an engine object
// (or a list or array of them) is not written; read, a string names the Resources asset to put there.
// A value that does not fit its field's type is skipped on reading, the field keeping what it held.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
            Error = (sender, args) =>
            {
                if (args.ErrorContext.Member != null && (args.ErrorContext.Error.InnerException ?? args.ErrorContext.Error) is ArgumentException)
                {
                    args.ErrorContext.Handled = true;
                }
            }
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            if (!IsObjectType(obj.GetType()))
            {
                return "{}";
            }
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            if (!IsObjectType(type) || !json.TrimStart().StartsWith("{"))
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            return JsonConvert.DeserializeObject(json, type, Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (!string.IsNullOrEmpty(json))
            {
                JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
            }
        }

        private static bool IsObjectType(Type type) =>
            !type.IsPrimitive && !type.IsEnum && type != typeof(string) && type != typeof(decimal) && !type.IsArray;

        /// <summary>The engine's choice of fields, as a Json.NET contract resolver.</summary>
        private sealed class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var type = objectType; type != null && type != typeof(object) && !IsEngineObjectBase(type); type = type.BaseType)
                {
                    var declared = new List<MemberInfo>();
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (IsSerializedField(field))
                        {
                            declared.Add(field);
                        }
                    }
                    members.InsertRange(0, declared);
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                if (typeof(Object).IsAssignableFrom(property.PropertyType))
                {
                    property.ShouldSerialize = _ => false;
                    property.Converter = AssetReference.Instance;
                }
                else if (ElementType(property.PropertyType) is Type element && typeof(Object).IsAssignableFrom(element))
                {
                    property.ShouldSerialize = _ => false;
                    property.ItemConverter = AssetReference.Instance;
                }
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                contract.ExtensionDataSetter = null;
                contract.ExtensionDataGetter = null;
                // As the engine does, a [Serializable] class with no parameterless constructor is
                // made without running one.
                if (contract.DefaultCreator == null && objectType.IsClass && !objectType.IsAbstract)
                {
                    contract.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }

            /// <summary>The element type of an array or List field, else null.</summary>
            private static Type ElementType(Type type) =>
                type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0]
                : null;

            /// <summary>The engine's own object classes (Object, Component, MonoBehaviour...): their state is not the user's fields.</summary>
            private static bool IsEngineObjectBase(Type type) =>
                type.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(type);

            private static bool IsSerializedField(FieldInfo field)
            {
                if (field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
                {
                    return false;
                }
                if (!field.IsPublic && !HasSerializeField(field))
                {
                    return false;
                }
                return IsSerializableType(field.FieldType, true);
            }

            private static bool HasSerializeField(FieldInfo field)
            {
                foreach (var attribute in field.GetCustomAttributes(false))
                {
                    if (attribute.GetType().Name == "SerializeField")
                    {
                        return true;
                    }
                }
                return false;
            }

            private static bool IsSerializableType(Type type, bool allowList)
            {
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                {
                    return true;
                }
                if (allowList && type.IsArray && type.GetArrayRank() == 1)
                {
                    return IsSerializableType(type.GetElementType(), false);
                }
                if (allowList && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return IsSerializableType(type.GetGenericArguments()[0], false);
                }
                if (type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type) || type.IsArray)
                {
                    return false;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return false;
                }
                // The engine's own value types (Vector3, Color...) and the user's [Serializable] classes and structs.
                return type.Assembly == typeof(Object).Assembly && type.Namespace == "UnityEngine" && type.IsValueType
                    || type.IsSerializable && !(type.Namespace ?? "").StartsWith("System");
            }
        }

        /// <summary>Reads an engine-object field: a string is the path of a Resources asset, anything else leaves the field.</summary>
        private sealed class AssetReference : JsonConverter
        {
            public static readonly AssetReference Instance = new AssetReference();

            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override bool CanWrite => false;

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                if (reader.TokenType == JsonToken.String)
                {
                    return Resources.Load((string)reader.Value, objectType);
                }
                reader.Skip();
                return existingValue;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
                throw new NotSupportedException();
        }
    }
}
