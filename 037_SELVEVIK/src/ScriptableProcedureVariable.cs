using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;


/// <summary>
/// Scriptable asset holding a single Procedure ("Active Procedure", which ApplicationConfig.ActiveProcedure reads and sets).
/// </summary>
[CreateAssetMenu(menuName = "Scriptable Data/Procedures/Procedure Variable")]
public class ScriptableProcedureVariable : ScriptableVariable<Procedure> { }
