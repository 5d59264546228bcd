using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace SELVEVIK.Data
{
    /// <summary>
    /// Scriptable variable that holds a procedure, such as the global "Active Procedure" the
    /// config reads and the editor resets.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Data/General/Procedure Variable")]
    public class ScriptableProcedureVariable : ScriptableVariable<Procedure> { }
}
