// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): the base of the scripts. The player
// sends its messages (found by name); coroutines, Invoke and destroyCancellationToken live here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class MonoBehaviour
    {
        /// <summary>Start was sent (or is being sent).</summary>
        internal bool m_Started;

        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        private CancellationTokenSource m_DestroyCancellation;

        internal ScriptMessages Messages => ScriptMessages.Of(GetType());

        internal override void SendAwake() => Player.Call(this, Messages.Awake);

        internal override void SendOnEnable() => Player.Call(this, Messages.OnEnable);

        internal override void SendOnDisable() => Player.Call(this, Messages.OnDisable);

        internal override void SendOnDestroy()
        {
            m_DestroyCancellation?.Cancel();
            Player.CancelInvokes(this, null);
            Player.Call(this, Messages.OnDestroy);
        }

        /// <summary>Sends Start; a Start that returns IEnumerator runs as a coroutine.</summary>
        internal void SendStart()
        {
            MethodInfo start = Messages.Start;
            if (start == null)
            {
                return;
            }
            if (typeof(IEnumerator).IsAssignableFrom(start.ReturnType))
            {
                if (Player.Call(this, start) is IEnumerator routine)
                {
                    StartCoroutine(routine);
                }
            }
            else
            {
                Player.Call(this, start);
            }
        }

        /// <summary>Cancelled when the script is destroyed.</summary>
        public CancellationToken destroyCancellationToken
        {
            get
            {
                if (m_DestroyCancellation == null)
                {
                    m_DestroyCancellation = new CancellationTokenSource();
                    if (m_Destroyed)
                    {
                        m_DestroyCancellation.Cancel();
                    }
                }
                return m_DestroyCancellation.Token;
            }
        }

        public static void print(object message) => Player.Log(message);

        #region Coroutines

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = ScriptMessages.FindMessage(GetType(), methodName, value);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Player.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutine(routine, methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Player.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine, methodName);
            m_Coroutines.Add(coroutine);
            coroutine.Start();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        public void StopCoroutine(IEnumerator routine)
        {
            m_Coroutines.FirstOrDefault(c => c.m_Routine == routine)?.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine coroutine in m_Coroutines.Where(c => c.m_MethodName == methodName).ToArray())
            {
                coroutine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in m_Coroutines.ToArray())
            {
                coroutine.Stop();
            }
        }

        #endregion

        #region Invoke

        /// <summary>Calls the method of that name (no parameters) after time seconds.</summary>
        public void Invoke(string methodName, float time) => Player.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Player.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke() => Player.CancelInvokes(this, null);

        public void CancelInvoke(string methodName) => Player.CancelInvokes(this, methodName);

        public bool IsInvoking() => Player.IsInvoking(this, null);

        public bool IsInvoking(string methodName) => Player.IsInvoking(this, methodName);

        #endregion
    }
}
