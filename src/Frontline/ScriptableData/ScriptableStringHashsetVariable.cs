/*
 * Variable asset holding a HashSet of strings, so each string appears at most once.
 */
using Frontline.ScriptableData.Variables;
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/ScriptableVariable <HashSet<string>>")]
    public class ScriptableStringHashsetVariable : ScriptableVariable<HashSet<string>>
    {

    }
}
