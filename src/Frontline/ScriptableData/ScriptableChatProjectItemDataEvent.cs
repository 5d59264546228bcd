/*
 * Makes a ScriptableEvent that carries ChatProjectItemData creatable from the editor's asset menu.
 * The base class supplies all of its behaviour.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Events/Event<ChatProjectItemData>")]
    public class ScriptableChatProjectItemDataEvent : ScriptableEvent<ChatProjectItemData>
    {
    }
}
