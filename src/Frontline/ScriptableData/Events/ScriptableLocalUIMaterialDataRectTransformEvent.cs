/*
 * Event asset whose handlers take a LocalUIMaterialData and a RectTransform, listed in the shared
 * LocalUIMaterialData submenu.
 */
using UnityEngine;
using SELVEVIK.Data.MaterialEditor;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<LocalUIMaterialData.../Event<LocalUIMaterialData,RectTransform>")]
    public class ScriptableLocalUIMaterialDataRectTransformEvent : ScriptableEvent<LocalUIMaterialData, RectTransform> {}
}
