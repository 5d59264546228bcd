/*
 * Event asset whose handlers take a LocalUIMaterialData and a string, listed in the
 * LocalUIMaterialData submenu.
 */
using UnityEngine;
using SELVEVIK.Data.MaterialEditor;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<LocalUIMaterialData.../Event<LocalUIMaterialData,string>")]
    public class ScriptableLocalUiMaterialDataStringEvent : ScriptableEvent<LocalUIMaterialData, string> { }
}
