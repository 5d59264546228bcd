/*
 * Concrete ScriptableVariable holding an InteractionCompoundData, creatable as an asset from
 * Unity's Create menu.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Procedures/Interaction Compound Data Variable")]
    public class ScriptableInteractionCompoundDataVariable : ScriptableVariable<InteractionCompoundData> { }
}
