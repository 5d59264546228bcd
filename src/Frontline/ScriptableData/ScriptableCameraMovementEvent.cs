/*
 * Scriptable event asset whose payload is a single CameraMoveData value, created from the Unity
 * asset menu.
 */
using SELVEVIK.Data;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [UnityEngine.CreateAssetMenu (menuName= "Scriptable Events/Event<Vector3, float, float, bool>")]
    public class ScriptableCameraMovementEvent: Events.ScriptableEvent<CameraMoveData>
    {
        
    }
}
