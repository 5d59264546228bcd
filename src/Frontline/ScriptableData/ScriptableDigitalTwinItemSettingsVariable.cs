/*
 * Variable asset holding one DigitalTwinItemSettings object, creatable from the Scriptable Data
 * asset menu.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Digital Twin Item Settings Variable")]
    public class ScriptableDigitalTwinItemSettingsVariable : ScriptableVariable<DigitalTwinItemSettings>
    {

    }
}
