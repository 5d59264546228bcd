/*
 * Event asset whose handlers take one ResetSceneConfig value from SELVEVIK.Data.
 */
using UnityEngine;
using SELVEVIK.Data;

namespace Frontline.ScriptableData.Events
{
	[CreateAssetMenu(menuName = "Scriptable Events/Event<Reset Scene Config>")]
    public class ScriptableResetSceneConfigEvent : ScriptableEvent<ResetSceneConfig> { }
}
