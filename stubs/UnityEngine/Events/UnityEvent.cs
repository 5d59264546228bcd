// Stand-in for the Unity engine (UnityEngine.Events): UnityAction delegates and UnityEvent with up
// to four arguments. The calls set in the inspector (here through the editor's UnityEventTools, as a
// scene or prefab built in code sets them, with the event's arguments, none, an object or an int of
// their own, as the inspector's modes) are serialized: an Instantiate copy calls the copied target
// (and an object argument set with the call goes to the copy of that object). Listeners added in
// code come after them, in order, and are not copied (as in Unity).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> m_Calls = new List<Delegate>();

        /// <summary>The calls set in the inspector: a target and the name of its method.</summary>
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public int GetPersistentEventCount() => m_PersistentCalls.Count;

        /// <summary>A call set in the inspector: with the event's arguments, or with its own (none, an object or an int).</summary>
        internal void AddPersistent(Delegate call, PersistentListenerMode mode = PersistentListenerMode.EventDefined, Object objectArgument = null, int intArgument = 0) =>
            m_PersistentCalls.Add(new PersistentCall { m_Target = (Object)call.Target, m_MethodName = call.Method.Name, m_Mode = mode, m_ObjectArgument = objectArgument, m_IntArgument = intArgument });

        public void RemoveAllListeners() => m_Calls.Clear();

        internal void Add(Delegate call) => m_Calls.Add(call);

        internal void Remove(Delegate call) => m_Calls.RemoveAll(c => c.Equals(call));

        /// <summary>The inspector's calls to targets not destroyed, then the listeners, as they stand
        /// when the event is invoked.</summary>
        internal Delegate[] Calls(Type callType) => m_PersistentCalls.Where(call => call.m_Target != null)
            .Select(call => call.m_Mode == PersistentListenerMode.EventDefined
                ? Delegate.CreateDelegate(callType, call.m_Target, call.m_MethodName)
                : call.Bound(callType)).Concat(m_Calls).ToArray();
    }

    public enum PersistentListenerMode
    {
        EventDefined,
        Void,
        Object,
        Int
    }

    [Serializable]
    internal sealed class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
        public PersistentListenerMode m_Mode;

        /// <summary>The object or int the inspector hands the method instead of the event's arguments.</summary>
        public Object m_ObjectArgument;
        public int m_IntArgument;

        /// <summary>A delegate of the event's kind that calls the method with its own argument, dropping the event's.</summary>
        public Delegate Bound(Type callType)
        {
            object argument = m_Mode == PersistentListenerMode.Object ? m_ObjectArgument : m_IntArgument;
            MethodInfo method = m_Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).First(found => found.Name == m_MethodName
                && (m_Mode == PersistentListenerMode.Void ? found.GetParameters().Length == 0 : found.GetParameters().Length == 1 && found.GetParameters()[0].ParameterType.IsInstanceOfType(argument)));
            ParameterExpression[] eventArguments = callType.GetMethod("Invoke").GetParameters().Select(parameter => Expression.Parameter(parameter.ParameterType)).ToArray();
            Expression[] arguments = m_Mode == PersistentListenerMode.Void ? new Expression[0] : new Expression[] { Expression.Constant(argument, method.GetParameters()[0].ParameterType) };
            return Expression.Lambda(callType, Expression.Call(Expression.Constant(m_Target), method, arguments), eventArguments).Compile();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (Delegate call in Calls(typeof(UnityAction)))
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Calls(typeof(UnityAction<T0>)))
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);

        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate call in Calls(typeof(UnityAction<T0, T1>)))
            {
                ((UnityAction<T0, T1>)call)(arg0, arg1);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);

        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (Delegate call in Calls(typeof(UnityAction<T0, T1, T2>)))
            {
                ((UnityAction<T0, T1, T2>)call)(arg0, arg1, arg2);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => Add(call);

        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => Remove(call);

        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            foreach (Delegate call in Calls(typeof(UnityAction<T0, T1, T2, T3>)))
            {
                ((UnityAction<T0, T1, T2, T3>)call)(arg0, arg1, arg2, arg3);
            }
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>Stand-in for the editor's UnityEventTools: sets a call as the inspector does.</summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.AddPersistent(call);

        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => unityEvent.AddPersistent(call);

        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) => unityEvent.AddPersistent(call, PersistentListenerMode.Void);

        /// <summary>A call that hands the method the object set here, whatever the event's arguments.</summary>
        public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : UnityEngine.Object =>
            unityEvent.AddPersistent(call, PersistentListenerMode.Object, argument);

        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument) => unityEvent.AddPersistent(call, PersistentListenerMode.Int, null, argument);
    }
}
