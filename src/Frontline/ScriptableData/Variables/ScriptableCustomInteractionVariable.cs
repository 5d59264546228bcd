/*
 * Concrete ScriptableVariable holding one CustomInteractionData, creatable as an asset from
 * Unity's Create menu.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Procedures/Custom Interaction Variable")]
    public class ScriptableCustomInteractionVariable : ScriptableVariable<CustomInteractionData>
    {
    }
}
