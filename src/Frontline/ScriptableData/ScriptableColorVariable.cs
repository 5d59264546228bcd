/*
 * Variable asset holding a single Color, creatable from the asset menu.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Color Variable")]
    public class ScriptableColorVariable : ScriptableVariable<Color>
    {

    }
}
