/*
 * Closes ScriptableEvent over a List of ImmersiveRoomPropertiesShortData, so its payload is a
 * whole collection rather than the single entry the sibling event carries.
 */
using System.Collections.Generic;
using UnityEngine;
using Frontline.ScriptableData.Events;
using Frontline.Data;

[CreateAssetMenu(menuName = "Scriptable Data/Immersive Room/Immersive Room Short Properties List Event")]
public class ScriptableImmersiveRoomShortPropertiesListEvent : ScriptableEvent<List<ImmersiveRoomPropertiesShortData>>
{

}
