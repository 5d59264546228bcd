// Stand-in for the Unity engine (UnityEngine.Diagnostics): the deliberate crash of a debug menu.
// The player has no native side to crash, so the process ends at once, as a crash would end it.
using System;

namespace UnityEngine.Diagnostics
{
    public enum ForcedCrashCategory
    {
        AccessViolation = 0,
        FatalError = 1,
        Abort = 2,
        PureVirtualFunction = 3,
        MonoAbort = 4
    }

    public static class Utils
    {
        public static void ForceCrash(ForcedCrashCategory crashCategory)
        {
            Environment.FailFast("UnityEngine.Diagnostics.Utils.ForceCrash(" + crashCategory + ")");
        }
    }
}
