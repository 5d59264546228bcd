/*
 * Variable asset holding one Page value, created from the Pages menu.
 */
using SELVEVIK.Data;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Pages/Page Variable")]
    public class ScriptablePageVariable : Variables.ScriptableVariable<Page>
    {
    }
}
