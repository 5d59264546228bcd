// Stand-in for Frostweep Games' Voice Pro plug-in (FrostweepGames.VoicePro): CustomMicrophone, its
// platform wrapper round the engine's Microphone. Here it reads the engine stand-in's devices; there
// is no permission to ask for on this machine.
using System.Linq;
using UnityEngine;

namespace FrostweepGames.VoicePro
{
    public static class CustomMicrophone
    {
        public static string[] devices => Microphone.devices;

        public static bool HasConnectedMicrophoneDevices() => devices.Any();

        /// <summary>Nothing to ask for: no operating system asks the user here.</summary>
        public static void RequestMicrophonePermission()
        {
        }
    }
}
