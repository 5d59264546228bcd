/*
 * Declares a ScriptableVariable asset type holding a list of Node, listed in the Create menu.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;


[CreateAssetMenu(menuName = "Scriptable Data/Procedures/List<Node>")]
public class ScriptableListNodeVariable : ScriptableVariable<List<Node>> { }
