/*
 * Closes ScriptableVariable over ImmersiveRoomProperties, the same type the matching properties
 * event class carries, so it can be an asset.
 */
using Frontline.ScriptableData.Variables;
using Frontline.Data;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Immersive Room/Immersive Room Properties Variable")]
public class ScriptableImmersiveRoomPropertiesVariable : ScriptableVariable<ImmersiveRoomProperties>
{

}
