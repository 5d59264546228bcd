/*
 * Data for a 3D scene object. It holds a model addressable path, a custom prefab that JSON
 * serialization skips, and its addressable name.
 */
using Teldazo.Data.ImmersiveRoom;
using Newtonsoft.Json;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Frontline.Modules.ImmersiveRoom.SceneObjects
{
    public class SceneObject3DData : SceneObjectData<SceneObject3DData>
    {
        public string modelAddressablePath;
        [JsonIgnore] public GameObject customPrefab;

        protected override string AddressableName => "3D Scene Object";
    }
}
