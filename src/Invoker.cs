/*
 * Fires one event from an inspector-wired list by index; indices outside the list are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Invoker : MonoBehaviour
{
    public List<UnityEvent> Events;

    public void InvokeEvent(int id)
    {
        if (id < Events.Count && id >= 0)
            Events[id].Invoke();
    }
}
