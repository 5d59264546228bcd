/*
 * Concrete ScriptableVariable holding a List of InteractiveIO, creatable under the Digital Twin
 * Editor asset menu.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Digital Twin Editor/List<InteractiveIO>")]
    public class ScriptableListInteractiveIOVariable : ScriptableVariable<List<InteractiveIO>> { }
}
