using System;
using UnityEngine;

namespace Frontline.ScriptableData.Utils
{
    /// <summary>
    /// Extensions that tie a subscription's lifetime to a MonoBehaviour.
    /// </summary>
    public static class ScriptableDataUtils
    {
        /// <summary>
        /// Use for connecting a variable to a MonoBehaviour
        /// </summary>
        public static void Connect<T>(this Variables.ScriptableVariable<T> variable, MonoBehaviour monoBehaviour,
            Action<T> callback)
        {
            // Subscribe, then unsubscribe when the behaviour is destroyed, so a destroyed object
            // is not called afterwards.
            variable.OnValueChanged += callback;
            // destroyCancellationToken fires once when the MonoBehaviour is destroyed.
            monoBehaviour.destroyCancellationToken.Register(()=>
            {
                variable.OnValueChanged -= callback;
            });
        }

        /// <summary>
        /// Use for connecting an event to a MonoBehaviour
        /// </summary>
        public static void Connect(this Events.ScriptableEventListener eventListener, MonoBehaviour monoBehaviour,
            Action callback)
        {
            // Each overload follows the same pattern: add the callback now and remove it on
            // destruction.
            eventListener += callback;
            monoBehaviour.destroyCancellationToken.Register(() =>
            {
                eventListener -= callback;
            });
        }

        /// <summary>
        /// Use for connecting an event to a MonoBehaviour
        /// </summary>
        public static void Connect<T>(this Events.ScriptableEventListener<T> eventListener, MonoBehaviour monoBehaviour,
            Action<T> callback)
        {
            eventListener += callback;
            monoBehaviour.destroyCancellationToken.Register(() =>
            {
                eventListener -= callback;
            });
        }

        /// <summary>
        /// Use for connecting an event to a MonoBehaviour
        /// </summary>
        public static void Connect<T1,T2>(this Events.ScriptableEventListener<T1,T2> eventListener, MonoBehaviour monoBehaviour,
            Action<T1, T2> callback)
        {
            eventListener += callback;
            monoBehaviour.destroyCancellationToken.Register(() =>
            {
                eventListener -= callback;
            });
        }

        /// <summary>
        /// Use for connecting an event to a MonoBehaviour
        /// </summary>
        public static void Connect<T1,T2,T3>(this Events.ScriptableEventListener<T1,T2,T3> eventListener, MonoBehaviour monoBehaviour,
            Action<T1, T2, T3> callback)
        {
            eventListener += callback;
            monoBehaviour.destroyCancellationToken.Register(() =>
            {
                eventListener -= callback;
            });
        }

        /// <summary>
        /// Use for connecting an event to a MonoBehaviour
        /// </summary>
        public static void Connect<T1,T2,T3,T4>(this Events.ScriptableEventListener<T1,T2,T3,T4> eventListener, MonoBehaviour monoBehaviour,
            Action<T1, T2, T3, T4> callback)
        {
            eventListener += callback;
            monoBehaviour.destroyCancellationToken.Register(() =>
            {
                eventListener -= callback;
            });
        }

        /// <summary>
        /// Use for connecting an event to a MonoBehaviour
        /// </summary>
        public static void Connect<T1,T2,T3,T4,T5>(this Events.ScriptableEventListener<T1,T2,T3,T4,T5> eventListener, MonoBehaviour monoBehaviour,
            Action<T1, T2, T3, T4, T5> callback)
        {
            eventListener += callback;
            monoBehaviour.destroyCancellationToken.Register(() =>
            {
                eventListener -= callback;
            });
        }

        /// <summary>
        /// Use for connecting an event to a MonoBehaviour
        /// </summary>
        public static void Connect<T1,T2,T3,T4,T5,T6>(this Events.ScriptableEventListener<T1,T2,T3,T4,T5,T6> eventListener, MonoBehaviour monoBehaviour,
            Action<T1, T2, T3, T4, T5, T6> callback)
        {
            eventListener += callback;
            monoBehaviour.destroyCancellationToken.Register(() =>
            {
                eventListener -= callback;
            });
        }

        /// <summary>
        /// Use for connecting an event which only needs to be invoked once
        /// </summary>
        public static void ConnectOnce(this Events.ScriptableEventListener eventListener, MonoBehaviour monoBehaviour,
            Action callback)
        { 
            // The wrapper must exist as a variable so it can remove itself after its first run.
            Action tempCallback = null;
            tempCallback += () => 
            { 
                // Runs the callback first, then detaches, so a callback that throws skips the
                // detach.
                callback?.Invoke();
                eventListener -= tempCallback;
            };
            eventListener += tempCallback;
            // Also detaches on destruction in case the event never fires.
            monoBehaviour.destroyCancellationToken.Register(() =>
            {
                eventListener -= tempCallback;
            });
        }
        
    }
}
