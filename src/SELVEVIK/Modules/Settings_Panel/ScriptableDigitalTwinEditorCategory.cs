/*
 * An asset type that holds a shared DigitalTwinEditorCategory reference, which components can read
 * and connect to.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace SELVEVIK.Modules.Settings_Panel
{
    [CreateAssetMenu(menuName = "Scriptable Data/Digital Twin Editor/Digital Twin Editor Category")]
    public class ScriptableDigitalTwinEditorCategory : ScriptableVariable<DigitalTwinEditorCategory>
    {
    }
}
