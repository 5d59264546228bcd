// Stand-in for the Unity engine (UnityEngine): AudioSource, AudioListener and AudioSettings. Nothing
// is heard. A source holds its settings and plays on the engine's unscaled clock (Time.unscaledTime):
// it counts as playing from Play until its clip's length (over its pitch) has passed, or while it loops.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        // The play state is not copied by Instantiate: a clone starts silent.
        [NonSerialized]
        private bool m_Playing;
        [NonSerialized]
        private bool m_Paused;
        [NonSerialized]
        private float m_StartTime;
        [NonSerialized]
        private float m_PausedAt;
        [NonSerialized]
        private float m_OneShotEnd = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }

        private float Elapsed => (m_Paused ? m_PausedAt : Time.unscaledTime) - m_StartTime;

        private float Duration => clip == null || pitch == 0f ? 0f : clip.length / Math.Abs(pitch);

        public bool isPlaying
        {
            get
            {
                if (Time.unscaledTime < m_OneShotEnd)
                {
                    return true;
                }
                return m_Playing && !m_Paused && (loop ? clip != null : Elapsed < Duration);
            }
        }

        /// <summary>The play position in seconds within the clip.</summary>
        public float time
        {
            get
            {
                if (!m_Playing || clip == null || Duration <= 0f)
                {
                    return 0f;
                }
                float t = Elapsed;
                t = loop ? t % Duration : Math.Min(t, Duration);
                return t * Math.Abs(pitch);
            }
            set
            {
                float now = m_Paused ? m_PausedAt : Time.unscaledTime;
                m_StartTime = now - value / (pitch == 0f ? 1f : Math.Abs(pitch));
            }
        }

        public void Play()
        {
            m_Playing = clip != null;
            m_Paused = false;
            m_StartTime = Time.unscaledTime;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_OneShotEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (m_Playing && !m_Paused)
            {
                m_Paused = true;
                m_PausedAt = Time.unscaledTime;
            }
        }

        public void UnPause()
        {
            if (m_Paused)
            {
                m_Paused = false;
                m_StartTime += Time.unscaledTime - m_PausedAt;
            }
        }

        /// <summary>Plays the clip over whatever the source plays; the source counts as playing until it ends.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                return;
            }
            m_OneShotEnd = Math.Max(m_OneShotEnd, Time.unscaledTime + clip.length / (pitch == 0f ? 1f : Math.Abs(pitch)));
        }
    }

    public class AudioListener : Behaviour
    {
        /// <summary>The master volume, 0..1.</summary>
        public static float volume { get; set; } = 1f;

        public static bool pause { get; set; }

        static AudioListener()
        {
            Player.Resetting += () =>
            {
                volume = 1f;
                pause = false;
            };
        }
    }

    /// <summary>The output of this machine's (absent) audio device: the engine's usual 48 kHz, 1024-sample buffers.</summary>
    public sealed class AudioSettings
    {
        public static int outputSampleRate => 48000;

        public static void GetDSPBufferSize(out int bufferLength, out int numBuffers)
        {
            bufferLength = 1024;
            numBuffers = 4;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Stand-in for an audio mixer asset: nothing is mixed.</summary>
    public class AudioMixer : Object
    {
    }
}
