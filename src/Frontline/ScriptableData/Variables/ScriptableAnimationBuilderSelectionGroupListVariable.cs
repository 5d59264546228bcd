/*
 * Closes ScriptableVariable over a List of AnimationBuilderSelectionGroup so the list can live in
 * an asset created from the Create menu under Procedures.
 */
using Frontline.ScriptableData.Variables;
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Procedures/List<AnimationBuilderSelectionGroup>", fileName = "New Scriptable Animation Builder Selection Group List Variable")]
    public class ScriptableAnimationBuilderSelectionGroupListVariable : ScriptableVariable<List<AnimationBuilderSelectionGroup>>
    {
    }
}
