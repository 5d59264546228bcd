/*
 * Makes a ScriptableVariable that holds one ThreeDMediaData value creatable as an editor asset,
 * listed in the menu as ThreeDMediaData Variable.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using SELVEVIK.Modules.ImmersiveRoom;


namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Immersive Room/ThreeDMediaData Variable")]
    public class ScriptableListStringVariable : ScriptableVariable<ThreeDMediaData>
    {
    }
}
