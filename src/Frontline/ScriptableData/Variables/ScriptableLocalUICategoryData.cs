/*
 * Variable asset holding one LocalUICategoryData, creatable from the Scriptable Data menu.
 */
using SELVEVIK.Data.MaterialEditor;
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/LocalUICategoryData")]
    public class ScriptableLocalUICategoryData : ScriptableVariable<LocalUICategoryData> { }
}
