/*
 * Abstract asset service that switches a mobile flashlight and reports whether it is supported.
 */
using UnityEngine;

namespace Frontline.ScriptableData.Services
{
    public abstract class MobileFlashLightService : ScriptableObject
    {
        public abstract void ToggleFlashLight(bool state);
        public abstract bool FlashLightSupported();
    }
}
