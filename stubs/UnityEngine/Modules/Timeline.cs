// Stand-in for Unity's Timeline package (UnityEngine.Timeline): a TimelineAsset holds tracks, a track
// holds clips (start and duration). A director evaluating the timeline applies each unmuted track to
// the object bound to it (PlayableDirector.SetGenericBinding): an activation track sets its GameObject
// active while the time is inside one of its clips, and applies its post-playback state when the
// graph is destroyed; an animation track samples its infinite clip on the bound Animator's object.
// A test builds a timeline as the editor would: CreateTrack<T>, then CreateDefaultClip on the track.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineClip
    {
        public double start { get; set; }
        public double duration { get; set; } = 5d;
        public double end => start + duration;
        public string displayName { get; set; }
        public Object asset { get; set; }
        public TrackAsset parentTrack { get; internal set; }
    }

    public class TimelineAsset : PlayableAsset
    {
        [SerializeField]
        private List<TrackAsset> m_Tracks = new List<TrackAsset>();

        /// <summary>The end of the last clip of any track.</summary>
        public override double duration
        {
            get
            {
                double end = 0d;
                foreach (TrackAsset track in m_Tracks)
                {
                    foreach (TimelineClip clip in track.GetClips())
                    {
                        end = Math.Max(end, clip.end);
                    }
                }
                return end;
            }
        }

        public IEnumerable<TrackAsset> GetOutputTracks() => m_Tracks.ToList();

        public T CreateTrack<T>(TrackAsset parent, string name) where T : TrackAsset, new()
        {
            T track = CreateInstance<T>();
            track.name = name;
            track.timelineAsset = this;
            m_Tracks.Add(track);
            return track;
        }

        public T CreateTrack<T>(string name) where T : TrackAsset, new() => CreateTrack<T>(null, name);

        internal override void Evaluate(PlayableDirector director, double time)
        {
            foreach (TrackAsset track in m_Tracks.ToList())
            {
                if (track != null && !track.muted)
                {
                    track.Evaluate(director.GetGenericBinding(track), time);
                }
            }
        }

        internal override void PlaybackEnded(PlayableDirector director)
        {
            foreach (TrackAsset track in m_Tracks.ToList())
            {
                if (track != null && !track.muted)
                {
                    track.PlaybackEnded(director.GetGenericBinding(track));
                }
            }
        }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        [SerializeField]
        private bool m_Muted;

        private readonly List<TimelineClip> m_Clips = new List<TimelineClip>();

        public bool muted
        {
            get => m_Muted;
            set => m_Muted = value;
        }

        public TimelineAsset timelineAsset { get; internal set; }

        public override double duration => m_Clips.Count == 0 ? 0d : m_Clips.Max(c => c.end);

        public IEnumerable<TimelineClip> GetClips() => m_Clips.ToList();

        /// <summary>A clip after the track's last one.</summary>
        public TimelineClip CreateDefaultClip()
        {
            TimelineClip clip = new TimelineClip { start = duration, parentTrack = this };
            m_Clips.Add(clip);
            return clip;
        }

        internal virtual void Evaluate(Object binding, double time)
        {
        }

        internal virtual void PlaybackEnded(Object binding)
        {
        }

        internal bool Covers(double time) => m_Clips.Any(c => time >= c.start && time < c.end);
    }

    public class ActivationTrack : TrackAsset
    {
        public enum PostPlaybackState
        {
            Active = 0,
            Inactive = 1,
            Revert = 2,
            LeaveAsIs = 3,
        }

        [SerializeField]
        private PostPlaybackState m_PostPlaybackState = PostPlaybackState.LeaveAsIs;

        [NonSerialized]
        private bool? m_ActiveBeforePlay;

        public PostPlaybackState postPlaybackState
        {
            get => m_PostPlaybackState;
            set => m_PostPlaybackState = value;
        }

        internal override void Evaluate(Object binding, double time)
        {
            if (binding is GameObject go)
            {
                if (m_ActiveBeforePlay == null)
                {
                    m_ActiveBeforePlay = go.activeSelf;
                }
                go.SetActive(Covers(time));
            }
        }

        internal override void PlaybackEnded(Object binding)
        {
            if (binding is GameObject go && go != null)
            {
                switch (m_PostPlaybackState)
                {
                    case PostPlaybackState.Active:
                        go.SetActive(true);
                        break;
                    case PostPlaybackState.Inactive:
                        go.SetActive(false);
                        break;
                    case PostPlaybackState.Revert:
                        if (m_ActiveBeforePlay != null)
                        {
                            go.SetActive(m_ActiveBeforePlay.Value);
                        }
                        break;
                }
            }
            m_ActiveBeforePlay = null;
        }
    }

    public class AnimationTrack : TrackAsset
    {
        public AnimationClip infiniteClip { get; set; }
        public Vector3 infiniteClipOffsetPosition { get; set; }
        public Quaternion infiniteClipOffsetRotation { get; set; } = Quaternion.identity;

        public override double duration => Math.Max(base.duration, infiniteClip != null ? infiniteClip.length : 0d);

        internal override void Evaluate(Object binding, double time)
        {
            if (infiniteClip != null && binding is Animator animator && animator != null)
            {
                infiniteClip.SampleAnimation(animator.gameObject, (float)time);
            }
        }
    }

    /// <summary>The track of markers (signals): it binds nothing.</summary>
    public class MarkerTrack : TrackAsset
    {
    }
}
