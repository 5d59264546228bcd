/*
 * Concrete ScriptableEvent taking a Device.DeviceCompenent and a bool, so it can be created as an
 * asset.
 */
using Frontline.ScriptableData.Events;
using SELVEVIK.RuntimeManagment;
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<DeviceComponent, bool>")]
    public class ScriptableDeviceComponentBoolEvent : ScriptableEvent<Device.DeviceCompenent, bool> { }
}
