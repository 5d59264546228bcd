/*
 * Concrete ScriptableVariable over a string-to-int Dictionary, listed in Unity's asset Create
 * menu.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Variables/Dictionary/String,Int")]
public class ScriptableDictionaryStringIntVariable : ScriptableVariable<System.Collections.Generic.Dictionary<string, int>>
{
}
