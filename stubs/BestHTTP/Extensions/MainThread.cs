// Stand-in for BestHTTP's delivery of callbacks on Unity's main thread: work done on worker threads
// hands its callbacks to the engine stand-in's player, which runs them at the start of the next frame.
// Callbacks queued before the player was reset are dropped, so a request or socket left over from an
// earlier run never reaches the new one.
using System;
using System.Threading;
using UnityEngine.StandIn;

namespace BestHTTP.Extensions
{
    internal static class MainThread
    {
        private static int s_Generation;

        static MainThread()
        {
            Player.Resetting += () => Interlocked.Increment(ref s_Generation);
        }

        /// <summary>The player's current run; a callback keeps the run it was queued in.</summary>
        public static int Generation => Volatile.Read(ref s_Generation);

        /// <summary>Runs the action on the main thread at the next frame, unless the player was reset since.</summary>
        public static void Post(Action action) => Post(action, Generation);

        /// <summary>Runs the action on the main thread at the next frame, unless the player was reset
        /// since the given run (the one the work was started in).</summary>
        public static void Post(Action action, int generation)
        {
            Player.Post(() =>
            {
                if (generation == Generation)
                {
                    action();
                }
            });
        }
    }
}
