/*
 * Variable asset holding one LibraryMaterialsData object, creatable from the Scriptable Data asset
 * menu.
 */
using SELVEVIK.Data.MaterialEditor;
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/LibraryMaterialsData")]
    public class ScriptableLibraryMaterialsDataVariable : ScriptableVariable<LibraryMaterialsData> { }
}
