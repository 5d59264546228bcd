// Stand-in for Frostweep Games' Voice Pro plug-in (FrostweepGames.VoicePro): Recorder, the component
// that records the local microphone for the voice network. It records through the engine's Microphone
// (no device on this machine unless the host lists one) and sends nothing: there is no voice network.
using UnityEngine;

namespace FrostweepGames.VoicePro
{
    public class Recorder : MonoBehaviour
    {
        public static Recorder Instance { get; private set; }

        /// <summary>The level of the system's own sound, which a voice must rise above to count.</summary>
        public static float SystemAudioLevel;

        /// <summary>Whether the recorder watches for headsets plugged in or out.</summary>
        public static bool IsExternalDeviceCheck;

        /// <summary>Whether a Bluetooth headset's microphone may be used.</summary>
        public static bool IsBTEnabled;

        /// <summary>The position of the chosen microphone in CustomMicrophone.devices.</summary>
        public static int DeviceId;

        /// <summary>The listener whose output is the echo reference.</summary>
        public static AudioListener listener => FindObjectOfType<AudioListener>();

        public bool debugEcho;

        public bool recording { get; private set; }

        private string _microphone;

        private AudioClip _clip;

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            StopRecord();
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void SetMicrophone(string microphone)
        {
            bool wasRecording = recording;
            StopRecord();
            _microphone = microphone;
            DeviceId = System.Array.IndexOf(CustomMicrophone.devices, microphone);
            if (wasRecording)
            {
                StartRecord();
            }
        }

        /// <summary>Starts recording the chosen microphone (the first when none is chosen); false without one.</summary>
        public bool StartRecord()
        {
            if (recording)
            {
                return true;
            }
            if (!CustomMicrophone.HasConnectedMicrophoneDevices())
            {
                return false;
            }
            if (string.IsNullOrEmpty(_microphone) || System.Array.IndexOf(CustomMicrophone.devices, _microphone) < 0)
            {
                _microphone = CustomMicrophone.devices[0];
            }
            _clip = Microphone.Start(_microphone, true, Constants.RecordingTime, Constants.SampleRate);
            recording = _clip != null;
            return recording;
        }

        public void StopRecord()
        {
            if (!recording)
            {
                return;
            }
            Microphone.End(_microphone);
            _clip = null;
            recording = false;
        }

        /// <summary>Restarts the microphone, so that a changed setting (Bluetooth) takes effect.</summary>
        public void ResetMic()
        {
            if (recording)
            {
                StopRecord();
                StartRecord();
            }
        }
    }
}
