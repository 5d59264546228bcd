/*
 * Variable asset holding one NetworkSignalConnectionStatus value, created from the Variables asset
 * menu section under that name.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;
using Debug = UnityEngine.Debug;
using SELVEVIK.Data;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Variables/NetworkSignalConnectionStatus")]
    public class ScriptableNetworkSignalConnectionStatusVariable : ScriptableVariable<NetworkSignalConnectionStatus>
    {
    }
}
