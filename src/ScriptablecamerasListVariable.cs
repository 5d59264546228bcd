/*
 * Asset type, creatable from the Create menu, holding a list of camera values.
 */
using SELVEVIK.RuntimeManagment;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/General/List<camera> Variable")]
public class ScriptablecamerasListVariable : Frontline.ScriptableData.Variables.ScriptableVariable<List<camera>>
{
}
