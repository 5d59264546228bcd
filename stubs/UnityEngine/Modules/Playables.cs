// Stand-in for the Unity engine's Playables module (UnityEngine.Playables): PlayableDirector plays a
// PlayableAsset (a Timeline) on the engine clock. Play/Pause/Stop hold the state and raise played,
// paused and stopped; while playing, time moves with Time.deltaTime (or the unscaled clock) at the
// graph's speed and the asset is evaluated each frame; at the end the wrap mode holds, loops or stops.
// Evaluate applies the asset's tracks at the current time. Nothing is drawn.
// Unlike the engine's (a Behaviour), this director is a MonoBehaviour, so that the player loop runs it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused = 0,
        Playing = 1,
        Delayed = 2,
    }

    public enum DirectorWrapMode
    {
        Hold = 0,
        Loop = 1,
        None = 2,
    }

    public enum DirectorUpdateMode
    {
        DSPClock = 0,
        GameTime = 1,
        UnscaledGameTime = 2,
        Manual = 3,
    }

    /// <summary>An asset a director can play; its duration in seconds.</summary>
    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration => 0d;

        /// <summary>Applies the asset to the director's bindings at a time (the tracks of a timeline).</summary>
        internal virtual void Evaluate(PlayableDirector director, double time)
        {
        }

        /// <summary>Called when the director's graph is destroyed (Stop, end of play).</summary>
        internal virtual void PlaybackEnded(PlayableDirector director)
        {
        }
    }

    /// <summary>The director's graph: valid from Play (or an evaluation) until Stop.</summary>
    public struct PlayableGraph
    {
        private readonly PlayableDirector m_Director;

        internal PlayableGraph(PlayableDirector director)
        {
            m_Director = director;
        }

        public bool IsValid() => m_Director != null && m_Director.m_GraphBuilt;

        public bool IsPlaying() => IsValid() && m_Director.state == PlayState.Playing;

        public Playable GetRootPlayable(int index) => new Playable(m_Director);
    }

    /// <summary>The graph's root playable: its speed and whether it reached its end.</summary>
    public struct Playable
    {
        private readonly PlayableDirector m_Director;

        internal Playable(PlayableDirector director)
        {
            m_Director = director;
        }

        public bool IsDone() => m_Director != null && m_Director.m_Done;

        public void SetSpeed(double value)
        {
            if (m_Director != null)
            {
                m_Director.m_Speed = value;
            }
        }
    }

    public class PlayableDirector : MonoBehaviour
    {
        [SerializeField]
        private PlayableAsset m_PlayableAsset;

        [SerializeField]
        private bool m_PlayOnAwake = true;

        [SerializeField]
        private DirectorWrapMode m_WrapMode = DirectorWrapMode.Hold;

        [SerializeField]
        private DirectorUpdateMode m_UpdateMode = DirectorUpdateMode.GameTime;

        [SerializeField]
        private double m_InitialTime;

        private readonly Dictionary<Object, Object> m_Bindings = new Dictionary<Object, Object>();

        [NonSerialized]
        private double m_Time;

        [NonSerialized]
        private PlayState m_State = PlayState.Paused;

        [NonSerialized]
        internal bool m_GraphBuilt;

        [NonSerialized]
        internal bool m_Done;

        [NonSerialized]
        internal double m_Speed = 1d;

        [NonSerialized]
        private bool m_PlayedOnAwake;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset
        {
            get => m_PlayableAsset;
            set => m_PlayableAsset = value;
        }

        public bool playOnAwake
        {
            get => m_PlayOnAwake;
            set => m_PlayOnAwake = value;
        }

        public DirectorWrapMode extrapolationMode
        {
            get => m_WrapMode;
            set => m_WrapMode = value;
        }

        public DirectorUpdateMode timeUpdateMode
        {
            get => m_UpdateMode;
            set => m_UpdateMode = value;
        }

        public double time
        {
            get => m_Time;
            set => m_Time = value;
        }

        public double duration => m_PlayableAsset != null ? m_PlayableAsset.duration : 0d;

        public PlayState state => m_State;

        public PlayableGraph playableGraph => new PlayableGraph(this);

        public Object GetGenericBinding(Object key)
        {
            return key != null && m_Bindings.TryGetValue(key, out Object value) ? value : null;
        }

        public void SetGenericBinding(Object key, Object value)
        {
            if (key != null)
            {
                m_Bindings[key] = value;
            }
        }

        public void Play()
        {
            if (m_PlayableAsset == null)
            {
                return;
            }
            if (!m_GraphBuilt)
            {
                RebuildGraph();
            }
            m_Done = false;
            m_State = PlayState.Playing;
            Evaluate();
            played?.Invoke(this);
        }

        public void Play(PlayableAsset asset)
        {
            if (asset != m_PlayableAsset)
            {
                DestroyGraph();
                m_PlayableAsset = asset;
            }
            Play();
        }

        public void Play(PlayableAsset asset, DirectorWrapMode mode)
        {
            m_WrapMode = mode;
            Play(asset);
        }

        public void Pause()
        {
            if (m_State != PlayState.Playing)
            {
                return;
            }
            m_State = PlayState.Paused;
            paused?.Invoke(this);
        }

        public void Resume()
        {
            if (m_GraphBuilt && m_State == PlayState.Paused)
            {
                m_State = PlayState.Playing;
                played?.Invoke(this);
            }
        }

        /// <summary>Destroys the graph and puts the time back to the initial time; stopped is raised if a graph was there.</summary>
        public void Stop()
        {
            bool wasBuilt = m_GraphBuilt;
            m_State = PlayState.Paused;
            m_Time = m_InitialTime;
            DestroyGraph();
            if (wasBuilt)
            {
                stopped?.Invoke(this);
            }
        }

        /// <summary>Applies the asset at the current time.</summary>
        public void Evaluate()
        {
            if (m_PlayableAsset == null)
            {
                return;
            }
            if (!m_GraphBuilt)
            {
                RebuildGraph();
            }
            m_PlayableAsset.Evaluate(this, m_Time);
        }

        /// <summary>The engine evaluates at the end of the frame; here it evaluates at once.</summary>
        public void DeferredEvaluate() => Evaluate();

        public void RebuildGraph()
        {
            m_GraphBuilt = m_PlayableAsset != null;
            m_Done = false;
            m_Speed = 1d;
        }

        private void DestroyGraph()
        {
            if (!m_GraphBuilt)
            {
                return;
            }
            m_GraphBuilt = false;
            m_Done = false;
            m_PlayableAsset?.PlaybackEnded(this);
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake && !m_PlayedOnAwake)
            {
                m_PlayedOnAwake = true;
                Play();
            }
        }

        private void Update()
        {
            if (m_State != PlayState.Playing || !m_GraphBuilt || m_UpdateMode == DirectorUpdateMode.Manual)
            {
                return;
            }
            float delta = m_UpdateMode == DirectorUpdateMode.GameTime ? Time.deltaTime : Time.unscaledDeltaTime;
            m_Time += delta * m_Speed;
            double end = duration;
            if (m_Time < end)
            {
                Evaluate();
                return;
            }
            switch (m_WrapMode)
            {
                case DirectorWrapMode.Loop:
                    m_Time = end > 0d ? m_Time % end : 0d;
                    Evaluate();
                    break;
                case DirectorWrapMode.Hold:
                    m_Time = end;
                    Evaluate();
                    m_Done = true;
                    break;
                default:
                    m_Time = end;
                    Evaluate();
                    Stop();
                    break;
            }
        }
    }
}
