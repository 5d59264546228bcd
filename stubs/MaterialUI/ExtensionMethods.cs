// Stand-in for MaterialUI's extension methods the project uses (MaterialUI.ExtensionMethods):
// finding the canvas at the top of a UI element's hierarchy.
using UnityEngine;

namespace MaterialUI
{
    public static class ExtensionMethods
    {
        /// <summary>The topmost canvas above the component; null when it is on no canvas.</summary>
        public static Canvas GetRootCanvas(this Component component)
        {
            Canvas canvas = component.GetComponentInParent<Canvas>();
            return canvas != null ? canvas.rootCanvas : null;
        }
    }
}
