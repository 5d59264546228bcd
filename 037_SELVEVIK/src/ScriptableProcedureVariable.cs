using SELVEVIK.Data;
using Frontline.ScriptableData.Variables;
using UnityEngine;

/// <summary>
/// The asset of a procedure variable, such as the active procedure that the support sessions
/// manager reports.
/// </summary>
[CreateAssetMenu(menuName = "Scriptable Data/Variables/Procedure Variable")]
public class ScriptableProcedureVariable : ScriptableVariable<Procedure> { }
