/*
 * Declares a ScriptableVariable asset type holding a stack of NodeHistoryData, listed in the
 * Create menu.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Procedures/Stack<NodeHistoryData>")]
public class ScriptableStackNodeHistoryDataVariable : ScriptableVariable<Stack<NodeHistoryData>> { }
