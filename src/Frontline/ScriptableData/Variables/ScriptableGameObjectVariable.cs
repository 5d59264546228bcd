/*
 * Variable asset holding a GameObject reference, listed under the Digital Twin Editor menu.
 */
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Digital Twin Editor/<GameObject>")]
    public class ScriptableGameObjectVariable : ScriptableVariable<GameObject>
    {
    }
}
