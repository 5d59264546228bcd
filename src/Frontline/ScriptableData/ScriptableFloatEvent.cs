using SELVEVIK.Data;

namespace Frontline.ScriptableData {
    /// <summary>
    /// Template for creating Events of <see cref="float"/> type <br/>
    /// <b>Usage</b>: create an object from CreateAssetMenu (ex Render WELSANIA event): Scriptable Events/Event <float> -> adjust as needed.
    /// </summary>
    [UnityEngine.CreateAssetMenu(menuName = "Scriptable Events/Event<float>")]
    public class ScriptableFloatEvent : Events.ScriptableEvent<float> {
    }
}
