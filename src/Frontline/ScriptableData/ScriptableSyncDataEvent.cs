/*
 * Scriptable event asset whose payload is any ISyncData implementation, created from the Unity
 * asset menu.
 */
using SELVEVIK.Data;

namespace Frontline.ScriptableData
{
    [UnityEngine.CreateAssetMenu (menuName = "Scriptable Events/Event<ISyncData>")]
    public class ScriptableSyncDataEvent : Events.ScriptableEvent<ISyncData>
    {
	    
    }
}
