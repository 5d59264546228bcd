// Stand-in for the Unity engine's player: what the engine itself would do to run a scene. The start
// (Program.Main) and the tests drive frames through this class; the project's code never names it.
// Owned by the engine core: the bodies below are filled there.
using System;

namespace UnityEngine.StandIn
{
    public static partial class Player
    {
        /// <summary>Frames run since the last Reset.</summary>
        public static int FrameCount => throw new NotImplementedException();

        /// <summary>True on the thread that runs the frames.</summary>
        public static bool IsMainThread => throw new NotImplementedException();

        /// <summary>Raised by Reset, so that each part of the stand-in clears its own state.</summary>
        public static event Action Resetting;

        /// <summary>Destroys every object, clears the scenes and the clocks: a new, empty player.</summary>
        public static void Reset() => throw new NotImplementedException();

        /// <summary>Runs one frame: Start of new behaviours, Update, coroutines, LateUpdate, end of frame, destroys.</summary>
        public static void Step() => throw new NotImplementedException();

        public static void RunFrames(int frames) => throw new NotImplementedException();

        /// <summary>Runs frames until the condition holds (true) or the bound is reached (false).</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000) => throw new NotImplementedException();

        /// <summary>Runs frames until Application.Quit or the bound (negative: none); returns the frames run.</summary>
        public static int Run(int maxFrames = -1) => throw new NotImplementedException();

        /// <summary>Queues an action to run on the main thread at the start of the next frame.</summary>
        public static void Post(Action action) => throw new NotImplementedException();

        /// <summary>Asks the player loop to end after this frame (Application.Quit).</summary>
        public static void RequestQuit() => throw new NotImplementedException();

        public static bool QuitRequested => throw new NotImplementedException();

        /// <summary>Names what a scene holds: SceneManager.LoadScene(name) destroys the old scene's objects and runs this.</summary>
        public static void RegisterScene(string name, Action build) => throw new NotImplementedException();
    }
}
