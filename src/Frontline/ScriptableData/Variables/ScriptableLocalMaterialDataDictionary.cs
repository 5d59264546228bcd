/*
 * Variable asset holding a Dictionary from string keys to LocalMaterialData, creatable from the
 * Scriptable Data asset menu.
 */
using System.Collections.Generic;
using UnityEngine;
using SELVEVIK.Data.MaterialEditor;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Dictionary<string,LocalMaterialData>")]
    public class ScriptableLocalMaterialDataDictionary : ScriptableVariable<Dictionary<string, LocalMaterialData>> { }
}
