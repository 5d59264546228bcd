/*
 * Adds MonoBehaviour extensions that start coroutines and record them per owner in a static
 * dictionary, so StopAllCashedCoroutine can stop that owner's whole set and drop its entry. It
 * also adds a wrapper that steps an iterator inside try/catch and hands the first exception to a
 * callback, or null when the iterator finishes normally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class CoroutineHelpMethods {
    /// <summary>
    /// Shared by every owner; an owner's list keeps growing until StopAllCashedCoroutine removes
    /// the whole entry.
    /// </summary>
    static Dictionary<MonoBehaviour, List<Coroutine>> coroutinesDict = new Dictionary<MonoBehaviour, List<Coroutine>>();

    public static Coroutine StartCashedCoroutine(this MonoBehaviour obj, IEnumerator routine) {
        if (!coroutinesDict.ContainsKey(obj)) { 
            coroutinesDict.Add(obj, new List<Coroutine>());
        }
        Coroutine routineRef = obj.StartCoroutine(routine);
        coroutinesDict[obj].Add(routineRef);
        return routineRef;
    }

    public static void StopAllCashedCoroutine(this MonoBehaviour obj) {
        if (!coroutinesDict.ContainsKey(obj)) { 
            return;
        }
        // Walks backwards so each RemoveAt leaves the items not yet visited at their indices.
        for (int i = coroutinesDict[obj].Count-1; i >= 0 ; i--) {
            Coroutine ruotineRef = coroutinesDict[obj][i]; 
            if (ruotineRef != null) { 
                obj.StopCoroutine(ruotineRef);
            }
            coroutinesDict[obj].RemoveAt(i);
        }
        coroutinesDict.Remove(obj);
    }

    public static Coroutine StartTryCatchCoroutine(this MonoBehaviour obj, IEnumerator routine, Action<Exception> onCatch = null) {
        return obj.StartCoroutine(RunTryCatchIterator(routine, onCatch));
    }

    public static IEnumerator RunTryCatchIterator(IEnumerator enumerator, Action<Exception> onCatch = null) {
        while (true) {
            object next;
            // Only MoveNext and Current are guarded, because C# forbids a yield return inside a
            // try that has a catch; the value is yielded after the try instead.
            try {
                if (!enumerator.MoveNext()) {
                    break;
                }
                next = enumerator.Current;
            } 
            catch (Exception ex) {
                onCatch?.Invoke(ex);
                yield break;
            }

            yield return next;
        }
        onCatch?.Invoke(null);
    }
}
