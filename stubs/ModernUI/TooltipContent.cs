// Stand-in for Modern UI Pack (Michsky.UI.ModernUIPack): the tooltip component a script keeps a
// reference to. Nothing of it is called.
using UnityEngine;

namespace Michsky.UI.ModernUIPack
{
    public class TooltipContent : MonoBehaviour
    {
    }
}
