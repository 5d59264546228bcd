/*
 * Asset type for a scriptable variable holding a SettingsCategory, created from the asset menu.
 */
using UnityEngine;

namespace SELVEVIK.Modules.Settings_Panel
{
    [CreateAssetMenu(menuName = "Scriptable Data/Settings/Settings Category")]
    public class ScriptableSettingsCategory : Frontline.ScriptableData.Variables.ScriptableVariable<SettingsCategory> { }
}
