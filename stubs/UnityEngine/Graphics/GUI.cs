// Stand-in for the Unity engine (UnityEngine.GUI, the immediate-mode GUI drawn in OnGUI): the
// called controls, which draw nothing here.
namespace UnityEngine
{
    public class GUI
    {
        public static void Box(Rect position, string text)
        {
        }
    }
}
