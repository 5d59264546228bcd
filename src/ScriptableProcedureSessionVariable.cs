/*
 * Declares a ScriptableVariable asset type holding one ProcedureSession value.
 */
using SELVEVIK.Data;
using Frontline.ScriptableData.Variables;
using UnityEngine;


[CreateAssetMenu(menuName = "Scriptable Data/Procedures/ProcedureSession")]
public class ScriptableProcedureSessionVariable: ScriptableVariable<ProcedureSession> { }
