// Stand-in for the Unity engine's player: what the engine itself would do to run a scene. The start
// (Program.Main) and the tests drive frames through this class; the project's code never names it.
using System;

namespace UnityEngine.StandIn
{
    public static partial class Player
    {
    }
}
