// Stand-in for the Unity engine's player: the settings of the device and the program that the engine
// services (Application, Screen, SystemInfo, Input, Resources, PlayerPrefs) read, and the calls through
// which the start and the tests set them and act as the user. The project's code never names it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.StandIn
{
    public static partial class Player
    {
        #region Paths (kept across Reset)

        /// <summary>Application.persistentDataPath: FRONTLINE_DATA, or a "Frontline" folder under the system temp dir.</summary>
        public static string PersistentDataPath { get; set; } =
            Environment.GetEnvironmentVariable("FRONTLINE_DATA") is string data && data.Length > 0
                ? data
                : Path.Combine(Path.GetTempPath(), "Frontline");

        /// <summary>Application.dataPath: the program's folder; streamingAssetsPath is its StreamingAssets folder.</summary>
        public static string DataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>The folder Resources.Load reads its JSON and text assets from.</summary>
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        #endregion

        #region Device (back to these defaults on Reset)

        public static RuntimePlatform Platform { get; set; }
        public static DeviceType DeviceType { get; set; }
        public static NetworkReachability InternetReachability { get; set; }
        /// <summary>Application.absoluteURL: the deep link the program was opened with, "" for none.</summary>
        public static string AbsoluteURL { get; set; }
        public static string DeviceUniqueIdentifier { get; set; }
        /// <summary>SystemInfo.batteryLevel, 0..1; -1 when the device reports none (a desktop).</summary>
        public static float BatteryLevel { get; set; }
        /// <summary>The URLs Application.OpenURL was asked to open, oldest first.</summary>
        public static List<string> OpenedURLs { get; } = new List<string>();

        /// <summary>Sets the screen (and the display it sits on) to this size.</summary>
        public static void SetScreen(int width, int height, float dpi = 96f) => Screen.Set(width, height, dpi);

        #endregion

        #region Input (a press or release shows in GetKeyDown/GetKeyUp until the next frame ends)

        public static void PressKey(KeyCode key) => Input.SetKey(key, true);
        public static void ReleaseKey(KeyCode key) => Input.SetKey(key, false);
        public static void PressMouseButton(int button) => Input.SetMouseButton(button, true);
        public static void ReleaseMouseButton(int button) => Input.SetMouseButton(button, false);
        /// <summary>Moves the mouse to this screen position (pixels, origin bottom left).</summary>
        public static void SetMouse(Vector2 position) => Input.SetMousePosition(position);
        /// <summary>Scrolls the wheel by this much for the next frame.</summary>
        public static void Scroll(Vector2 delta) => Input.SetScroll(delta);
        /// <summary>The touches the next frame reports; after it, Began and Moved ones are Stationary and Ended and Canceled ones gone.</summary>
        public static void SetTouches(params Touch[] touches) => Input.SetTouches(touches);
        public static bool TouchScreenKeyboardVisible { get; set; }

        #endregion

        #region Resources

        /// <summary>Makes Resources.Load(path) return this asset, such as a prefab the host built in code.</summary>
        public static void AddResource(string path, Object asset) => Resources.Add(path, asset);

        #endregion

        private static readonly bool servicesHooked = HookServices();

        private static bool HookServices()
        {
            ResetServices();
            Resetting += ResetServices;
            return true;
        }

        private static void ResetServices()
        {
            Platform = RuntimePlatform.WindowsPlayer;
            DeviceType = DeviceType.Desktop;
            InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            AbsoluteURL = "";
            DeviceUniqueIdentifier = SystemInfo.DefaultDeviceId();
            BatteryLevel = -1f;
            TouchScreenKeyboardVisible = false;
            OpenedURLs.Clear();
            Screen.Set(1920, 1080, 96f);
            Input.ResetState();
            PlayerPrefs.ClearCache();
            Resources.ClearCache();
            Application.ResetState();
        }
    }
}
