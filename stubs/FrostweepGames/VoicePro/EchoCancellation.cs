// Stand-in for Frostweep Games' Voice Pro plug-in (FrostweepGames.VoicePro): EchoCancellation, its
// WebRTC acoustic echo canceller. The canceller itself (adaptive filter, noise suppression, gain
// control) is native DSP that is not here: recorded audio passes through unchanged and the played
// frames are taken and dropped. What the callers rest on is kept: recorded samples, as floats in
// -1..1 or as 16-bit PCM bytes, are cut into frames of ChunkTime ms and handed back as 16-bit
// little-endian PCM.
using System;
using System.Collections.Generic;

namespace FrostweepGames.VoicePro
{
    public class EchoCancellation
    {
        public static int SampleRate = 16000;
        public static int SampleRatePlayback = 16000;
        public static int Latency;
        public static int ChunkTime = 20;
        public static int ChunkTimePlayBack = 20;
        public static int Channels = 1;
        public static int ChannelsPlayback = 1;
        public static bool echoCancellationEnableDenoise;
        public static bool echoCancellationEnableAgc;

        private readonly List<short> _recorded = new List<short>();

        private readonly int _frameSamples;

        /// <summary>Takes the frame size from the settings as they are now.</summary>
        public EchoCancellation()
        {
            _frameSamples = Math.Max(1, ChunkTime * SampleRate / 1000 * Channels);
        }

        /// <summary>A frame the speaker played (the echo reference).</summary>
        public void RegisterFramePlayed(float[] frame)
        {
        }

        /// <summary>A frame the microphone recorded, as samples in -1..1.</summary>
        public void RegisterFrameRecorded(float[] frame)
        {
            foreach (float sample in frame)
            {
                _recorded.Add((short)Math.Round(Math.Max(-1f, Math.Min(1f, sample)) * short.MaxValue));
            }
        }

        /// <summary>A frame the microphone recorded, as 16-bit little-endian PCM.</summary>
        public void RegisterFrameRecorded(byte[] frame)
        {
            for (int i = 0; i + 1 < frame.Length; i += 2)
            {
                _recorded.Add(BitConverter.ToInt16(frame, i));
            }
        }

        /// <summary>Hands each whole frame recorded so far to onFrame; a part frame waits for more.</summary>
        public void GetProcessEchoCancellationFrame(Action<byte[]> onFrame)
        {
            while (_recorded.Count >= _frameSamples)
            {
                byte[] bytes = new byte[_frameSamples * 2];
                for (int i = 0; i < _frameSamples; i++)
                {
                    bytes[i * 2] = (byte)(_recorded[i] & 0xFF);
                    bytes[i * 2 + 1] = (byte)((_recorded[i] >> 8) & 0xFF);
                }
                _recorded.RemoveRange(0, _frameSamples);
                onFrame?.Invoke(bytes);
            }
        }
    }
}
