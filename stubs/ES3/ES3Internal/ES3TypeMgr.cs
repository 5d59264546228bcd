// Stand-in for Easy Save 3 (ES3Internal.ES3TypeMgr): the serializer of each type. On first use it
// makes the built-in types and every ES3Type class of the loaded assemblies (the project's
// ES3UserType_* classes; element types before the collection types that name them), a class of
// higher priority winning; a type with none gets one made for it (collection, enum, reflected).
// Not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ES3Types;
using UnityEngine;

namespace ES3Internal
{
    public static class ES3TypeMgr
    {
        private static readonly object s_Lock = new object();
        private static readonly Dictionary<Type, ES3Type> s_Types = new Dictionary<Type, ES3Type>();
        private static readonly Dictionary<Type, ES3Type> s_BuiltIns = new Dictionary<Type, ES3Type>();
        private static bool s_Initialised;
        private static bool s_Initialising;

        public static ES3Type GetOrCreateES3Type(Type type, bool throwException = true)
        {
            Init();
            lock (s_Lock)
            {
                if (s_Types.TryGetValue(type, out ES3Type es3Type))
                {
                    return es3Type;
                }
            }
            ES3Type created = CreateES3Type(type);
            if (created == null && throwException)
            {
                throw new NotSupportedException("ES3Type.type is null when trying to create an ES3Type for " + type + ", possibly because the element type is not supported.");
            }
            return created;
        }

        /// <summary>Called by each ES3Type's constructor: the first one made for a type stands until a class of higher priority is registered.</summary>
        internal static void Add(Type type, ES3Type es3Type)
        {
            lock (s_Lock)
            {
                if (!s_Types.ContainsKey(type))
                {
                    s_Types[type] = es3Type;
                }
            }
        }

        /// <summary>The built-in serializer of that class (ES3Type_bool.Instance...).</summary>
        internal static ES3Type BuiltIn<TES3Type>() where TES3Type : ES3Type, new()
        {
            Init();
            lock (s_Lock)
            {
                if (!s_BuiltIns.TryGetValue(typeof(TES3Type), out ES3Type es3Type))
                {
                    es3Type = new TES3Type();
                    s_BuiltIns[typeof(TES3Type)] = es3Type;
                }
                return es3Type;
            }
        }

        /// <summary>The serializer of a member declared as that type; null where the stored value names its own class (object, interfaces, abstract classes).</summary>
        internal static ES3Type ForDeclared(Type declared, ES3Type given)
        {
            if (given != null)
            {
                return given;
            }
            if (declared == null || declared == typeof(object) || declared.IsInterface || declared.IsAbstract && !declared.IsSealed && !typeof(UnityEngine.Object).IsAssignableFrom(declared))
            {
                return null;
            }
            return GetOrCreateES3Type(declared, false);
        }

        #region Init

        private static void Init()
        {
            lock (s_Lock)
            {
                if (s_Initialised || s_Initialising)
                {
                    return;
                }
                s_Initialising = true;
            }
            try
            {
                // The built-ins, element types first.
                BuiltIn<ES3Type_bool>();
                BuiltIn<ES3Type_int>();
                BuiltIn<ES3Type_float>();
                BuiltIn<ES3Type_string>();
                BuiltIn<ES3Type_DateTime>();
                BuiltIn<ES3Type_enum>();
                BuiltIn<ES3Type_Vector3>();
                BuiltIn<ES3Type_Color>();
                BuiltIn<ES3Type_LayerMask>();
                BuiltIn<ES3Type_GameObject>();
                BuiltIn<ES3Type_Transform>();
                BuiltIn<ES3Type_Texture>();
                BuiltIn<ES3Type_Texture2D>();
                BuiltIn<ES3Type_RenderTexture>();
                BuiltIn<ES3Type_Shader>();
                BuiltIn<ES3Type_Material>();
                BuiltIn<ES3Type_Camera>();
                BuiltIn<ES3Type_Light>();
                BuiltIn<ES3Type_Image>();
                BuiltIn<ES3Type_BoxCollider>();
                BuiltIn<ES3Type_XmlDocument>();
                BuiltIn<ES3Type_floatArray>();
                BuiltIn<ES3Type_intArray>();
                BuiltIn<ES3Type_GameObjectList>();
                foreach (Type primitive in new[] { typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(uint), typeof(long), typeof(ulong), typeof(double), typeof(decimal), typeof(char), typeof(byte[]), typeof(Guid), typeof(TimeSpan) })
                {
                    new ES3PrimitiveType(primitive);
                }

                // The project's own ES3Type classes: element types before the collection types built on them.
                List<Type> found = new List<Type>();
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assembly == typeof(ES3Type).Assembly || assembly.IsDynamic)
                    {
                        continue;
                    }
                    found.AddRange(LoadableTypes(assembly).Where(t => typeof(ES3Type).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructor(Type.EmptyTypes) != null));
                }
                foreach (Type es3Class in found.OrderBy(t => typeof(ES3CollectionType).IsAssignableFrom(t) ? 1 : 0))
                {
                    try
                    {
                        Register((ES3Type)Activator.CreateInstance(es3Class));
                    }
                    catch (Exception exception)
                    {
                        Debug.LogWarning("Easy Save could not make " + es3Class + ": " + (exception.InnerException ?? exception).Message);
                    }
                }
            }
            finally
            {
                lock (s_Lock)
                {
                    s_Initialising = false;
                    s_Initialised = true;
                }
            }
        }

        private static void Register(ES3Type es3Type)
        {
            if (es3Type.type == null)
            {
                return;
            }
            lock (s_Lock)
            {
                if (!s_Types.TryGetValue(es3Type.type, out ES3Type existing) || existing == es3Type || existing.priority <= es3Type.priority)
                {
                    s_Types[es3Type.type] = es3Type;
                }
            }
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(t => t != null);
            }
        }

        #endregion

        #region Made on demand

        private static ES3Type CreateES3Type(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 ? new ES3ArrayType(type) : null;
            }
            if (type.IsEnum || Nullable.GetUnderlyingType(type)?.IsEnum == true)
            {
                return new ES3Type_enum(type);
            }
            if (type.IsPrimitive || Nullable.GetUnderlyingType(type)?.IsPrimitive == true)
            {
                return new ES3PrimitiveType(type);
            }
            if (DictionaryArguments(type) != null)
            {
                return new ES3DictionaryType(type);
            }
            if (ElementTypeOf(type) != null && type.GetConstructor(Type.EmptyTypes) != null)
            {
                return new ES3ListType(type);
            }
            if (typeof(Texture2D).IsAssignableFrom(type))
            {
                return GetOrCreateES3Type(typeof(Texture2D));
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return new ES3ReflectedComponentType(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return new ES3ReflectedScriptableObjectType(type);
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                return new ES3ReflectedUnityObjectType(type);
            }
            if (type == typeof(object) || type.IsInterface || type.IsAbstract || typeof(Delegate).IsAssignableFrom(type) || type.IsPointer)
            {
                return null;
            }
            return new ES3ReflectedObjectType(type);
        }

        /// <summary>T of a collection with an Add(T) (List&lt;T&gt;, HashSet&lt;T&gt;...), else null.</summary>
        internal static Type ElementTypeOf(Type type)
        {
            Type collection = type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>));
            return collection?.GetGenericArguments()[0];
        }

        /// <summary>K and V of a dictionary, else null.</summary>
        internal static Type[] DictionaryArguments(Type type)
        {
            Type dictionary = type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
            return dictionary != null && typeof(System.Collections.IDictionary).IsAssignableFrom(type) ? dictionary.GetGenericArguments() : null;
        }

        #endregion
    }
}
