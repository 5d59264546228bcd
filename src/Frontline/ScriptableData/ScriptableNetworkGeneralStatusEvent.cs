/*
 * Closes ScriptableEvent over NetworkGeneralStatus so a status event asset can be made from
 * Unity's Create menu; nothing else is added.
 */
using UnityEngine;
using Frontline.ScriptableData.Events;
using Teldazo.NetworkSignal;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Events/Scriptable Event<NetworkGeneralStatus>")]
    public class ScriptableNetworkGeneralStatusEvent : ScriptableEvent<NetworkGeneralStatus>
    {

    }
}
