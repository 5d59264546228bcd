/*
 * Concrete ScriptableVariable holding a List of SELVEVIK.Procedure.InteractiveIOUI, creatable
 * under the Digital Twin Editor asset menu.
 */
using Frontline.ScriptableData.Variables;
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Digital Twin Editor/List<InteractiveIOUI>")]
    public class ScriptableListInteractiveIOUIVariable : ScriptableVariable<List<SELVEVIK.Procedure.InteractiveIOUI>> { }
}
