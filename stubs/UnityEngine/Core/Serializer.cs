// Stand-in for the Unity engine: what its serializer does for a script. Serialized fields are the
// public and [SerializeField] ones (not static, readonly or [NonSerialized]) of types it can write:
// primitives, enums, strings, engine objects (by reference), [Serializable] classes and structs (by
// value, ten levels deep), arrays and List<T> of those; [SerializeReference] fields keep their class
// and shared references. Fields of the stand-ins' own classes count as serialized unless
// [NonSerialized]. Instantiate copies these fields (references into the copied hierarchy go to the
// copies); a new script gets "" for a null string, empty arrays and lists, and new [Serializable]
// objects, as when the engine loads it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.StandIn;

namespace UnityEngine
{
    internal static class Serializer
    {
        private const int MaxDepth = 10;
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The engine's own base classes: their state is not copied field by field.</summary>
        private static readonly Type[] s_CoreTypes =
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject),
            typeof(Transform), typeof(RectTransform), typeof(GameObject)
        };

        #region Serialized fields

        private static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                if (!s_Fields.TryGetValue(type, out FieldInfo[] fields))
                {
                    List<FieldInfo> list = new List<FieldInfo>();
                    for (Type t = type; t != null && t != typeof(object) && !s_CoreTypes.Contains(t); t = t.BaseType)
                    {
                        list.AddRange(t.GetFields(Flags).Where(IsSerialized));
                    }
                    fields = list.ToArray();
                    s_Fields[type] = fields;
                }
                return fields;
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
            {
                return false;
            }
            bool standIn = field.DeclaringType.Assembly == typeof(Object).Assembly;
            if (IsReference(field))
            {
                return true;
            }
            if (!standIn && !field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
            {
                return false;
            }
            return IsSerializable(field.FieldType);
        }

        private static bool IsReference(FieldInfo field) => field.IsDefined(typeof(SerializeReference), false);

        private static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
            }
            if (IsList(type))
            {
                return IsSerializableElement(type.GetGenericArguments()[0]);
            }
            return IsSerializableElement(type);
        }

        private static bool IsSerializableElement(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray || IsList(type) || type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition
                || typeof(Delegate).IsAssignableFrom(type) || type.IsPointer)
            {
                return false;
            }
            if (type.Namespace != null && type.Namespace.StartsWith("System"))
            {
                return false;
            }
            return (type.Attributes & TypeAttributes.Serializable) != 0
                || (type.IsValueType && type.Assembly == typeof(Object).Assembly);
        }

        private static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        #endregion

        #region Defaults

        /// <summary>Gives a new script's null serialized strings, arrays, lists and plain objects their loaded values.</summary>
        internal static void FillDefaults(object target) => FillDefaults(target, 0);

        private static void FillDefaults(object target, int depth)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                if (IsReference(field) || field.GetValue(target) != null)
                {
                    continue;
                }
                object value = NewDefault(field.FieldType, depth);
                if (value != null)
                {
                    field.SetValue(target, value);
                }
            }
        }

        private static object NewDefault(Type type, int depth)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (IsList(type))
            {
                return Activator.CreateInstance(type);
            }
            if (type.IsClass && !typeof(Object).IsAssignableFrom(type) && depth < MaxDepth)
            {
                object value = New(type);
                FillDefaults(value, depth + 1);
                return value;
            }
            return null;
        }

        private static object New(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        #endregion

        #region Copy

        /// <summary>Copies the serialized fields of source into target; engine objects found in map go to their copies.</summary>
        internal static void CopyFields(object source, object target, Dictionary<object, object> map) => CopyFields(source, target, map, 0);

        private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            (source as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                object value = field.GetValue(source);
                field.SetValue(target, IsReference(field) ? CopyReference(value, map, depth) : CopyValue(value, field.FieldType, map, depth));
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private static object CopyValue(object value, Type type, Dictionary<object, object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object engineObject)
            {
                return map.TryGetValue(engineObject, out object copy) ? copy : engineObject;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            if (type.IsArray)
            {
                Array array = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), type.GetElementType(), map, depth + 1), i);
                }
                return copy;
            }
            if (IsList(type))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, type.GetGenericArguments()[0], map, depth + 1));
                }
                return copy;
            }
            object result = type.IsValueType ? RuntimeHelpers.GetObjectValue(value) : New(type);
            CopyFields(value, result, map, depth + 1);
            return result;
        }

        /// <summary>A [SerializeReference] value: its own class, shared references kept shared.</summary>
        private static object CopyReference(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is Object || value is string || value.GetType().IsPrimitive)
            {
                return value is Object engineObject && map.TryGetValue(engineObject, out object mapped) ? mapped : value;
            }
            if (map.TryGetValue(value, out object copy))
            {
                return copy;
            }
            if (value is IList items && (value is Array || IsList(value.GetType())))
            {
                IList listCopy = value is Array array
                    ? Array.CreateInstance(array.GetType().GetElementType(), array.Length)
                    : (IList)Activator.CreateInstance(value.GetType());
                for (int i = 0; i < items.Count; i++)
                {
                    object item = CopyReference(items[i], map, depth + 1);
                    if (listCopy is Array)
                    {
                        listCopy[i] = item;
                    }
                    else
                    {
                        listCopy.Add(item);
                    }
                }
                return listCopy;
            }
            copy = CopyValue(value, value.GetType(), map, depth);
            if (copy != null)
            {
                map[value] = copy;
            }
            return copy;
        }

        #endregion

        #region Instantiate

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject asset)
            {
                ScriptableObject copy = (ScriptableObject)New(asset.GetType());
                map[asset] = copy;
                CopyFields(asset, copy, map);
                copy.name = asset.name + "(Clone)";
                copy.Awaken();
                return copy;
            }
            if (original is Material material)
            {
                return new Material(material) { name = material.name + "(Clone)" };
            }
            if (original is RenderTexture texture)
            {
                return new RenderTexture(texture.width, texture.height, texture.depth, texture.format) { name = texture.name + "(Clone)" };
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject root = CloneTree(source, null, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component component && !(component is Transform))
                {
                    CopyFields(component, pair.Value, map);
                    if (component is Behaviour behaviour)
                    {
                        ((Behaviour)pair.Value).m_Enabled = behaviour.m_Enabled;
                    }
                }
            }
            root.name = source.name + "(Clone)";
            Transform transform = root.transform;
            if (position.HasValue)
            {
                transform.SetParent(parent, false);
                transform.SetPositionAndRotation(position.Value, rotation.Value);
            }
            else if (parent != null)
            {
                transform.SetParent(parent, worldPositionStays);
            }
            root.HierarchyActiveChanged(false);
            return (Object)map[original];
        }

        /// <summary>Copies the objects, transforms and components of the hierarchy, without sending them anything.</summary>
        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            Transform transform = (Transform)Activator.CreateInstance(source.transform.GetType(), true);
            copy.Attach(transform);
            transform.CopyFrom(source.transform);
            copy.m_ActiveSelf = source.activeSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.isStatic = source.isStatic;
            copy.hideFlags = source.hideFlags;
            map[source] = copy;
            map[source.transform] = transform;
            if (parent != null)
            {
                transform.m_Parent = parent;
                parent.m_Children.Add(transform);
            }
            foreach (Component component in source.m_Components)
            {
                if (!(component is Transform) && !component.m_Destroyed)
                {
                    Component componentCopy = (Component)New(component.GetType());
                    copy.Attach(componentCopy);
                    map[component] = componentCopy;
                }
            }
            foreach (Transform child in source.transform.m_Children)
            {
                CloneTree(child.gameObject, transform, map);
            }
            return copy;
        }

        #endregion
    }
}

namespace UnityEngine
{
    /// <summary>A script that wants a word before the engine writes it and after it reads it (Instantiate does both).</summary>
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
