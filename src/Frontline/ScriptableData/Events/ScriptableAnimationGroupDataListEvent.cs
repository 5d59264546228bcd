/*
 * Closes ScriptableEvent over a List of AnimationGroupData so such event assets can be created
 * from Unity's Create menu.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<List<AnimationGroupData>>", fileName = "New Scriptable Animation Group Data List Event")]
    public class ScriptableAnimationGroupDataListEvent : ScriptableEvent<System.Collections.Generic.List<AnimationGroupData>> { }
}
