/*
 * Closes ScriptableEvent over a List of AnimationBuilderSelectionGroup so event assets of that
 * type can be created from Unity's Create menu.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<List<AnimationBuilderSelectionGroup>>", fileName = "New Scriptable Animation Builder Selection Group List Event")]
    public class ScriptableAnimationBuilderSelectionGroupListEvent : ScriptableEvent<System.Collections.Generic.List<AnimationBuilderSelectionGroup>> { }
}
