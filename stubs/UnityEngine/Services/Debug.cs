// Stand-in for the Unity engine (UnityEngine.Debug): messages go to the console (warnings and errors
// to its error stream) and, on the main thread, to Application.logMessageReceived. Nothing is drawn.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void Log(object message, Object context) => Write(message, LogType.Log);
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogWarning(object message, Object context) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogError(object message, Object context) => Write(message, LogType.Error);

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }

        /// <summary>Also for the player's own messages (a script's exception...).</summary>
        internal static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Log)
            {
                Console.Out.WriteLine(text);
            }
            else
            {
                Console.Error.WriteLine(type + ": " + text);
            }

            if (Application.HasLogHandlers && Player.IsMainThread)
            {
                Application.RaiseLog(text, new System.Diagnostics.StackTrace(2, true).ToString(), type);
            }
        }
    }
}
