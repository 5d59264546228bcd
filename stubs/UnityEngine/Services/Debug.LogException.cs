// Stand-in for the Unity engine (UnityEngine.Debug.LogException): the exception goes to the console's
// error stream like the other messages. Added where the UniTask and uPromise stand-ins report an
// unobserved exception.
using System;

namespace UnityEngine
{
    public partial class Debug
    {
        public static void LogException(Exception exception) => Write(exception, LogType.Exception);
        public static void LogException(Exception exception, Object context) => Write(exception, LogType.Exception);
    }
}
