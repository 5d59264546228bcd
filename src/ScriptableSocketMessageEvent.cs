/*
 * Makes SocketMessage events creatable as assets from the Unity create menu.
 */
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Events/ScriptableEvent<SocketMessage>")]
public class ScriptableSocketMessageEvent: ScriptableEvent<SocketMessage>
{
}
