/*
 * An event that keeps every value ever raised and replays that history to late subscribers, in the
 * order raised. A listener therefore gets the same sequence whether it subscribed before or after
 * the values arrived.
 */
using System;
using System.Collections.Generic;

namespace SELVEVIK.Tools
{
    public class PersistentEvent<T>
    {
        List<T> eventHistory = new List<T>();

        public void AddListener(Action<T> action, bool getPrev = true)
        {
            if (getPrev)
            {
                // Replay happens before subscribing, so no value is delivered twice.
                foreach (T o in eventHistory)
                {
                    action.Invoke(o);
                }
            }

            evHandler += action;
        }

        public void RemoveListener(Action<T> action)
        {
            evHandler -= action;
        }

        /// <summary>
        /// += and -= map to AddListener with replay, and to RemoveListener.
        /// </summary>
        public static PersistentEvent<T> operator+ (PersistentEvent<T> ev, Action<T> cb)
        {
            ev.AddListener(cb);
            return ev;
        }
        
        public static PersistentEvent<T> operator -(PersistentEvent<T> ev, Action<T> cb)
        {
            ev.RemoveListener(cb);
            return ev;
        }

        public void Invoke(T val)
        {
            // The value is stored before notifying, so a listener added inside a callback also
            // gets it through replay.
            eventHistory.Add(val);
            evHandler?.Invoke(val);
        }


        private event Action<T> evHandler;
    }
}
