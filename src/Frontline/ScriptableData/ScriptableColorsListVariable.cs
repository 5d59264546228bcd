/*
 * Variable asset holding a List of Color values, creatable from the asset menu.
 */
using Frontline.ScriptableData.Variables;
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/List<Color>")]
    public class ScriptableColorsListVariable : ScriptableVariable<List<Color>>
    {

    }
}
