/*
 * Variable asset holding a List of strings, created from the Variables asset menu section.
 */
using Frontline.ScriptableData.Variables;
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Variables/List<String> Variable")]
    public class ScriptableListStringVariable : ScriptableVariable<List<string>>
    {

    }
}
