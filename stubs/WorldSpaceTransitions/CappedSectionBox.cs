// Stand-in for the cross-section asset's capped section box (WorldSpaceTransitions.CappedSectionBox):
// the hook the box asks whether the pointer is over the view and not over the interface. Nothing
// drags the box here. Not the real library.
using System;
using UnityEngine;

namespace WorldSpaceTransitions
{
    public class CappedSectionBox : MonoBehaviour
    {
        /// <summary>True while the pointer is over the view and not over an ignored interface part.</summary>
        public static Func<bool> isNotOverUI;
    }
}
