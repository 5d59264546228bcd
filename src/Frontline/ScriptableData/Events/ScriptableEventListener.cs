/*
 * Lets code add and remove handlers on a ScriptableEvent asset through the + and - operators, with
 * one listener class for each event arity from zero to six arguments. Each listener holds a
 * serialized reference to the event asset, so every listener on the same asset shares one Event
 * delegate and sees the same handlers. MakeUnique swaps that reference for an Instantiate clone,
 * after which handlers added here no longer reach the original asset. Clear and the
 * copy-from-listener constructor null the shared delegate, which drops handlers for every holder
 * of that asset.
 */
using System;
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
    /// <summary>
    /// Wraps a zero-argument ScriptableEvent and is serializable, so the asset reference can be
    /// assigned in the Inspector.
    /// </summary>
    [Serializable]
    public class ScriptableEventListener
    {
        /// <summary>
        /// Set in the Inspector or by a constructor. When it is null, + and - do nothing, while
        /// Clear and the listener copy constructor throw.
        /// </summary>
        [SerializeField]
        internal ScriptableEvent _event;

        /// <summary>
        /// Removes every handler from the shared asset, not only those added through this listener.
        /// It requires _event to be set.
        /// </summary>
        public void Clear()
        {
            _event.Event = null;
        }

        /// <summary>
        /// Replaces the reference with a runtime copy of the asset, so later subscriptions stay on
        /// that copy. With resetEvents true, the copy's Event is set to null and starts with no
        /// handlers. Subscribe only after this call: handlers added earlier remain on the original
        /// asset, and a later - would look for them on the copy.
        /// </summary>
        public void MakeUnique(bool resetEvents = true)
        {
            _event = UnityEngine.Object.Instantiate(_event);
            if (resetEvents)
                _event.Event = null;
        }

        public ScriptableEventListener(ScriptableEvent @event)
        {
            _event = @event;
        }

        /// <summary>
        /// Shares copyFrom's asset and then nulls its Event, which also clears handlers already
        /// added through copyFrom or any other listener on that asset. copyFrom._event must not be
        /// null.
        /// </summary>
        public ScriptableEventListener(ScriptableEventListener copyFrom)
        {
            _event = copyFrom._event;
            _event.Event = null;
        }

        /// <summary>
        /// Shares copyFrom's event object without touching its handlers, so handlers added here go
        /// onto the same delegate that copyFrom refers to.
        /// </summary>
        public ScriptableEventListener(ScriptableEventInvoker copyFrom)
        {
            _event = copyFrom._event;
        }

        /// <summary>
        /// Returns the same listener, so listener += handler leaves the reference unchanged. A
        /// handler added twice runs twice per invocation.
        /// </summary>
        public static ScriptableEventListener operator +(ScriptableEventListener listener, Action action)
        {
            if (listener._event != null)
            {
                listener._event.Event += action;
            }

            return listener;
        }


        /// <summary>
        /// Delegate removal takes out the last matching occurrence and ignores a handler that was
        /// never added. A null _event makes this a no-op.
        /// </summary>
        public static ScriptableEventListener operator -(ScriptableEventListener listener, Action action)
        {
            if (listener._event != null)
            {
                listener._event.Event -= action;
            }

            return listener;
        }

        /// <summary>
        /// Returns true when obj is the wrapped ScriptableEvent itself or another listener wrapping
        /// the same event. A null obj matches only when _event is null, and any other type gives
        /// false. For example, two listeners built from asset A are equal, and a listener on A also
        /// equals A itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The object cast skips UnityEngine.Object's == overload, so this is a plain reference
            // check for null.
            bool result = (object)_event == null;
            ScriptableEvent scriptableEvent;
            ScriptableEventListener listener2;
            if (obj != null)
            {
                scriptableEvent = obj as ScriptableEvent;
                if ((object)scriptableEvent == null)
                {
                    listener2 = obj as ScriptableEventListener;
                    if (listener2 == null)
                    {
                        result = false;
                    }
                    else
                    {
                        // This comparison and the one below use UnityEngine.Object's == overload,
                        // which also treats a destroyed object as equal to null.
                        result = _event == listener2._event;
                    }
                }
                else
                {
                    result = _event == scriptableEvent;
                }
            }

            return result;
        }

        /// <summary>
        /// Uses static object.Equals, which returns true when both events are null and otherwise
        /// defers to the event's Equals. other itself must not be null.
        /// </summary>
        protected bool Equals(ScriptableEventListener other)
        {
            return object.Equals(_event, other._event);
        }

        /// <summary>
        /// Hashes by the wrapped event, so listeners on the same asset get the same hash. A null or
        /// destroyed event hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return _event != null ? _event.GetHashCode() : 0;
        }
    }

    /// <summary>
    /// The same subscription wrapper for one-argument events, whose handlers each take a T.
    /// </summary>
    [Serializable]
    public class ScriptableEventListener<T>
    {
        [SerializeField]
        internal ScriptableEvent<T> _event;

        public void Clear()
        {
            _event.Event = null;
        }

        /// <summary>
        /// As with the zero-argument listener, subscribe only after this call, because handlers
        /// added before it stay on the original asset.
        /// </summary>
        public void MakeUnique(bool resetEvents = true)
        {
            _event = UnityEngine.Object.Instantiate(_event);
            if (resetEvents)
                _event.Event = null;
        }

        public ScriptableEventListener(ScriptableEvent<T> @event)
        {
            _event = @event;
        }

        /// <summary>
        /// Nulls the shared asset's Event, which clears the handlers added by every holder of that
        /// asset.
        /// </summary>
        public ScriptableEventListener(ScriptableEventListener<T> copyFrom)
        {
            _event = copyFrom._event;
            _event.Event = null;
        }

        public ScriptableEventListener(ScriptableEventInvoker<T> copyFrom)
        {
            _event = copyFrom._event;
        }


        public static ScriptableEventListener<T> operator +(ScriptableEventListener<T> listener, Action<T> action)
        {
            if (listener._event != null)
            {
                listener._event.Event += action;
            }

            return listener;
        }


        public static ScriptableEventListener<T> operator -(ScriptableEventListener<T> listener, Action<T> action)
        {
            if (listener._event != null)
            {
                listener._event.Event -= action;
            }

            return listener;
        }
    }

    /// <summary>
    /// Two-argument variant with Clear, MakeUnique, a wrapping constructor, and a listener copy
    /// constructor that clears the shared delegate.
    /// </summary>
    [Serializable]
    public class ScriptableEventListener<T1, T2>
    {
        [SerializeField]
        internal ScriptableEvent<T1, T2> _event;


        public void Clear()
        {
            _event.Event = null;
        }
        public void MakeUnique(bool resetEvents = true)
        {
            _event = UnityEngine.Object.Instantiate(_event);
            if (resetEvents)
                _event.Event = null;
        }

        public ScriptableEventListener(ScriptableEvent<T1, T2> @event)
        {
            _event = @event;
        }
        public ScriptableEventListener(ScriptableEventListener<T1, T2> copyFrom)
        {
            _event = copyFrom._event;
            _event.Event = null;
        }

        public static ScriptableEventListener<T1, T2> operator +(ScriptableEventListener<T1, T2> listener,
            Action<T1, T2> action)
        {
            if (listener._event != null)
            {
                listener._event.Event += action;
            }

            return listener;
        }


        public static ScriptableEventListener<T1, T2> operator -(ScriptableEventListener<T1, T2> listener,
            Action<T1, T2> action)
        {
            if (listener._event != null)
            {
                listener._event.Event -= action;
            }

            return listener;
        }
    }

    /// <summary>
    /// Three-argument variant offering Clear, a wrapping constructor, and the + and - operators.
    /// </summary>
    [Serializable]
    public class ScriptableEventListener<T1, T2, T3>
    {
        [SerializeField]
        internal ScriptableEvent<T1, T2, T3> _event;

        public void Clear()
        {
            _event.Event = null;
        }

        public ScriptableEventListener(ScriptableEvent<T1, T2, T3> @event)
        {
            _event = @event;
        }

        public static ScriptableEventListener<T1, T2, T3> operator +(ScriptableEventListener<T1, T2, T3> listener,
            Action<T1, T2, T3> action)
        {
            if (listener._event != null)
            {
                listener._event.Event += action;
            }

            return listener;
        }


        public static ScriptableEventListener<T1, T2, T3> operator -(ScriptableEventListener<T1, T2, T3> listener,
            Action<T1, T2, T3> action)
        {
            if (listener._event != null)
            {
                listener._event.Event -= action;
            }

            return listener;
        }
    }

    [Serializable]
    public class ScriptableEventListener<T1, T2, T3, T4>
    {
        [SerializeField]
        internal ScriptableEvent<T1, T2, T3, T4> _event;

        public void Clear()
        {
            _event.Event = null;
        }

        public ScriptableEventListener(ScriptableEvent<T1, T2, T3, T4> @event)
        {
            _event = @event;
        }

        public static ScriptableEventListener<T1, T2, T3, T4> operator +(ScriptableEventListener<T1, T2, T3, T4> listener,
            Action<T1, T2, T3, T4> action)
        {
            if (listener._event != null)
            {
                listener._event.Event += action;
            }

            return listener;
        }


        public static ScriptableEventListener<T1, T2, T3, T4> operator -(ScriptableEventListener<T1, T2, T3, T4> listener,
            Action<T1, T2, T3, T4> action)
        {
            if (listener._event != null)
            {
                listener._event.Event -= action;
            }

            return listener;
        }
    }

    /// <summary>
    /// Five-argument variant: + and - skip a null _event, while Clear requires it to be set.
    /// </summary>
    [Serializable]
    public class ScriptableEventListener<T1, T2, T3, T4, T5>
    {
        [SerializeField]
        internal ScriptableEvent<T1, T2, T3, T4, T5> _event;

        public void Clear()
        {
            _event.Event = null;
        }

        public ScriptableEventListener(ScriptableEvent<T1, T2, T3, T4, T5> @event)
        {
            _event = @event;
        }

        public static ScriptableEventListener<T1, T2, T3, T4, T5> operator +(
            ScriptableEventListener<T1, T2, T3, T4, T5> listener,
            Action<T1, T2, T3, T4, T5> action)
        {
            if (listener._event != null)
            {
                listener._event.Event += action;
            }

            return listener;
        }


        public static ScriptableEventListener<T1, T2, T3, T4, T5> operator -(
            ScriptableEventListener<T1, T2, T3, T4, T5> listener,
            Action<T1, T2, T3, T4, T5> action)
        {
            if (listener._event != null)
            {
                listener._event.Event -= action;
            }

            return listener;
        }
    }

    /// <summary>
    /// Six-argument variant, the highest arity here. It shares one Event delegate with every other
    /// listener on the same asset.
    /// </summary>
    [Serializable]
    public class ScriptableEventListener<T1, T2, T3, T4, T5, T6>
    {
        [SerializeField]
        internal ScriptableEvent<T1, T2, T3, T4, T5, T6> _event;

        public void Clear()
        {
            _event.Event = null;
        }

        public ScriptableEventListener(ScriptableEvent<T1, T2, T3, T4, T5, T6> @event)
        {
            _event = @event;
        }

        public static ScriptableEventListener<T1, T2, T3, T4, T5, T6> operator +(
            ScriptableEventListener<T1, T2, T3, T4, T5, T6> listener,
            Action<T1, T2, T3, T4, T5, T6> action)
        {
            if (listener._event != null)
            {
                listener._event.Event += action;
            }

            return listener;
        }


        public static ScriptableEventListener<T1, T2, T3, T4, T5, T6> operator -(
            ScriptableEventListener<T1, T2, T3, T4, T5, T6> listener,
            Action<T1, T2, T3, T4, T5, T6> action)
        {
            if (listener._event != null)
            {
                listener._event.Event -= action;
            }

            return listener;
        }
    }
}
