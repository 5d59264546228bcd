/*
 * Variable asset holding one float, created from the Variables asset menu.
 */
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Variables/Float Variable")]
    public class ScriptableFloatVariable : ScriptableVariable<float>
    {
    }
}
