/*
 * Declares a ScriptableEvent asset type over Node, listed in the Create menu.
 */
using SELVEVIK.Data;
using Frontline.ScriptableData.Events;
using UnityEngine;

[CreateAssetMenu(fileName = "ScriptableNodeEvent", menuName = "Scriptable Events/Procedures/Node Event")]
public class ScriptableNodeEvent : ScriptableEvent<Node> { }
