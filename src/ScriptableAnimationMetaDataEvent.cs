/*
 * Declares an asset type for scriptable events that carry AnimationBuilderMetadata, created from
 * the asset menu.
 */
using Frontline.ScriptableData.Events;

using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Events/Event<AnimationBuilderMetadata>")]
public class ScriptableAnimationMetaDataEvent : ScriptableEvent<AnimationBuilderMetadata>
{
}
