/*
 * Concrete ScriptableVariable holding AnimationBuilderMetadata so an asset of it can be created
 * from Unity's Create menu.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Animation Builder/AnimationBuilderMetaDataVariable")]
    public class ScriptableAnimationBuilderMetaDataVariable : ScriptableVariable<AnimationBuilderMetadata>
    {
    }
}
