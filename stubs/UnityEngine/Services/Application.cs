// Stand-in for the Unity engine (UnityEngine.Application): the program's paths, platform and events.
// The values come from the player's settings (UnityEngine.StandIn.Player, Player.Settings.cs).
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Player.PersistentDataPath);
                return Player.PersistentDataPath;
            }
        }

        public static string dataPath => Player.DataPath;
        public static string streamingAssetsPath => Path.Combine(Player.DataPath, "StreamingAssets");
        public static string absoluteURL => Player.AbsoluteURL;

        public static RuntimePlatform platform => Player.Platform;
        public static NetworkReachability internetReachability => Player.InternetReachability;
        public static bool isEditor => false;
        public static bool isPlaying => true;

        /// <summary>Whether a scene of that name or path is registered (Player.RegisterScene).</summary>
        public static bool CanStreamedLevelBeLoaded(string levelName) => UnityEngine.SceneManagement.SceneManager.IndexOf(levelName) >= 0;

        public static string version => "1.0.0";
        public static string unityVersion => "2021.3.0f1";
        public static string productName => "Frontline";

        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static event LogCallback logMessageReceived;

        /// <summary>Recorded in Player.OpenedURLs; nothing is opened.</summary>
        public static void OpenURL(string url) => Player.OpenedURLs.Add(url);

        /// <summary>Saves the player prefs, as the engine does on quitting, and ends the player loop after this frame.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Player.RequestQuit();
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);

        internal static bool HasLogHandlers => logMessageReceived != null;

        internal static void ResetState()
        {
            targetFrameRate = -1;
            runInBackground = false;
            logMessageReceived = null;
        }
    }
}
