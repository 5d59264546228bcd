/*
 * Scriptable variable asset holding a dictionary from Node to Sprite, created from the Scriptable
 * Data asset menu.
 */
using SELVEVIK.Data;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using System.Collections.Generic;

namespace SELVEVIK.Data
{
    [CreateAssetMenu(menuName = "Scriptable Data/ScriptableNodeToSpriteDictionary")]
    public class ScriptableNodeToSpriteDictionary : ScriptableVariable<Dictionary<Node, Sprite>> { }
}
