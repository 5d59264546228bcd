/*
 * Provides a menu-creatable service asset that reports the flashlight as unsupported and ignores
 * every request to toggle it.
 */
using UnityEngine;

namespace SELVEVIK.Modules.MobileFlashLight
{
    [CreateAssetMenu(menuName = "Scriptable Services/MobileFlashLightService")]
    public class MobileFlashLightService : Frontline.ScriptableData.Services.MobileFlashLightService
    {
        /// <summary>
        /// The requested state is discarded, so no light is switched.
        /// </summary>
        public override void ToggleFlashLight(bool state)
        {
        }

        public override bool FlashLightSupported()
        {
            return false;
        }
    }
}
