/*
 * Variable asset holding a Dictionary from string keys to Lists of Material, creatable from the
 * asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Dictionary<string,List<Material>>")]
    public class ScriptableStringMaterialListDictionary : ScriptableVariable<Dictionary<string, List<Material>>>
    { }
}
