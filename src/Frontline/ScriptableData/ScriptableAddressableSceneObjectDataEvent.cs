using SELVEVIK.Data;

namespace Frontline.ScriptableData{
    /// <summary>
    /// Template for creating Events of <see cref="AddressableSceneObjectData"/> type <br/>
    /// <b>Usage</b>: create an object from CreateAssetMenu (ex AddressableSceneObjectData event): Scriptable Events/Event <AddressableSceneObjectData> -> adjust as needed.
    /// </summary>
    [UnityEngine.CreateAssetMenu (menuName = "Scriptable Events/Event<AddressableSceneObjectData>")]
    public class ScriptableAddressableSceneObjectDataEvent : Events.ScriptableEvent<AddressableSceneObjectData>
    {
        
    }
}
