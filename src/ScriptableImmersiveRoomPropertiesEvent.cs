/*
 * Closes ScriptableEvent over ImmersiveRoomProperties, giving Unity a concrete type it can create
 * as an asset.
 */
using UnityEngine;
using Frontline.Data;
using Frontline.ScriptableData.Events;

[CreateAssetMenu(menuName = "Scriptable Data/Immersive Room/Immersive Room Properties Event")]
public class ScriptableImmersiveRoomPropertiesEvent : ScriptableEvent<ImmersiveRoomProperties>
{

}
