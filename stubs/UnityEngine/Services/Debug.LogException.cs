// Stand-in for the Unity engine (UnityEngine.Debug.LogException): an exception goes to the console's
// error stream like the player's own. Added for the plug-in stand-ins (UniTask, uPromise) that log
// through it.
using System;

namespace UnityEngine
{
    public partial class Debug
    {
        public static void LogException(Exception exception) => Write(exception, LogType.Exception);

        public static void LogException(Exception exception, Object context) => Write(exception, LogType.Exception);
    }
}
