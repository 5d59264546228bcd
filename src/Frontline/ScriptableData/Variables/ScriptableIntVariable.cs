/*
 * Variable asset holding one int, created from the Variables menu.
 */
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Variables/Int Variable")]
    public class ScriptableIntVariable : Variables.ScriptableVariable<int>
    {
    }
}
