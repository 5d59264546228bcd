// Stand-in for the Unity engine (UnityEngine): ScreenCapture. Nothing is drawn, so a screenshot is a
// screen-sized texture of the clear colour (black), written as PNG at the given path.
using System.IO;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            var screen = new Texture2D(Screen.width, Screen.height);
            var pixels = new Color[Screen.width * Screen.height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Color.black;
            }
            screen.SetPixels(pixels);
            File.WriteAllBytes(filename, screen.EncodeToPNG());
        }
    }
}
