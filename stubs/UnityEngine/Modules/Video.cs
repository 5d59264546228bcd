// Stand-in for the Unity engine's Video module (UnityEngine.Video): nothing is decoded or shown. A
// VideoPlayer plays a VideoClip, or the clip a test registered for a URL (VideoPlayer.StandInUrls);
// a URL nobody registered fails to prepare (errorReceived). Prepare completes on the next frame the
// player runs (it needs its object active); Play prepares first, raises started, then time moves with
// Time.deltaTime at playbackSpeed and loopPointReached is raised at the clip's end (looping or
// stopping). The texture is a blank one of the clip's size.
// Unlike the engine's (a Behaviour), this player is a MonoBehaviour, so that the player loop runs it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1,
    }

    public enum VideoRenderMode
    {
        CameraFarPlane = 0,
        CameraNearPlane = 1,
        RenderTexture = 2,
        MaterialOverride = 3,
        APIOnly = 4,
    }

    /// <summary>A video asset: its length and frame size (set by whoever makes it: the test).</summary>
    public sealed class VideoClip : Object
    {
        public double length { get; set; }
        public uint width { get; set; } = 1920;
        public uint height { get; set; } = 1080;
        public double frameRate { get; set; } = 30d;
        public ulong frameCount => (ulong)Math.Round(length * frameRate);
    }

    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        /// <summary>The clips the stand-in "finds" at URLs; the test registers them.</summary>
        public static readonly Dictionary<string, VideoClip> StandInUrls = new Dictionary<string, VideoClip>();

        static VideoPlayer()
        {
            StandIn.Player.Resetting += () => StandInUrls.Clear();
        }

        [SerializeField]
        private VideoSource m_Source = VideoSource.VideoClip;

        [SerializeField]
        private string m_Url = "";

        [SerializeField]
        private VideoClip m_Clip;

        [SerializeField]
        private bool m_PlayOnAwake = true;

        [NonSerialized]
        private VideoClip m_Media;

        [NonSerialized]
        private bool m_Preparing;

        [NonSerialized]
        private bool m_Prepared;

        [NonSerialized]
        private bool m_Playing;

        [NonSerialized]
        private bool m_Paused;

        [NonSerialized]
        private bool m_PlayWhenPrepared;

        [NonSerialized]
        private bool m_StartedSent;

        [NonSerialized]
        private double m_Time;

        [NonSerialized]
        private Texture m_Texture;

        private readonly Dictionary<ushort, float> m_Volumes = new Dictionary<ushort, float>();
        private readonly Dictionary<ushort, bool> m_Mutes = new Dictionary<ushort, bool>();

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event EventHandler seekCompleted;
        public event ErrorEventHandler errorReceived;

        public VideoSource source
        {
            get => m_Source;
            set => m_Source = value;
        }

        public string url
        {
            get => m_Url;
            set
            {
                m_Url = value;
                Unprepare();
            }
        }

        public VideoClip clip
        {
            get => m_Clip;
            set
            {
                m_Clip = value;
                Unprepare();
            }
        }

        public bool playOnAwake
        {
            get => m_PlayOnAwake;
            set => m_PlayOnAwake = value;
        }

        public bool isLooping { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.MaterialOverride;
        public RenderTexture targetTexture { get; set; }

        public bool isPlaying => m_Playing && !m_Paused;
        public bool isPaused => m_Paused;

        public double length => m_Media != null ? m_Media.length : 0d;
        public uint width => m_Media != null ? m_Media.width : 0u;
        public uint height => m_Media != null ? m_Media.height : 0u;
        public double frameRate => m_Media != null ? m_Media.frameRate : 0d;
        public ulong frameCount => m_Media != null ? m_Media.frameCount : 0ul;

        /// <summary>A blank texture of the video's size once prepared.</summary>
        public Texture texture => m_Texture;

        public double time
        {
            get => m_Time;
            set
            {
                m_Time = Math.Max(0d, length > 0d ? Math.Min(value, length) : value);
                seekCompleted?.Invoke(this);
            }
        }

        public long frame
        {
            get => frameRate > 0d ? (long)Math.Floor(m_Time * frameRate) : -1;
            set => time = frameRate > 0d ? value / frameRate : 0d;
        }

        public void Prepare()
        {
            if (!m_Prepared)
            {
                m_Preparing = true;
            }
        }

        public void Play()
        {
            m_Paused = false;
            if (!m_Prepared)
            {
                m_PlayWhenPrepared = true;
                Prepare();
                return;
            }
            m_Playing = true;
        }

        public void Pause()
        {
            if (!m_Prepared)
            {
                m_PlayWhenPrepared = false;
                Prepare();
                return;
            }
            m_Playing = true;
            m_Paused = true;
        }

        /// <summary>Stops and releases the media: the next Play prepares again from the start.</summary>
        public void Stop()
        {
            Unprepare();
            m_Time = 0d;
        }

        public void SetDirectAudioVolume(ushort trackIndex, float volume) => m_Volumes[trackIndex] = Mathf.Clamp01(volume);

        public float GetDirectAudioVolume(ushort trackIndex) => m_Volumes.TryGetValue(trackIndex, out float v) ? v : 1f;

        public void SetDirectAudioMute(ushort trackIndex, bool mute) => m_Mutes[trackIndex] = mute;

        public bool GetDirectAudioMute(ushort trackIndex) => m_Mutes.TryGetValue(trackIndex, out bool m) && m;

        private void Unprepare()
        {
            m_Preparing = false;
            m_Prepared = false;
            m_Playing = false;
            m_Paused = false;
            m_PlayWhenPrepared = false;
            m_StartedSent = false;
            m_Media = null;
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake && (m_Source == VideoSource.Url ? !string.IsNullOrEmpty(m_Url) : m_Clip != null))
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Unprepare();
        }

        private void Update()
        {
            if (m_Preparing)
            {
                m_Preparing = false;
                FinishPrepare();
                return;
            }
            if (!m_Playing || m_Paused)
            {
                return;
            }
            if (!m_StartedSent)
            {
                m_StartedSent = true;
                started?.Invoke(this);
                return;
            }
            m_Time += Time.deltaTime * playbackSpeed;
            if (m_Time < length)
            {
                return;
            }
            if (isLooping)
            {
                m_Time = length > 0d ? m_Time % length : 0d;
                loopPointReached?.Invoke(this);
            }
            else
            {
                m_Time = length;
                m_Playing = false;
                loopPointReached?.Invoke(this);
            }
        }

        private void FinishPrepare()
        {
            VideoClip media = m_Source == VideoSource.Url
                ? (m_Url != null && StandInUrls.TryGetValue(m_Url, out VideoClip found) ? found : null)
                : m_Clip;
            if (media == null)
            {
                m_PlayWhenPrepared = false;
                errorReceived?.Invoke(this, m_Source == VideoSource.Url ? "Cannot read file." : "No video clip.");
                return;
            }
            m_Media = media;
            m_Prepared = true;
            if (m_Texture == null || m_Texture.width != (int)media.width || m_Texture.height != (int)media.height)
            {
                m_Texture = new Texture2D((int)media.width, (int)media.height);
            }
            prepareCompleted?.Invoke(this);
            if (m_PlayWhenPrepared && m_Prepared)
            {
                m_PlayWhenPrepared = false;
                m_Playing = true;
            }
        }
    }
}
