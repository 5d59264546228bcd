/*
 * Bool variable asset that, when isOnByDefault is set, assigns true through Value in OnEnable and
 * so notifies listeners.
 */
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Variables/Bool Variable")]
    public class ScriptableBoolVariable : Variables.ScriptableVariable<bool>
    {
        [SerializeField]
        private bool isOnByDefault;
        private void OnEnable()
        {
            if(isOnByDefault)
            {
                Value = true;
            }
        }
    }
}
