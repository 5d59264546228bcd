/*
 * Scriptable event asset carrying a List of string arrays followed by a string, created from the
 * Unity asset menu.
 */
using System.Collections.Generic;
using Frontline.ScriptableData;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(fileName = "New String Array List And String Event", menuName = "Scriptable Events/Event<List<string[]>,string>")]
    public class ScriptableStringArrayListAndStringEvent : Events.ScriptableEvent<List<string[]>, string>
    {
        
    }
}
