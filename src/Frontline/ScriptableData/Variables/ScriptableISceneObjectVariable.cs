/*
 * Closes ScriptableVariable over SceneObjectData, giving Unity a concrete type it can create under
 * the Immersive Room menu entry.
 */
using UnityEngine;
using Frontline.ScriptableData.Variables;
using Teldazo.Data.ImmersiveRoom;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Immersive Room/ISceneObject")]
    public class ScriptableISceneObjectVariable : ScriptableVariable<SceneObjectData>
    {

    }
}
