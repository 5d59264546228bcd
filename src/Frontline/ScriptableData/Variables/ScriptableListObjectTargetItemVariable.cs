/*
 * Variable asset holding a List of ObjectTargetItem entries, created from the object target asset
 * menu section.
 */
using System.Collections.Generic;
using UnityEngine;
using SELVEVIK.Data.ObjectTarget;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/object target/List<ObjectTargetItem>")]
    public class ScriptableListObjectTargetItemVariable : ScriptableVariable<List<ObjectTargetItem>>
    {

    }
}
