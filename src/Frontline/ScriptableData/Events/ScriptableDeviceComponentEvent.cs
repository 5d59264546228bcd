/*
 * Concrete ScriptableEvent carrying one Device.DeviceCompenent, creatable as an asset from Unity's
 * Create menu.
 */
using Frontline.ScriptableData.Events;
using SELVEVIK.RuntimeManagment;
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<DeviceComponent>")]
    public class ScriptableDeviceComponentEvent : ScriptableEvent<Device.DeviceCompenent> { }
}
