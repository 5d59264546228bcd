/*
 * Defers callbacks until a GameObject is active: an already active object runs the callback at
 * once, otherwise it is queued on a helper component that runs the whole queue in OnEnable and
 * then removes itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OnEnabledCallbacks : MonoBehaviour
{
    List<Action> cbs = new List<Action>();

    public void CallWhenEnabled(Action cb)
    {
        cbs.Add(cb);
    }

    private void OnEnable()
    {
        foreach (var cb in cbs)
        {
            cb?.Invoke();
        }
        cbs.Clear();
        Destroy(this);
    }
}

public static class OnEnabledCallbacksExtensions
{
    public static void CallWhenEnabled(this GameObject gameObject, Action cb)
    {
        if (gameObject.activeInHierarchy)
        {
            cb?.Invoke();
        }
        else
        {
            // An existing helper is reused, so all pending callbacks share one queue.
            if (!gameObject.TryGetComponent(out OnEnabledCallbacks oecb))
            {
                oecb = gameObject.AddComponent<OnEnabledCallbacks>();
            }

            oecb.CallWhenEnabled(cb);
        }
    }
}
