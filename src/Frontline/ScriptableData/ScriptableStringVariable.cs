/*
 * Variable asset holding one string, created from the Variables asset menu section.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Variables/String Variable")]
    public class ScriptableStringVariable : ScriptableVariable<string>
    {
    }

}
