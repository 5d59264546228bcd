using SELVEVIK.Data;

namespace Frontline.ScriptableData
{
    /// <summary>
    /// Template for creating Events of <see cref="DigitalTwinCreationData"/> type <br/>
    /// <b>Usage</b>: create an object from CreateAssetMenu (ex DigitalTwinCreationDataVariable):
    /// <b>Scriptable Data</b> -> <b>Events</b> -> <b>Frontline Digital Twin</b> -> <b>DigitalTwinCreationDataVariable</b> -> adjust as needed.
    /// </summary>
    [UnityEngine.CreateAssetMenu (menuName= "Scriptable Data/Events/Frontline Digital Twin/DigitalTwinCreationDataVariable")]
    public class ScriptableDigitalTwinCreationDataEvent: Events.ScriptableEvent<DigitalTwinCreationData>
    {
        
    }
}
