using SELVEVIK.Data;

namespace Frontline.ScriptableData{
    /// <summary>
    /// Template for creating Events of <see cref="InputPopupData"/> type <br/>
    /// <b>Usage</b>: create an object from CreateAssetMenu (ex InputPopupData event): Scriptable Events/Popups/ScriptableEvent <InputPopupData> -> adjust as needed.
    /// </summary>
    [UnityEngine.CreateAssetMenu (menuName = "Scriptable Events/Popups/ScriptableEvent<InputPopupData>")]
    public class ScriptableInputPopupDataEvent : Events.ScriptableEvent<InputPopupData>
    {
        
    }
}
