/*
 * Scriptable event asset raising three string values in order, created from the Unity asset menu.
 */
using SELVEVIK.FunctionalPatterns;

namespace Frontline.ScriptableData
{
	[UnityEngine.CreateAssetMenu(menuName = "Scriptable Events/Event<string, string, string>")]
	public class ScriptableTripleStringEvent : Events.ScriptableEvent<string, string, string>
	{

	}
}
