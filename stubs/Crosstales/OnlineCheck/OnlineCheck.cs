// Stand-in for Crosstales OnlineCheck's check of the internet connection. It asks no server: the
// answer is a setting, online unless a test (or FRONTLINE_ONLINE=false) says otherwise; a reset of the
// engine stand-in's player brings the setting back and drops the listeners, as a new start. Refresh
// raises OnOnlineStatusChange when the answer changed since the last check, then OnOnlineCheckComplete.
using System;

namespace Crosstales.OnlineCheck
{
    public static class OnlineCheck
    {
        private static bool? s_LastAnswer;

        static OnlineCheck()
        {
            UnityEngine.StandIn.Player.Resetting += () =>
            {
                s_LastAnswer = null;
                Online = OnlineFromSettings();
                OnOnlineStatusChange = null;
                OnOnlineCheckComplete = null;
            };
        }

        /// <summary>The answer the checks give (setting FRONTLINE_ONLINE).</summary>
        public static bool Online { get; set; } = OnlineFromSettings();

        public static event Action<bool> OnOnlineStatusChange;

        public static event Action<bool> OnOnlineCheckComplete;

        private static bool OnlineFromSettings()
        {
            return !string.Equals(Environment.GetEnvironmentVariable("FRONTLINE_ONLINE"), "false", StringComparison.OrdinalIgnoreCase);
        }

        public static void Refresh()
        {
            bool answer = Online;
            bool changed = s_LastAnswer != answer;
            s_LastAnswer = answer;
            if (changed)
            {
                OnOnlineStatusChange?.Invoke(answer);
            }
            OnOnlineCheckComplete?.Invoke(answer);
        }
    }
}
