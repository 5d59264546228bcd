/*
 * Makes a ScriptableVariable that holds a single EnvironmentThumbnailData creatable as an editor
 * asset. Reading and writing come from the base class.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Modules.ImmersiveRoom;
using UnityEngine;


namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Immersive Room/EnvironmentThumbnail Variable")]
    public class ScriptableEnvironmentThumbnailVariable : ScriptableVariable<EnvironmentThumbnailData>
    {
    }
}
