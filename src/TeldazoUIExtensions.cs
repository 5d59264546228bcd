/*
 * Fluent helpers for Unity UI code. A chain such as mb.In(3).Frames().Call(action) bundles a
 * MonoBehaviour and an amount into a tuple, turns it into a wait struct, then starts a coroutine
 * on that MonoBehaviour that runs the action once the wait ends. After(predicate).Call(callback)
 * polls a condition each frame in the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class TeldazoUIExtensions
{
    #region GameObject
    /// <summary>
    /// Returns any existing T first, so repeated calls never add a second one.
    /// </summary>
    public static T AddOrGetComponent<T>(this GameObject gameObject) where T : Component
    {
        if (gameObject.TryGetComponent<T>(out T component))
        {
            return component;
        }

        return gameObject.AddComponent<T>();
    }
    #endregion

    #region WaitForData
    public readonly struct WaitSecondsData
    {
        public readonly MonoBehaviour monoBehaviour;
        public readonly float counter;

        public WaitSecondsData(MonoBehaviour monoBehaviour, float counter)
        {
            this.monoBehaviour = monoBehaviour;
            this.counter = counter;
        }
    }

    public readonly struct WaitFramesData
    {
        public readonly MonoBehaviour monoBehaviour;
        public readonly int counter;

        public WaitFramesData(MonoBehaviour monoBehaviour, int counter)
        {
            this.monoBehaviour = monoBehaviour;
            this.counter = counter;
        }
    }

    public static (MonoBehaviour monoBehaviour, float amount) In(this MonoBehaviour monoBehaviour, float amount)
    {
        return (monoBehaviour, amount);
    }

    public static WaitFramesData Frames(this (MonoBehaviour monoBehaviour, float amount) data)
    {
        // The cast truncates, so 2.7 becomes 2 frames and any amount below 1 becomes 0.
        return new WaitFramesData(data.monoBehaviour, (int)data.amount);
    }

    public static WaitSecondsData Seconds(this (MonoBehaviour monoBehaviour, float amount) data)
    {
        return new WaitSecondsData(data.monoBehaviour, data.amount);
    }

    public static void Call(this WaitFramesData data, Action action)
    {
        // A destroyed or missing MonoBehaviour drops the action without any message.
        if (data.monoBehaviour == null)
        {
            return;
        }

        data.monoBehaviour.StartCoroutine(Routine());

        IEnumerator Routine()
        {
            // Each null yield waits one frame; with a counter of 0 the action runs at once, inside
            // StartCoroutine.
            for (int i = 0; i < data.counter; i++)
            {
                yield return null;
            }
            action?.Invoke();
        }
    }

    public static void Call(this WaitSecondsData data, Action action)
    {
        data.monoBehaviour.StartCoroutine(Routine());

        IEnumerator Routine()
        {
            // WaitForSeconds counts scaled time, so Time.timeScale changes the real delay.
            yield return new WaitForSeconds(data.counter);
            action?.Invoke();
        }
    }
    #endregion

    #region RectTransform
    /// <summary>
    /// Rebuilds all the elements in <paramref name="transform"/>.
    /// </summary>
    public static void ForceRebuild(this RectTransform transform)
    {
        if (!transform)
        {
            return;
        }

        // Children are rebuilt first, recursively, so the parent layout is computed from their
        // final sizes; a child that is not a RectTransform casts to null and its call returns at
        // the check above.
        foreach (Transform item in transform.Cast<Transform>())
        {
            if (item != null)
            {
                (item as RectTransform).ForceRebuild();
            }
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(transform);
    }
    #endregion

    #region Misc
    /// <summary>
    /// A timeout of zero or below, the default, means there is no time limit.
    /// </summary>
    public static (MonoBehaviour monoBehaviour, Func<bool> predicate, float timeout) After(this MonoBehaviour monoBehaviour, Func<bool> predicate, float timeout = -1)
    {
        return (monoBehaviour, predicate, timeout);
    }

    public static void Call(this (MonoBehaviour, Func<bool>, float) data, Action callback)
    {
        data.Item1.StartCoroutine(Routine());

        IEnumerator Routine()
        {
            float startTime = Time.time;
            // With a timeout of 2, the predicate is checked once per frame for 2 seconds of scaled
            // time, then the coroutine ends without calling back.
            while (data.Item3 <= 0 || Time.time - startTime < data.Item3)
            {
                if (data.Item2.Invoke())
                {
                    callback?.Invoke();
                    yield break;
                }
                yield return null;
            }
        }
    }
    #endregion
}
