/*
 * Variable asset holding one ObjectTargetItem, created from the Digital Twin Editor asset menu
 * section.
 */
using SELVEVIK.Data.ObjectTarget;
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Digital Twin Editor/ObjectTargetItem Variable")]
    public class ScriptableObjectTargetItemVariable : ScriptableVariable<ObjectTargetItem>
    {

    }
}
