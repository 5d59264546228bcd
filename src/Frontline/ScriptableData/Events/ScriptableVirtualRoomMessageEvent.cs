/*
 * Concrete ScriptableEvent carrying a GeneralVirtualRoomMessage, creatable as an asset from
 * Unity's Create menu.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<VTR Data>")]
    public class ScriptableVirtualRoomMessageEvent : ScriptableEvent<GeneralVirtualRoomMessage> { }
}
