/*
 * Concrete ScriptableEvent taking a Device and a bool, creatable as an asset from the Create menu.
 */
using Frontline.ScriptableData.Events;
using SELVEVIK.RuntimeManagment;
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<Device, bool>")]
    public class ScriptableDeviceBoolEvent : ScriptableEvent<Device, bool> { }
}
