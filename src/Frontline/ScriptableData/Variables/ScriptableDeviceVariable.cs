/*
 * Concrete ScriptableVariable holding a Device, creatable as an asset from Unity's Create menu.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.RuntimeManagment;
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/General/Device")]
    public class ScriptableDeviceVariable : ScriptableVariable<Device> { };
}
