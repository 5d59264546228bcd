// Stand-in for Easy Save 3 (ES3Types.ES3ReflectedObjectType and the reflected component,
// ScriptableObject and engine-object types): a type with no ES3UserType_* of its own is written
// member by member, as the engine serializes it: public and [SerializeField] fields and public
// auto-properties of the project's classes; public settable properties of plain kinds (numbers,
// strings, enums, math types; engine objects only through their shared* properties) of the engine's
// own classes. Not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Cysharp.Threading.Tasks;
using ES3Internal;
using UnityEngine;

namespace ES3Types
{
    /// <summary>One stored member of a reflected type.</summary>
    internal sealed class ES3ReflectedMember
    {
        public string Name;
        public Type Type;
        public FieldInfo Field;
        public PropertyInfo Property;

        public object GetValue(object obj) => Field != null ? Field.GetValue(obj) : Property.GetValue(obj);

        public void SetValue(object obj, object value)
        {
            if (value == null && Type.IsValueType && Nullable.GetUnderlyingType(Type) == null)
            {
                return;
            }
            if (Field != null)
            {
                Field.SetValue(obj, value);
            }
            else
            {
                Property.SetValue(obj, value);
            }
        }
    }

    /// <summary>Finds, writes and reads the members of a reflected type.</summary>
    internal static class ES3Reflection
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, ES3ReflectedMember[]> s_Members = new Dictionary<Type, ES3ReflectedMember[]>();

        /// <summary>The engine's base classes: their own state is not stored member by member.</summary>
        private static readonly Type[] s_EngineBases =
        {
            typeof(UnityEngine.Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(object), typeof(ValueType)
        };

        private static bool IsEngine(Type type) => type.Assembly == typeof(GameObject).Assembly;

        internal static ES3ReflectedMember[] Members(Type type)
        {
            lock (s_Members)
            {
                if (!s_Members.TryGetValue(type, out ES3ReflectedMember[] members))
                {
                    List<ES3ReflectedMember> list = new List<ES3ReflectedMember>();
                    List<Type> chain = new List<Type>();
                    for (Type t = type; t != null && !s_EngineBases.Contains(t); t = t.BaseType)
                    {
                        chain.Insert(0, t);
                    }
                    foreach (Type t in chain)
                    {
                        foreach (FieldInfo field in t.GetFields(Declared))
                        {
                            if (IsStoredField(field, t))
                            {
                                list.Add(new ES3ReflectedMember { Name = field.Name, Type = field.FieldType, Field = field });
                            }
                        }
                        foreach (PropertyInfo property in t.GetProperties(Declared))
                        {
                            if (IsStoredProperty(property, t) && list.All(m => m.Name != property.Name))
                            {
                                list.Add(new ES3ReflectedMember { Name = property.Name, Type = property.PropertyType, Property = property });
                            }
                        }
                    }
                    members = list.ToArray();
                    s_Members[type] = members;
                }
                return members;
            }
        }

        private static bool IsStoredField(FieldInfo field, Type declaring)
        {
            if (field.IsLiteral || field.IsInitOnly || field.IsNotSerialized || field.IsDefined(typeof(CompilerGeneratedAttribute), false)
                || typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType.IsPointer)
            {
                return false;
            }
            if (IsEngine(declaring))
            {
                // The engine's structs keep their state in fields, private ones too (Rect, Bounds, LayerMask).
                return declaring.IsValueType || field.IsPublic && IsPlain(field.FieldType, field.Name);
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false) || field.IsDefined(typeof(SerializeReference), false);
        }

        private static bool IsStoredProperty(PropertyInfo property, Type declaring)
        {
            if (property.GetIndexParameters().Length > 0 || property.GetGetMethod() == null || property.GetSetMethod() == null
                || typeof(Delegate).IsAssignableFrom(property.PropertyType))
            {
                return false;
            }
            if (IsEngine(declaring))
            {
                return !declaring.IsValueType && IsPlain(property.PropertyType, property.Name);
            }
            // The project's auto-properties (a compiler-made backing field) are stored; computed ones are not.
            return declaring.GetField("<" + property.Name + ">k__BackingField", Declared) != null;
        }

        /// <summary>The kinds an engine class's property is stored in.</summary>
        private static bool IsPlain(Type type, string name)
        {
            Type element = type.IsArray ? type.GetElementType() : type;
            if (typeof(UnityEngine.Object).IsAssignableFrom(element))
            {
                return name.StartsWith("shared", StringComparison.Ordinal);
            }
            return element.IsPrimitive || element.IsEnum || element == typeof(string)
                || element.IsValueType && IsEngine(element);
        }

        internal static void Write(object obj, ES3Writer writer, ES3ReflectedMember[] members)
        {
            foreach (ES3ReflectedMember member in members)
            {
                object value;
                try
                {
                    value = member.GetValue(obj);
                }
                catch (Exception)
                {
                    continue;
                }
                if (value is UnityEngine.Object engineObject && !(obj is ValueType) && member.Property != null)
                {
                    writer.WritePropertyByRef(member.Name, engineObject);
                    continue;
                }
                writer.WriteProperty(member.Name, value, ES3TypeMgr.ForDeclared(member.Type, null));
            }
        }

        internal static object Read(ES3Reader reader, object obj, ES3ReflectedMember[] members)
        {
            foreach (string propertyName in reader.Properties)
            {
                ES3ReflectedMember member = Find(members, propertyName);
                if (member == null)
                {
                    reader.Skip();
                    continue;
                }
                member.SetValue(obj, reader.ReadToken<object>(ES3TypeMgr.ForDeclared(member.Type, null), reader.CurrentToken, member.Type));
            }
            return obj;
        }

        internal static async UniTask<object> ReadAsync(ES3Reader reader, object obj, ES3ReflectedMember[] members)
        {
            foreach (string propertyName in reader.Properties)
            {
                ES3ReflectedMember member = Find(members, propertyName);
                if (member == null)
                {
                    reader.Skip();
                    continue;
                }
                member.SetValue(obj, await reader.ReadTokenAsync<object>(ES3TypeMgr.ForDeclared(member.Type, null), reader.CurrentToken, member.Type));
            }
            return obj;
        }

        private static ES3ReflectedMember Find(ES3ReflectedMember[] members, string name)
        {
            foreach (ES3ReflectedMember member in members)
            {
                if (member.Name == name)
                {
                    return member;
                }
            }
            return null;
        }

        /// <summary>A new object of the type, through its parameterless constructor if it has one.</summary>
        internal static object New(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }
    }

