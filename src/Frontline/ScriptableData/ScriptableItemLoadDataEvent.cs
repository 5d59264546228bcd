using SELVEVIK.Data;

namespace Frontline.ScriptableData
{
    /// <summary>
    /// Template for creating Events of <see cref="ItemLoadEventData"/> type <br/>
    /// <b>Usage</b>: create an object from CreateAssetMenu (ex ItemLoadEventData event)
    /// </summary>
    [UnityEngine.CreateAssetMenu (menuName= "Scriptable Events/Event<ItemLoadEventData>")]
    public class ScriptableItemLoadDataEvent: Events.ScriptableEvent<ItemLoadEventData>
    {
        
    }
}
