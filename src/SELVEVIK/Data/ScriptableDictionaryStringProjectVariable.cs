/*
 * Scriptable variable asset holding a dictionary of Project records keyed by string, listed under
 * the Knowledge Base asset menu.
 */
using SELVEVIK.Data;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using System.Collections.Generic;

namespace SELVEVIK.Data
{
    [CreateAssetMenu(menuName = "Scriptable Data/Knowledge Base/Dictionary<string,Project>")]
    public class ScriptableDictionaryStringProjectVariable : ScriptableVariable<Dictionary<string, Project>> { }
}
