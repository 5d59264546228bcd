/*
 * ScriptableObject assets that each hold one public Action delegate, in variants taking zero to
 * six arguments. Code that references the same asset shares that one delegate, so one side can add
 * handlers while another invokes them.
 */
using System;
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event")]
    public class ScriptableEvent : ScriptableObject
    {
        /// <summary>
        /// Stays null until a handler is added, so invoking it with no handlers throws unless it is
        /// called with ?.Invoke.
        /// </summary>
        public Action Event;
    }

    //T参数
    public class ScriptableEvent<T> : ScriptableObject
    {
        public Action<T> Event;
    }


    public class ScriptableEvent<T1, T2> : ScriptableObject
    {
        public Action<T1, T2> Event;
    }

    public class ScriptableEvent<T1, T2, T3> : ScriptableObject
    {
        public Action<T1, T2, T3> Event;
    }

    public class ScriptableEvent<T1, T2, T3, T4> : ScriptableObject
    {
        public Action<T1, T2, T3, T4> Event;
    }

    public class ScriptableEvent<T1, T2, T3, T4, T5> : ScriptableObject
    {
        public Action<T1, T2, T3, T4, T5> Event;
    }

    public class ScriptableEvent<T1, T2, T3, T4, T5, T6> : ScriptableObject
    {
        public Action<T1, T2, T3, T4, T5, T6> Event;
    }
}
