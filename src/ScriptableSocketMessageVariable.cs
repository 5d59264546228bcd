/*
 * Lets a SocketMessage value be held in an asset created from the Unity create menu.
 */
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/ScriptableVariable<SocketMessage>")]
public class ScriptableSocketMessageVariable : ScriptableVariable<SocketMessage>
{
}
