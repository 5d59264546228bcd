/*
 * Holds a serialized reference to a ScriptableEvent asset taking zero to six arguments and raises
 * that asset's Event delegate, logging any exception a handler throws instead of passing it to the
 * caller. Invokers built from the same asset, or copied from another invoker or a listener, share
 * one asset and so one delegate, so clearing Event through any of them clears it for all.
 * MakeUnique, present only in the zero-, one- and two-argument classes, replaces the reference
 * with a clone so that later subscriptions stop being shared.
 */
using System;
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
	[Serializable]
	public class ScriptableEventInvoker
	{
		/// <summary>
		/// Stays null until assigned in the inspector or by a constructor; Invoke tolerates null,
		/// but MakeUnique and a reset both dereference it.
		/// </summary>
		[SerializeField]
		internal ScriptableEvent _event;

		public void MakeUnique(bool resetEvents = true)
		{
			// Instantiate clones the asset so this invoker no longer shares subscribers with
			// others pointing at the original.
			_event = UnityEngine.Object.Instantiate(_event);
			// With resetEvents false the clone keeps the handlers copied from the original
			// delegate.
			if (resetEvents)
				_event.Event = null;
		}

		/// <summary>
		/// Stores the given asset as is, so subscribers of that asset are shared with this invoker.
		/// </summary>
		public ScriptableEventInvoker(ScriptableEvent @event)
		{
			_event = @event;
		}

		public ScriptableEventInvoker(ScriptableEventInvoker copyFrom, bool resetEvents = false)
		{
			// The asset is shared, not copied, so resetting here clears the handlers for every
			// holder of this asset; it is done only when the caller asks for it.
			_event = copyFrom._event;
			if (resetEvents)
				_event.Event = null;
		}

		/// <summary>
		/// Reads the listener's asset reference, so a reset here also clears the handlers the
		/// listener's asset holds.
		/// </summary>
		public ScriptableEventInvoker(ScriptableEventListener copyFrom, bool resetEvents = false)
		{
			_event = copyFrom._event;
			if (resetEvents)
				_event.Event = null;
		}

		public void Invoke()
		{
			// A throw from one handler stops the rest of the delegate's invocation list for this
			// call, and the exception is logged rather than rethrown.
			try
			{
				// Null asset or no subscribers both make this a no-op.
				_event?.Event?.Invoke();
			}
			catch (Exception e)
			{
				// Passing the asset as context lets the Unity console link the error to it.
				Debug.LogError("Error invoking the event. It is likely that some listeners were not removed: " + e, _event);
			}
		}
	}

	[Serializable]
	public class ScriptableEventInvoker<T>
	{
        [SerializeField]
        internal ScriptableEvent<T> _event;

        /// <summary>
        /// Same cloning as the non-generic MakeUnique; with resetEvents true the clone starts with
        /// no handlers.
        /// </summary>
        public void MakeUnique(bool resetEvents = true)
        {
            _event = UnityEngine.Object.Instantiate(_event);
            if (resetEvents)
                _event.Event = null;
        }

        public ScriptableEventInvoker(ScriptableEvent<T> @event)
		{
			_event = @event;
		}

		/// <summary>
		/// Like the non-generic copy constructor, this shares the source's asset, and resetEvents
		/// clears the handlers for every holder.
		/// </summary>
		public ScriptableEventInvoker(ScriptableEventInvoker<T> copyFrom, bool resetEvents = false)
		{
			_event = copyFrom._event;
			if (resetEvents)
				_event.Event = null;
		}

		/// <summary>
		/// Unlike the other copy constructors, this one never clears existing handlers.
		/// </summary>
		public ScriptableEventInvoker(ScriptableEventListener<T> copyFrom)
		{
			_event = copyFrom._event;
		}

		/// <summary>
		/// The same arg value is handed to every handler in the invocation list, in subscription
		/// order.
		/// </summary>
		public void Invoke(T arg)
		{
			try
			{
				_event?.Event?.Invoke(arg);
			}
			catch (Exception e)
			{
				Debug.LogError("Error invoking the event. It is likely that some listeners were not removed: " + e, _event);
			}
		}
    }

	[Serializable]
	public class ScriptableEventInvoker<T1, T2>
	{
		[SerializeField]
		internal ScriptableEvent<T1, T2> _event;

		public void MakeUnique(bool resetEvents = true)
		{
			_event = UnityEngine.Object.Instantiate(_event);
			if (resetEvents)
				_event.Event = null;
		}

		/// <summary>
		/// Stores the asset without cloning, so handlers added elsewhere to it fire from this
		/// invoker too.
		/// </summary>
		public ScriptableEventInvoker(ScriptableEvent<T1, T2> @event)
		{
			_event = @event;
		}

		public ScriptableEventInvoker(ScriptableEventInvoker<T1, T2> copyFrom, bool resetEvents = false)
		{
			_event = copyFrom._event;
			if (resetEvents)
				_event.Event = null;
		}

		/// <summary>
		/// Keeps the listener's existing handlers; only the asset reference is shared.
		/// </summary>
		public ScriptableEventInvoker(ScriptableEventListener<T1, T2> copyFrom)
		{
			_event = copyFrom._event;
		}

		/// <summary>
		/// Both arguments go to each handler in order; a throwing handler skips those after it.
		/// </summary>
		public void Invoke(T1 arg1, T2 arg2)
		{
			try
			{
				_event?.Event?.Invoke(arg1, arg2);
			}
			catch (Exception e)
			{
				Debug.LogError("Error invoking the event. It is likely that some listeners were not removed: " + e,
					_event);
			}
		}
	}

	[Serializable]
	public class ScriptableEventInvoker<T1, T2, T3>
	{
		[SerializeField]
		internal ScriptableEvent<T1, T2, T3> _event;

		/// <summary>
		/// From three type arguments upward the classes offer only this direct constructor, with no
		/// MakeUnique or copy constructors.
		/// </summary>
		public ScriptableEventInvoker(ScriptableEvent<T1, T2, T3> @event)
		{
			_event = @event;
		}

		/// <summary>
		/// A null asset or empty delegate makes this call do nothing, as in the smaller variants.
		/// </summary>
		public void Invoke(T1 arg1, T2 arg2, T3 arg3)
		{
			try
			{
				_event?.Event?.Invoke(arg1, arg2, arg3);
			}
			catch (Exception e)
			{
				Debug.LogError("Error invoking the event. It is likely that some listeners were not removed: " + e,
					_event);
			}
		}
	}


	[Serializable]
	public class ScriptableEventInvoker<T1, T2, T3, T4>
	{
		[SerializeField]
		internal ScriptableEvent<T1, T2, T3, T4> _event;

		public ScriptableEventInvoker(ScriptableEvent<T1, T2, T3, T4> @event)
		{
			_event = @event;
		}

		/// <summary>
		/// Behaves like the other Invoke methods: one logged error per failing call, none rethrown.
		/// </summary>
		public void Invoke(T1 arg1, T2 arg2, T3 arg3, T4 arg4)
		{
			try
			{
				_event?.Event?.Invoke(arg1, arg2, arg3, arg4);
			}
			catch (Exception e)
			{
				Debug.LogError("Error invoking the event. It is likely that some listeners were not removed: " + e,
					_event);
			}
		}
	}

	[Serializable]
	public class ScriptableEventInvoker<T1, T2, T3, T4, T5>
	{
		[SerializeField]
		internal ScriptableEvent<T1, T2, T3, T4, T5> _event;

		public ScriptableEventInvoker(ScriptableEvent<T1, T2, T3, T4, T5> @event)
		{
			_event = @event;
		}

		/// <summary>
		/// The five arguments pass unchanged to each subscribed handler.
		/// </summary>
		public void Invoke(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5)
		{
			try
			{
				_event?.Event?.Invoke(arg1, arg2, arg3, arg4, arg5);
			}
			catch (Exception e)
			{
				Debug.LogError("Error invoking the event. It is likely that some listeners were not removed: " + e,
					_event);
			}
		}
	}

	[Serializable]
	public class ScriptableEventInvoker<T1, T2, T3, T4, T5, T6>
	{
		[SerializeField]
		internal ScriptableEvent<T1, T2, T3, T4, T5, T6> _event;

		public ScriptableEventInvoker(ScriptableEvent<T1, T2, T3, T4, T5, T6> @event)
		{
			_event = @event;
		}

		public void Invoke(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6)
		{
			try
			{
				// An exception from any handler ends this call after logging, leaving later
				// handlers unrun.
				_event?.Event?.Invoke(arg1, arg2, arg3, arg4, arg5, arg6);
			}
			catch (Exception e)
			{
				Debug.LogError("Error invoking the event. It is likely that some listeners were not removed: " + e,
					_event);
			}
		}
	}
}