    /// <summary>A class or struct with no ES3UserType_* of its own.</summary>
    public class ES3ReflectedObjectType : ES3ObjectType
    {
        public ES3ReflectedObjectType(Type type) : base(type)
        {
        }

        protected override void WriteObject(object obj, ES3Writer writer) => ES3Reflection.Write(obj, writer, ES3Reflection.Members(type));

        protected override void ReadObject<T>(ES3Reader reader, object obj) => ES3Reflection.Read(reader, obj, ES3Reflection.Members(type));

        protected override object ReadObject<T>(ES3Reader reader) => ES3Reflection.Read(reader, ES3Reflection.New(type), ES3Reflection.Members(type));

        protected override async UniTask ReadObjectAsync<T>(ES3Reader reader, object obj) => await ES3Reflection.ReadAsync(reader, obj, ES3Reflection.Members(type));

        protected override UniTask<object> ReadObjectAsync<T>(ES3Reader reader) => ES3Reflection.ReadAsync(reader, ES3Reflection.New(type), ES3Reflection.Members(type));
    }

    /// <summary>A component with no ES3UserType_* of its own (its enabled state too, for a Behaviour).</summary>
    public class ES3ReflectedComponentType : ES3ComponentType
    {
        public ES3ReflectedComponentType(Type type) : base(type)
        {
        }

        protected override void WriteComponent(object obj, ES3Writer writer)
        {
            if (obj is Behaviour behaviour)
            {
                writer.WriteProperty("enabled", behaviour.enabled, ES3Type_bool.Instance);
            }
            ES3Reflection.Write(obj, writer, ES3Reflection.Members(obj.GetType()));
        }

        protected override void ReadComponent<T>(ES3Reader reader, object obj)
        {
            ReadEnabled(reader, obj);
            ES3Reflection.Read(reader, obj, ES3Reflection.Members(obj.GetType()));
        }

        protected override async UniTask ReadComponentAsync<T>(ES3Reader reader, object obj)
        {
            ReadEnabled(reader, obj);
            await ES3Reflection.ReadAsync(reader, obj, ES3Reflection.Members(obj.GetType()));
        }

        private static void ReadEnabled(ES3Reader reader, object obj)
        {
            if (obj is Behaviour behaviour && reader.HasMember("enabled"))
            {
                behaviour.enabled = reader.Member<bool>("enabled");
            }
        }
    }

    /// <summary>A ScriptableObject with no ES3UserType_* of its own.</summary>
    public class ES3ReflectedScriptableObjectType : ES3ScriptableObjectType
    {
        public ES3ReflectedScriptableObjectType(Type type) : base(type)
        {
        }

        protected override void WriteScriptableObject(object obj, ES3Writer writer) => ES3Reflection.Write(obj, writer, ES3Reflection.Members(obj.GetType()));

        protected override void ReadScriptableObject<T>(ES3Reader reader, object obj) => ES3Reflection.Read(reader, obj, ES3Reflection.Members(obj.GetType()));

        protected override async UniTask ReadScriptableObjectAsync<T>(ES3Reader reader, object obj) => await ES3Reflection.ReadAsync(reader, obj, ES3Reflection.Members(obj.GetType()));
    }

    /// <summary>Another engine object (mesh, sprite...): its name and its plain settings.</summary>
    public class ES3ReflectedUnityObjectType : ES3UnityObjectType
    {
        public ES3ReflectedUnityObjectType(Type type) : base(type)
        {
        }

        protected override void WriteUnityObject(object obj, ES3Writer writer)
        {
            writer.WriteProperty("name", ((UnityEngine.Object)obj).name, ES3Type_string.Instance);
            ES3Reflection.Write(obj, writer, ES3Reflection.Members(obj.GetType()));
        }

        protected override void ReadUnityObject<T>(ES3Reader reader, object obj)
        {
            ReadName(reader, obj);
            ES3Reflection.Read(reader, obj, ES3Reflection.Members(obj.GetType()));
        }

        protected override async UniTask ReadUnityObjectAsync<T>(ES3Reader reader, object obj)
        {
            ReadName(reader, obj);
            await ES3Reflection.ReadAsync(reader, obj, ES3Reflection.Members(obj.GetType()));
        }

        private static void ReadName(ES3Reader reader, object obj)
        {
            if (reader.HasMember("name"))
            {
                ((UnityEngine.Object)obj).name = reader.Member<string>("name");
            }
        }
    }
}
