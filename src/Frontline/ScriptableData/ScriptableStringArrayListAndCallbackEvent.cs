/*
 * Scriptable event asset whose only payload is an Action<List<string[]>>: the raiser passes a
 * callback that a receiver can invoke with a list of string arrays.
 */
using System;
using System.Collections.Generic;
using Frontline.ScriptableData;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(fileName = "New List of String arrays callback Event", menuName = "Scriptable Events/Event<string, Action<List<string[]>>>")]
    public class ScriptableStringArrayListAndCallbackEvent : Events.ScriptableEvent<Action<List<string[]>>>
    {
    }
}
