/*
 * Settings asset that passes its own type to the ScriptableSettings base and overrides
 * GetDisplayName; it declares no fields of its own.
 */
using UnityEngine;

namespace SELVEVIK.Scripts.Scriptable_Data
{
    [CreateAssetMenu(menuName = "ScriptableObjects/Systems/Scriptable Prefab Data")]
    public class ScriptablePrefabData : Frontline.ScriptableData.ScriptableSettings<ScriptablePrefabData>
    {
        protected override string GetDisplayName()
        {
            return "";
        }
    }
}
