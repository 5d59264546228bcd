using SELVEVIK.Data;

namespace Frontline.ScriptableData {
    /// <summary>
    /// Template for creating Events of <see cref="int"/> type <br/>
    /// <b>Usage</b>: create an object from CreateAssetMenu (ex Render WELSANIA event): Scriptable Events/Event <int> -> adjust as needed.
    /// </summary>
    [UnityEngine.CreateAssetMenu(menuName = "Scriptable Events/Event<int>")]
    public class ScriptableIntEvent : Events.ScriptableEvent<int> { }
}
