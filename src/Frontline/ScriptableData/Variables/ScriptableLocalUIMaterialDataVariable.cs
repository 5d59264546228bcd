/*
 * Variable asset holding a List of LocalUIMaterialData entries, creatable from the Scriptable Data
 * asset menu.
 */
using System.Collections.Generic;
using UnityEngine;
using SELVEVIK.Data.MaterialEditor;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/List<LocalUIMaterialData>")]
    public class ScriptableLocalUIMaterialDataVariable : ScriptableVariable<List<LocalUIMaterialData>> { }
}
