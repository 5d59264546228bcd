using SELVEVIK.Data;
using Frontline.ScriptableData.Variables;
using UnityEngine;


/// <summary>
/// Scriptable asset holding a Procedure (the "Active Procedure" ApplicationConfig reads).
/// </summary>
[CreateAssetMenu(menuName = "Scriptable Data/Procedures/Procedure")]
public class ScriptableProcedureVariable: ScriptableVariable<Procedure> { }
