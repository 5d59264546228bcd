/*
 * Scriptable variable asset holding SupportRoomData, created from the Remote Support menu.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Remote Support/SupportRoomData")]
public class ScriptableSupportRoomDataVariable : ScriptableVariable<SupportRoomData>
{
}
