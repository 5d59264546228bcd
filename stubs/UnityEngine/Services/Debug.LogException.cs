// Stand-in for the Unity engine (UnityEngine.Debug.LogException): the exception goes to the console's
// error stream like the player's own, for the UniTask and uPromise stand-ins that report a
// handler's exception this way.
using System;

namespace UnityEngine
{
    public partial class Debug
    {
        public static void LogException(Exception exception) => Write(exception, LogType.Exception);
    }
}
