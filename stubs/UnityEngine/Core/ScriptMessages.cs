// Stand-in for the Unity engine: how the engine finds a script's messages (Awake, Start, Update...)
// by name, private or public, on the class and its bases, and its [DefaultExecutionOrder].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class ScriptMessages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, ScriptMessages> s_Cache = new Dictionary<Type, ScriptMessages>();

        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
        public MethodInfo OnApplicationQuit, OnApplicationPause, OnApplicationFocus, OnRectTransformDimensionsChange;

        /// <summary>The [DefaultExecutionOrder] of the class (0 without).</summary>
        public int Order;

        public static ScriptMessages Of(Type type)
        {
            lock (s_Cache)
            {
                if (!s_Cache.TryGetValue(type, out ScriptMessages messages))
                {
                    messages = new ScriptMessages
                    {
                        Awake = Find(type, "Awake", 0),
                        OnEnable = Find(type, "OnEnable", 0),
                        Start = Find(type, "Start", 0),
                        Update = Find(type, "Update", 0),
                        LateUpdate = Find(type, "LateUpdate", 0),
                        FixedUpdate = Find(type, "FixedUpdate", 0),
                        OnDisable = Find(type, "OnDisable", 0),
                        OnDestroy = Find(type, "OnDestroy", 0),
                        OnApplicationQuit = Find(type, "OnApplicationQuit", 0),
                        OnApplicationPause = Find(type, "OnApplicationPause", 1),
                        OnApplicationFocus = Find(type, "OnApplicationFocus", 1),
                        OnRectTransformDimensionsChange = Find(type, "OnRectTransformDimensionsChange", 0),
                        Order = type.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0
                    };
                    s_Cache[type] = messages;
                }
                return messages;
            }
        }

        public static int OrderOf(Object script) => script is MonoBehaviour ? Of(script.GetType()).Order : 0;

        /// <summary>The method of that name with that many parameters, on the class or a base below the engine's.</summary>
        public static MethodInfo Find(Type type, string name, int parameterCount)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                MethodInfo method = t.GetMethods(Flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }

        /// <summary>The method SendMessage calls: one taking the value, else one taking nothing.</summary>
        public static MethodInfo FindMessage(Type type, string name, object value)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(Flags).Where(m => m.Name == name && !m.IsGenericMethodDefinition))
                {
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length == 0
                        || (parameters.Length == 1 && (value == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(value))))
                    {
                        return method;
                    }
                }
            }
            return null;
        }
    }
}
