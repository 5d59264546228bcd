using SELVEVIK.Data;

namespace Frontline.ScriptableData {
    /// <summary>
    /// Template for creating Events of <see cref="bool"/> type <br/>
    /// <b>Usage</b>: create an object from CreateAssetMenu (ex Render WELSANIA event): Scriptable Events/Event <bool> -> adjust as needed.
    /// </summary>
    [UnityEngine.CreateAssetMenu(menuName = "Scriptable Events/Event<bool>")]
    public class ScriptableBoolEvent : Events.ScriptableEvent<bool> { }
}
