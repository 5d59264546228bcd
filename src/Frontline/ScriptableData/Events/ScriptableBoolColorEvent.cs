/*
 * Event asset type carrying a bool and a Color, with no asset-menu entry.
 */
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
    public class ScriptableBoolColorEvent : ScriptableEvent<bool,Color>
    {

    }
}
