// Stand-in for the Unity engine: coroutines and what they yield (null, WaitForSeconds,
// WaitForEndOfFrame, WaitForFixedUpdate, WaitUntil/WaitWhile, CustomYieldInstruction, a nested
// IEnumerator or Coroutine, an AsyncOperation). The player resumes them at their point of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>A running coroutine of a MonoBehaviour; yielding it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { AfterUpdate, FixedUpdate, EndOfFrame }

        internal static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly string m_MethodName;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        private object m_Wait;
        private int m_WaitFrame;
        private float m_ResumeTime;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal void Start()
        {
            s_Running.Add(this);
            Advance();
        }

        internal void Stop()
        {
            if (m_Done)
            {
                return;
            }
            m_Done = true;
            s_Running.Remove(this);
            m_Owner.m_Coroutines.Remove(this);
        }

        /// <summary>Runs the routine up to its next wait.</summary>
        private void Advance()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception exception)
                {
                    Player.LogException(exception, m_Owner);
                    Finish();
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        Finish();
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                if (yielded is Coroutine inner)
                {
                    if (inner.m_Done)
                    {
                        continue;
                    }
                    inner.m_Waiters.Add(this);
                }
                m_Wait = yielded;
                m_WaitFrame = Time.frameCount;
                m_ResumeTime = yielded is WaitForSeconds wait ? Time.time + wait.m_Seconds : 0f;
                return;
            }
        }

        private void Finish()
        {
            Stop();
            foreach (Coroutine waiter in m_Waiters.ToArray())
            {
                if (!waiter.m_Done && waiter.m_Wait == this)
                {
                    waiter.m_Wait = null;
                    waiter.Advance();
                }
            }
        }

        private bool IsReady(Phase phase)
        {
            switch (m_Wait)
            {
                case WaitForEndOfFrame _:
                    return phase == Phase.EndOfFrame;
                case WaitForFixedUpdate _:
                    return phase == Phase.FixedUpdate;
                case Coroutine _:
                    return false;
                case WaitForSeconds _:
                    return phase == Phase.AfterUpdate && Time.frameCount > m_WaitFrame && Time.time >= m_ResumeTime;
                case AsyncOperation operation:
                    return phase == Phase.AfterUpdate && operation.isDone;
                default:
                    return phase == Phase.AfterUpdate && Time.frameCount > m_WaitFrame;
            }
        }

        /// <summary>Resumes the coroutines that wait for this point of the frame.</summary>
        internal static void Resume(Phase phase)
        {
            foreach (Coroutine coroutine in s_Running.ToArray())
            {
                if (!coroutine.m_Done && coroutine.IsReady(phase))
                {
                    coroutine.m_Wait = null;
                    coroutine.Advance();
                }
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A yield instruction of the script's own: the coroutine waits while keepWaiting holds.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => m_Predicate();
    }

    /// <summary>An operation that ends in a later frame (a scene load, a web request...).</summary>
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_Completed;
        private bool m_CompletedRaised;

        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        public int priority { get; set; }

        public bool allowSceneActivation { get; set; } = true;

        /// <summary>Raised when the operation ends; a handler added after that runs at once.</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_CompletedRaised)
                {
                    value(this);
                }
                else
                {
                    m_Completed += value;
                }
            }
            remove => m_Completed -= value;
        }

        /// <summary>Marks the operation done and raises completed.</summary>
        internal void SetDone()
        {
            if (isDone)
            {
                return;
            }
            isDone = true;
            progress = 1f;
            m_CompletedRaised = true;
            Action<AsyncOperation> completed = m_Completed;
            m_Completed = null;
            try
            {
                completed?.Invoke(this);
            }
            catch (Exception exception)
            {
                Player.LogException(exception, null);
            }
        }
    }
}
