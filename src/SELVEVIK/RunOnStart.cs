/*
 * Fires the Inspector-wired OnStart UnityEvent once, when Unity calls this component's Start at
 * scene startup.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SELVEVIK
{
    public class RunOnStart : MonoBehaviour
    {
        public UnityEvent OnStart;
        public UnityEvent OnStartDebug;
        public UnityEvent OnAwakeDebug;

        void Awake()
        {
        }

        void Start()
        {
            OnStart?.Invoke();
        }

    }
}
