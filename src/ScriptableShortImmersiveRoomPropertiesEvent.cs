/*
 * Closes ScriptableEvent over a single ImmersiveRoomPropertiesShortData; the list event class
 * carries a whole collection of them instead.
 */
using Frontline.ScriptableData.Events;
using Frontline.Data;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Events/Immersive Room/Event<ImmersiveRoomPropertiesShortData>")]
public class ScriptableShortImmersiveRoomPropertiesEvent : ScriptableEvent<ImmersiveRoomPropertiesShortData>
{

}
