// Stand-in for the Unity engine (UnityEngine.Screen, Resolution, Display): a screen of the size the
// player's settings give (Player.SetScreen, 1920x1080 at 96 dpi by default); SetResolution resizes it
// at once. Nothing is shown.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public sealed partial class Screen
    {
        private static Resolution display;

        static Screen()
        {
            Set(1920, 1080, 96f);
        }

        public static int width { get; private set; }
        public static int height { get; private set; }
        public static float dpi { get; private set; }
        public static bool fullScreen { get; set; }
        public static FullScreenMode fullScreenMode { get; set; }
        public static ScreenOrientation orientation { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static int sleepTimeout { get; set; }

        /// <summary>The display's own resolution, which SetResolution leaves alone.</summary>
        public static Resolution currentResolution => display;
        public static Resolution[] resolutions => new[] { display };
        public static Rect safeArea => new Rect(0f, 0f, width, height);

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Set(int width, int height, float dpi)
        {
            display = new Resolution { width = width, height = height, refreshRate = 60 };
            Screen.width = width;
            Screen.height = height;
            Screen.dpi = dpi;
            fullScreen = true;
            fullScreenMode = FullScreenMode.FullScreenWindow;
            orientation = width >= height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public class Display
    {
        public static Display[] displays => new[] { new Display() };

        public int systemWidth => Screen.currentResolution.width;
        public int systemHeight => Screen.currentResolution.height;
    }
}
