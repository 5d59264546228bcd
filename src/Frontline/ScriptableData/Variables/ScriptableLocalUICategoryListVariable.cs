/*
 * Variable asset holding a List of LocalUICategoryData entries, creatable from the Scriptable Data
 * asset menu.
 */
using System.Collections.Generic;
using UnityEngine;
using SELVEVIK.Data.MaterialEditor;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/List<LocalUICategoryData>")]
    public class ScriptableLocalUICategoryListVariable : ScriptableVariable<List<LocalUICategoryData>> { }
}
