using UnityEngine;

namespace Frontline.ScriptableData {
	/// <summary>
	/// Template for creating Events of <see cref="GameObject"/> type<br/>
	/// <b>Usage</b>: create an object from CreateAssetMenu (ex GameObject event): Scriptable Events/Event <GameObject> -> adjust as needed.
	/// </summary>
	[UnityEngine.CreateAssetMenu (menuName = "Scriptable Events/Event<GameObject>")]
	public class ScriptableGameObjectEvent : Events.ScriptableEvent<UnityEngine.GameObject>
	{

	}
}
