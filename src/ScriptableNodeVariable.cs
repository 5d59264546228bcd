/*
 * Declares a ScriptableVariable asset type holding one Node.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;


[CreateAssetMenu(menuName = "Scriptable Data/Procedures/Node Variable")]
public class ScriptableNodeVariable : ScriptableVariable<Node> { }
