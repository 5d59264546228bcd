using UnityEngine;

namespace Frontline.ScriptableData
{
    /// <summary>
    /// Template for creating Events of <see cref="RectTransform"/> type<br/>
    /// <b>Usage</b>: create an object from CreateAssetMenu (ex RectTransform event)
    /// </summary>
    [UnityEngine.CreateAssetMenu (menuName = "Scriptable Events/Event<RectTransform>")]
    public class ScriptableRectTransformEvent : Events.ScriptableEvent<RectTransform>
    {
	    
    }
}
