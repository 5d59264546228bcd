using UnityEngine;
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
/// <summary>
/// A ScriptableObject that holds a <see cref="InteractionMoveWaypointEditor"/>list value.
/// </summary>
[CreateAssetMenu(menuName = "Scriptable Data/Animation Builder/<List<InteractionMoveWaypointEditor>>")]
public class ScriptableInteractionMoveWaypointEditorDataListVariable : ScriptableVariable<List<InteractionMoveWaypointEditor>>
{
}
