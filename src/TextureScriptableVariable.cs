/*
 * Concrete ScriptableVariable over Texture, whose new assets get the default file name
 * TextureVariable.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

[CreateAssetMenu(fileName = "TextureVariable", menuName = "Scriptable Data/Texture Variable")]
public class TextureScriptableVariable : ScriptableVariable<Texture>
{
}
