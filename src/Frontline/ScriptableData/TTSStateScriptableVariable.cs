/*
 * Concrete ScriptableVariable holding a CloudTTSManager.TTSState value, creatable as an asset from
 * the Create menu.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Procedures/TTS State")]
    public class TTSStateScriptableVariable : ScriptableVariable<CloudTTSManager.TTSState>
    {
    }
}
