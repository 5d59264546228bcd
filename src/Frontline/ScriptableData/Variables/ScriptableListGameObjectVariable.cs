/*
 * Variable asset holding a List of GameObject references, under the Digital Twin Editor menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Digital Twin Editor/List<GameObject>")]
    public class ScriptableListGameObjectVariable : ScriptableVariable<List<GameObject>>
    {

    }
}
