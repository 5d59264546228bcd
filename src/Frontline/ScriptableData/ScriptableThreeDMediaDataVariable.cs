/*
 * Makes a ScriptableVariable that holds a list of ThreeDMediaData creatable as an editor asset,
 * listed in the menu as List<ThreeDMediaData> Variable.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using SELVEVIK.Modules.ImmersiveRoom;


namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Immersive Room/List<ThreeDMediaData> Variable")]
    public class ScriptableThreeDMediaDataVariable : ScriptableVariable<List<ThreeDMediaData>>
    {
    }
}
