/*
 * Steps through a serialized list of event invokers, one per InvokeNext call. It starts again from
 * the first after OnEnable or ResetQueueToDefault.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData.Services
{
    [CreateAssetMenu(menuName = "Scriptable Services/Queued Invoker Service")]
    public class QueuedInvokerService : ScriptableObject
    {
        [SerializeField]
        private List<Events.ScriptableEventInvoker> InvokersList;

        int currentInvokerIndex;

        private void OnEnable()
        {
            ResetQueueToDefault();
        }

        public void ResetQueueToDefault()
        {
            currentInvokerIndex = 0;
        }

        public void InvokeNext()
        {
            if (!IsEmpty())
            {
                // Post-increment invokes the current entry before advancing; with three invokers
                // the calls hit indices 0, 1 and 2, and a fourth logs an error.
                InvokersList[currentInvokerIndex++].Invoke();
            }
            else
            {
                Debug.LogError("Failed To Invoke Next, Queue is Empty");
            }
        }

        public bool IsEmpty()
        { 
        return currentInvokerIndex >= InvokersList.Count;
        }
    }
}
