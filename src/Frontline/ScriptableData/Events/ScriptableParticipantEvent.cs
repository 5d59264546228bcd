/*
 * Closes ScriptableEvent over Participant, giving Unity a concrete, non-generic type to create as
 * an asset.
 */
using UnityEngine;
using Frontline.ScriptableData.Events;
using Frontline.Data;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Data/Participants/Event<Paticipant>")]
    public class ScriptableParticipantEvent : ScriptableEvent<Participant>
    {

    }
}
