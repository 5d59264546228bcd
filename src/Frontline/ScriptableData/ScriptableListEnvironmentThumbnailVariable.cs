/*
 * Makes a ScriptableVariable that holds a list of EnvironmentThumbnailData creatable as an editor
 * asset. All of its behaviour is inherited from the base class.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Modules.ImmersiveRoom;
using UnityEngine;


namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Immersive Room/List<EnvironmentThumbnail> Variable")]
    public class ScriptableListEnvironmentThumbnailVariable : ScriptableVariable<List<EnvironmentThumbnailData>>
    {
    }
}
