// Stand-in for the Unity engine (UnityEngine): Microphone. This machine has no microphone: the
// devices are the names a host or test lists in Player.MicrophoneDevices (none by default). A
// recording is a clip of silence whose write position moves on with the frame clock.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class Microphone
    {
        private static readonly Dictionary<string, Recording> s_Recordings = new Dictionary<string, Recording>();

        static Microphone()
        {
            Player.Resetting += () => s_Recordings.Clear();
        }

        public static string[] devices => Player.MicrophoneDevices.ToArray();

        /// <summary>Starts recording into a clip of lengthSec seconds; null when the device is not there.</summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            string name = Resolve(deviceName);
            if (name == null)
            {
                Debug.LogError("Microphone: no such device " + deviceName);
                return null;
            }
            AudioClip clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            s_Recordings[name] = new Recording { Clip = clip, Loop = loop, StartTime = Time.unscaledTime };
            return clip;
        }

        public static void End(string deviceName)
        {
            string name = Resolve(deviceName);
            if (name != null)
            {
                s_Recordings.Remove(name);
            }
        }

        public static bool IsRecording(string deviceName)
        {
            string name = Resolve(deviceName);
            return name != null && s_Recordings.ContainsKey(name);
        }

        /// <summary>The sample the recording writes next; 0 when not recording.</summary>
        public static int GetPosition(string deviceName)
        {
            string name = Resolve(deviceName);
            if (name == null || !s_Recordings.TryGetValue(name, out Recording recording))
            {
                return 0;
            }
            int written = (int)((Time.unscaledTime - recording.StartTime) * recording.Clip.frequency);
            if (!recording.Loop)
            {
                return Math.Min(written, recording.Clip.samples);
            }
            return written % recording.Clip.samples;
        }

        /// <summary>0 and 0: the device takes any frequency.</summary>
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
        {
            minFreq = 0;
            maxFreq = 0;
        }

        /// <summary>A null or empty name is the first device.</summary>
        private static string Resolve(string deviceName)
        {
            List<string> all = Player.MicrophoneDevices;
            if (string.IsNullOrEmpty(deviceName))
            {
                return all.Count > 0 ? all[0] : null;
            }
            return all.Contains(deviceName) ? deviceName : null;
        }

        private class Recording
        {
            public AudioClip Clip;
            public bool Loop;
            public float StartTime;
        }
    }
}
