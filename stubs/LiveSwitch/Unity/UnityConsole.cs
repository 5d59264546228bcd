// Stand-in for LiveSwitch's Unity layer (FM.LiveSwitch.Unity): here only the writing of LiveSwitch's
// log messages to Unity's console, by level.
namespace FM.LiveSwitch.Unity
{
    internal static class UnityConsole
    {
        public static void Write(LogLevel level, string message)
        {
            if (level >= LogLevel.Error)
            {
                UnityEngine.Debug.LogError(message);
            }
            else if (level == LogLevel.Warn)
            {
                UnityEngine.Debug.LogWarning(message);
            }
            else
            {
                UnityEngine.Debug.Log(message);
            }
        }
    }
}
