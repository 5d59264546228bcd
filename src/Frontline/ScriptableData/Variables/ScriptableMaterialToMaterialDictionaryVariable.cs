/*
 * Variable asset holding a Dictionary keyed by Material that maps each Material to its
 * LocalMaterialData entry.
 */
using System.Collections.Generic;
using UnityEngine;
using SELVEVIK.Data.MaterialEditor;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Dictionary<Material,LocalMaterialData>")]
    public class ScriptableMaterialToMaterialDictionaryVariable : ScriptableVariable<Dictionary<Material, LocalMaterialData>>
    {
    }
}
