/*
 * Declares a ScriptableVariable asset type holding one ProcedureSettingsData value.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;


[CreateAssetMenu(menuName = "Scriptable Data/Procedures/ProcedureSettingsData")]
public class ScriptableProcedureSettingsData : ScriptableVariable<ProcedureSettingsData> { }
