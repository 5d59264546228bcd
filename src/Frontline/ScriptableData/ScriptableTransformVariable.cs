/*
 * Variable asset holding a Transform reference, created from the Variables asset menu.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Variables/Transform Variable")]
    public class ScriptableTransformVariable : ScriptableVariable<Transform>
    {

    }
}
