using UnityEngine;
using Frontline.ScriptableData.Variables;
/// <summary>
/// A ScriptableObject that holds a <see cref="InteractionMoveWaypointEditor"/> value.
/// </summary>
[CreateAssetMenu(menuName = "Scriptable Data/Animation Builder/<InteractionMoveWaypointEditor>")]
public class ScriptableInteractionMoveWaypointEditorDataVariable : ScriptableVariable<InteractionMoveWaypointEditor>
{
}
