/*
 * Variable asset holding an IPersistentSyncData reference, created from the Immersive Room asset
 * menu section.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Immersive Room/IPersistentSyncData")]
    public class ScriptableIPersistentSyncDataVariable : ScriptableVariable<IPersistentSyncData>
    {

    }
}
