/*
 * Fires one of an inspector-filled list of UnityEvents by index, and ignores ids that are negative
 * or past the end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SELVEVIK.Tools
{
    public class Invoker : MonoBehaviour
    {
        public List<UnityEvent> Events;

        public void InvokeEvent(int id)
        {
            if (id < Events.Count && id >= 0)
            {
                Events[id].Invoke();
            }
        }
    }
}
