/*
 * Concrete ScriptableVariable asset holding a List<Device>, created through the Scriptable Data
 * menu.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using SELVEVIK.RuntimeManagment;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/General/List<Device>")]
public class ScriptableDeviceListVariable : ScriptableVariable<List<Device>>
{
    
}
