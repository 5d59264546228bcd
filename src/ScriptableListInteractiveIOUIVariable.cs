/*
 * Declares a ScriptableVariable asset type holding a list of InteractiveIOUI; new assets get the
 * file name given below.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Procedure;
using UnityEngine;

[CreateAssetMenu(fileName = "ScriptableListInteractiveIOUIVariable", menuName = "Scriptable Data/Procedures/InteractiveIOUI List Variable")]
public class ScriptableListInteractiveIOUIVariable : ScriptableVariable<List<InteractiveIOUI>>
{

}
