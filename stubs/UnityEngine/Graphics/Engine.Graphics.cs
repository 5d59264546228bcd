// Stand-in for the Unity engine (UnityEngine): the few members of Debug, Screen and UnityException that
// the graphics stand-ins call, written here until the stand-in that owns those classes brings them
// (the lead drops this file then). Debug writes to the console; the screen is 1920 x 1080.
using System;

namespace UnityEngine
{
    public partial class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public sealed partial class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public partial class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
