/*
 * Variable asset holding one ThreeDSettingsData object, creatable from the Scriptable Data asset
 * menu.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;
using SELVEVIK.Data;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/ThreeDSettingsData Variable")]
    public class ScriptableThreeDSettingsDataVariable : ScriptableVariable<ThreeDSettingsData>
    {

    }
}
