// Stand-in for the Unity engine (UnityEngine.Time): the frame clock. Each frame of the player adds a
// fixed step (1/60 s) so that runs repeat; realtimeSinceStartup is the real clock since the reset.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The frame step of the stand-in player.</summary>
        internal const float FrameStep = 1f / 60f;

        private static readonly Stopwatch s_RealClock = Stopwatch.StartNew();
        private static double s_Time;
        private static double s_UnscaledTime;
        private static double s_LevelLoadTime;
        private static float s_TimeScale = 1f;

        public static float time => (float)s_Time;

        public static float deltaTime { get; private set; }

        public static float unscaledTime => (float)s_UnscaledTime;

        public static float unscaledDeltaTime { get; private set; }

        public static float timeScale
        {
            get => s_TimeScale;
            set => s_TimeScale = value < 0f ? 0f : value;
        }

        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup => (float)s_RealClock.Elapsed.TotalSeconds;

        public static double realtimeSinceStartupAsDouble => s_RealClock.Elapsed.TotalSeconds;

        public static double timeSinceLevelLoadAsDouble => s_Time - s_LevelLoadTime;

        /// <summary>Starts a frame: the clocks go on by one step.</summary>
        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = FrameStep;
            deltaTime = FrameStep * s_TimeScale;
            s_UnscaledTime += unscaledDeltaTime;
            s_Time += deltaTime;
        }

        /// <summary>A scene was loaded alone: timeSinceLevelLoad starts again.</summary>
        internal static void LevelLoaded() => s_LevelLoadTime = s_Time;

        internal static void Reset()
        {
            s_RealClock.Restart();
            s_Time = s_UnscaledTime = s_LevelLoadTime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            s_TimeScale = 1f;
            frameCount = 0;
        }
    }
}
