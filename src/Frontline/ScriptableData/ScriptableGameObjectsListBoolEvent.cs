using System.Collections.Generic;
using SELVEVIK.Data;
using UnityEngine;

namespace Frontline.ScriptableData {
	/// <summary>
	/// Template for creating Events of <see cref="List{T}"/> of <see cref="GameObject"/>, <see cref="bool"/> type<br/>
	/// <b>Usage</b>: create an object from CreateAssetMenu (ex GameObject list event): Scriptable Events/Event <List<GameObject>, bool> -> adjust as needed.
	/// </summary>
	[UnityEngine.CreateAssetMenu(menuName = "Scriptable Events/Event<List<GameObject>,bool>")]
	public class ScriptableGameObjectsListBoolEvent : Events.ScriptableEvent<List<UnityEngine.GameObject>, bool>
	{

	}
}
