// Stand-in for the Unity engine (UnityEngine.GUI, the immediate-mode interface drawn in OnGUI).
// Nothing is drawn, and the player loop sends no OnGUI: a plain stand-in.
namespace UnityEngine
{
    public static class GUI
    {
        public static void Box(Rect position, string text)
        {
        }
    }
}
