/*
 * Variable asset holding a Dictionary from string keys to GameObject references, creatable from
 * the asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Dictionary<string,GameObject>")]
    public class ScriptableStringToGameObjectDictionary : ScriptableVariable<Dictionary<string, GameObject>>
    {

    }
}
