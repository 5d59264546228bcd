/*
 * Concrete ScriptableVariable over ProcedureRunStatistics, listed in Unity's Create menu under
 * Procedures.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Procedures/ProcedureRunStatistics")]
public class ScriptableProcedureRunStatisticsVariable : ScriptableVariable<ProcedureRunStatistics>
{
}
