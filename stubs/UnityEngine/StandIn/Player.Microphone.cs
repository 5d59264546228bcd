// Stand-in for the Unity engine's player: the microphones this machine would have. None unless a
// host or test lists them; emptied on Reset.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static partial class Player
    {
        /// <summary>The names Microphone.devices reports.</summary>
        public static List<string> MicrophoneDevices { get; } = new List<string>();

        private static readonly bool microphonesHooked = HookMicrophones();

        private static bool HookMicrophones()
        {
            Resetting += () => MicrophoneDevices.Clear();
            return true;
        }
    }
}
