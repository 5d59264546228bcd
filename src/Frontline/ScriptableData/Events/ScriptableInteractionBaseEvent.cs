/*
 * Makes a ScriptableEvent that carries an InteractionBase creatable as an editor asset. All of its
 * behaviour comes from ScriptableEvent.
 */
using Frontline.ScriptableData.Events;
using SELVEVIK.Interactions;
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<InteractionBase>")]
    public class ScriptableInteractionBaseEvent : ScriptableEvent<InteractionBase>
    {
    }
}
