/*
 * Declares a ScriptableVariable asset type holding a list of InteractionObject, listed in the
 * Create menu.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using UnityEngine;



[CreateAssetMenu (menuName = "Scriptable Data/Procedures/InteractionObject List Variable")]
public class ScriptableInteractionObjectListVariable : ScriptableVariable<List<InteractionObject>> { }
