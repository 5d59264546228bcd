/*
 * Event asset carrying one LocalStandardMaterialData, added under the Scriptable Events entry of
 * the Create asset menu.
 */
using UnityEngine;
using SELVEVIK.Data.MaterialEditor;

namespace Frontline.ScriptableData.Events
{
    
    [CreateAssetMenu(menuName = "Scriptable Events/Event<LocalStandardMaterialData>")]
    public class ScriptableLocalStandardMaterialDataEvent : ScriptableEvent<LocalStandardMaterialData> { }
}
