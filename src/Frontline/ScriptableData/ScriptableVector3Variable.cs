/*
 * Variable asset holding one Vector3 value, created from the Variables asset menu.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Variables/Vector3 Variable")]
    public class ScriptableVector3Variable : ScriptableVariable<Vector3>
    {

    }
}
