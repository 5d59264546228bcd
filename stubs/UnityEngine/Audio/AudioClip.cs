// Stand-in for the Unity engine (UnityEngine): AudioClip, a real buffer of interleaved float samples.
// Nothing is played or decoded; a streamed clip keeps its reader callbacks but no audio thread calls them.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);

        public delegate void PCMSetPositionCallback(int position);

        private float[] m_Data = Array.Empty<float>();
        private PCMReaderCallback m_Reader;
        private PCMSetPositionCallback m_SetPosition;

        private AudioClip()
        {
        }

        /// <summary>Samples per channel.</summary>
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        /// <summary>Seconds.</summary>
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            Create(name, lengthSamples, channels, frequency, stream, null, null);

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback) =>
            Create(name, lengthSamples, channels, frequency, stream, pcmreadercallback, null);

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream,
            PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
        {
            if (name == null)
            {
                throw new NullReferenceException();
            }
            if (lengthSamples <= 0)
            {
                throw new ArgumentException("Length of created clip must be larger than 0");
            }
            if (channels <= 0)
            {
                throw new ArgumentException("Number of channels in created clip must be greater than 0");
            }
            if (frequency <= 0)
            {
                throw new ArgumentException("Frequency in created clip must be greater than 0");
            }
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                m_Data = new float[lengthSamples * channels],
                m_Reader = pcmreadercallback,
                m_SetPosition = pcmsetpositioncallback,
            };
        }

        /// <summary>Fills data with the interleaved samples from offsetSamples (per channel) on, wrapping round the clip's end.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null || m_Data.Length == 0)
            {
                return false;
            }
            int start = offsetSamples * channels;
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = m_Data[((start + i) % m_Data.Length + m_Data.Length) % m_Data.Length];
            }
            return true;
        }

        /// <summary>Writes the interleaved samples from offsetSamples (per channel) on, wrapping round the clip's end.</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null || m_Data.Length == 0)
            {
                return false;
            }
            int start = offsetSamples * channels;
            for (int i = 0; i < data.Length; i++)
            {
                m_Data[((start + i) % m_Data.Length + m_Data.Length) % m_Data.Length] = data[i];
            }
            return true;
        }
    }
}
