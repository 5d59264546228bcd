/*
 * Declares a ScriptableVariable asset type holding a stack of NestedProcedureData, listed in the
 * Create menu.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using UnityEngine;


[CreateAssetMenu(menuName = "Scriptable Data/Variables/Stack<NestedProcedureData>")]
public class ScriptableNestedProcedureDataStackVariable : ScriptableVariable<Stack<NestedProcedureData>> { }
