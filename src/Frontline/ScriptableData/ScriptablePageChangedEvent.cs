using SELVEVIK.Data;

namespace Frontline.ScriptableData {
    /// <summary>
    /// Template for creating Events of <see cref="SwitchPageData"/> type <br/>
    /// <b>Usage</b>: create an object from CreateAssetMenu (ex PageChangedEvent): Scriptable Events/Pages/Event <SwitchPageData> -> adjust as needed.
    /// </summary>
    [UnityEngine.CreateAssetMenu (menuName = "Scriptable Events/Pages/ScriptableEvent<SwitchPageData>")]
    public class ScriptablePageChangedEvent : Events.ScriptableEvent<SwitchPageData>
    {
        
    }
}
