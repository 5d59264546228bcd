/*
 * Closes ScriptableEvent over ChangeSceneData so a scene-change event can be created as an asset.
 */
using SELVEVIK.Data;
using Frontline.ScriptableData.Events;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Events/Event<ChangeSceneData>")]
public class ScriptableChangingSceneDataEvent : ScriptableEvent<ChangeSceneData>
{

}
