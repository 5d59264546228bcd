/*
 * Scriptable variable asset whose value is a Unity Resolution.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Settings/Resolution Variable")]
public class ScriptableResolutionVariable : ScriptableVariable<Resolution>
{
    
}
