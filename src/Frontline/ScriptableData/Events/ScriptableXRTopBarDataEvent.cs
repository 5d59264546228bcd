/*
 * Event asset whose handlers take one XRTopBarData, listed under an XR submenu.
 */
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/XR/Event<XRTopBarData>")]
    public class ScriptableXRTopBarDataEvent: ScriptableEvent<XRTopBarData>
    {
        
    }
}
