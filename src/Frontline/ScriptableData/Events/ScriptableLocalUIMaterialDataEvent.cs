/*
 * Event asset carrying one LocalUIMaterialData. Its menu path nests it in a submenu beside the
 * other LocalUIMaterialData events.
 */
using UnityEngine;
using SELVEVIK.Data.MaterialEditor;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<LocalUIMaterialData.../Event<LocalUIMaterialData>")]
    public class ScriptableLocalUIMaterialDataEvent : ScriptableEvent<LocalUIMaterialData> {}
}
