// Stand-in for the cross-section asset's plane hover (WorldSpaceTransitions.PlaneHover): a wall of the
// section box that shows hovercolor while the pointer is over it. Nothing is drawn here: it holds the
// colour. Not the real library.
using UnityEngine;

namespace WorldSpaceTransitions
{
    public class PlaneHover : MonoBehaviour
    {
        public Color hovercolor;
    }
}
