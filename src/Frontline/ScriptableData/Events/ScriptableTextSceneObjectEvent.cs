/*
 * Closes ScriptableEvent over TextSceneObjectData, and the attribute lists it under the Immersive
 * Room submenu of Unity's Create menu.
 */
using UnityEngine;
using Frontline.ScriptableData.Events;
using Teldazo.Data.ImmersiveRoom;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Data/Immersive Room/Event<TextSceneObjectData>")]
    public class ScriptableTextSceneObjectEvent : ScriptableEvent<TextSceneObjectData>
    {

    }
}
