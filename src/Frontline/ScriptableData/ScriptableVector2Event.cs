using UnityEngine;

namespace Frontline.ScriptableData
{
    /// <summary>
    /// Template for creating Events of <see cref="Vector2"/> type<br/>
    /// <b>Usage</b>: create an object from CreateAssetMenu (ex Vector2 event)
    /// </summary>
    [UnityEngine.CreateAssetMenu (menuName = "Scriptable Events/Event<Vector2>")] 
    public class ScriptableVector2Event : Events.ScriptableEvent<Vector2>
    {
	    
    }
}
