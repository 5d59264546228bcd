/*
 * Read-only bool asset whose Value is true only when the platform chosen in the inspector is
 * Desktop. OnEnable computes the value, and Mobile, SmallMobile and Headset all yield false.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/General/Platform Variable")]
    public class ScriptablePlatformVariable : ScriptableVariable<bool>
    {
        [SerializeField] private Platform platform;
        private bool _value;

        private void OnEnable()
        {
            _value = platform == Platform.Desktop;
        }

        public override bool Value => _value;

        public enum Platform
        {
            Desktop = 0,
            Mobile = 10,
            SmallMobile = 20,
            Headset = 30
        }
    }
}
