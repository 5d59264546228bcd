// Stand-in for Battlehub's Dispatcher (SELVEVIK_Battlehub.Dispatcher.Dispatcher): work queued from
// any thread runs on the main thread at the next frame of the engine stand-in's player loop.
// Not the real library.
using System;
using UnityEngine.StandIn;

namespace SELVEVIK_Battlehub.Dispatcher
{
    public class Dispatcher
    {
        private static readonly Dispatcher s_Current = new Dispatcher();

        public static Dispatcher Current => s_Current;

        /// <summary>Runs the action on the main thread, at the next frame.</summary>
        public void BeginInvoke(Action action)
        {
            if (action != null)
            {
                Player.Post(action);
            }
        }
    }
}
