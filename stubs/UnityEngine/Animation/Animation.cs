// Stand-in for the Unity engine (UnityEngine): the legacy Animation component, AnimationClip and
// AnimationState. Clips hold the curves set on them; SampleAnimation applies the Transform curves
// (local position and scale) to the object for real. Playing runs on the engine clock: a state's time
// moves with Time.time at its speed until it leaves the clip, but the pose is only set by sampling.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        private readonly List<(string path, Type type, string property, AnimationCurve curve)> m_Curves =
            new List<(string, Type, string, AnimationCurve)>();

        public bool legacy { get; set; } = true;

        /// <summary>Seconds: the last key time over all curves.</summary>
        public float length
        {
            get
            {
                float end = 0f;
                foreach (var c in m_Curves)
                {
                    if (c.curve.length > 0)
                    {
                        end = Math.Max(end, c.curve[c.curve.length - 1].time);
                    }
                }
                return end;
            }
        }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            m_Curves.RemoveAll(c => c.path == relativePath && c.type == type && c.property == propertyName);
            if (curve != null)
            {
                m_Curves.Add((relativePath, type, propertyName, curve));
            }
        }

        /// <summary>Sets the Transform properties the clip animates (localPosition/localScale .x/.y/.z) to their values at time.</summary>
        public void SampleAnimation(GameObject go, float time)
        {
            foreach (var c in m_Curves)
            {
                if (c.type != typeof(Transform))
                {
                    continue;
                }
                var target = string.IsNullOrEmpty(c.path) ? go.transform : go.transform.Find(c.path);
                if (target == null)
                {
                    continue;
                }
                string property = c.property.StartsWith("m_") ? char.ToLowerInvariant(c.property[2]) + c.property.Substring(3) : c.property;
                int dot = property.LastIndexOf('.');
                if (dot < 0)
                {
                    continue;
                }
                int axis = "xyz".IndexOf(property[dot + 1]);
                string name = property.Substring(0, dot);
                if (axis < 0)
                {
                    continue;
                }
                float value = c.curve.Evaluate(time);
                if (name == "localPosition")
                {
                    var p = target.localPosition;
                    p[axis] = value;
                    target.localPosition = p;
                }
                else if (name == "localScale")
                {
                    var s = target.localScale;
                    s[axis] = value;
                    target.localScale = s;
                }
            }
        }
    }

    public sealed class AnimationState
    {
        private float m_Time;
        private float m_StartedAt;
        private bool m_Playing;

        internal AnimationState(AnimationClip clip)
        {
            this.clip = clip;
        }

        public AnimationClip clip { get; }
        public string name => clip.name;
        public float length => clip.length;
        public float speed { get; set; } = 1f;

        /// <summary>Seconds into the clip; while playing it moves with Time.time at speed, kept within the clip.</summary>
        public float time
        {
            get
            {
                if (!m_Playing)
                {
                    return m_Time;
                }
                return Math.Max(0f, Math.Min(length, m_Time + (Time.time - m_StartedAt) * speed));
            }
            set
            {
                m_Time = value;
                m_StartedAt = Time.time;
            }
        }

        internal bool IsPlaying
        {
            get
            {
                if (!m_Playing)
                {
                    return false;
                }
                float t = m_Time + (Time.time - m_StartedAt) * speed;
                return speed > 0f ? t < length : speed < 0f ? t > 0f : true;
            }
        }

        internal void Play()
        {
            m_StartedAt = Time.time;
            m_Playing = true;
        }

        internal void Stop()
        {
            m_Playing = false;
            m_Time = 0f;
        }
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<AnimationClip, AnimationState> m_States = new Dictionary<AnimationClip, AnimationState>();

        /// <summary>The default clip.</summary>
        public AnimationClip clip { get; set; }

        /// <summary>The state of the default clip by its name, else null.</summary>
        public AnimationState this[string name] => clip != null && clip.name == name ? State(clip) : null;

        private AnimationState State(AnimationClip c)
        {
            if (!m_States.TryGetValue(c, out var state))
            {
                state = new AnimationState(c);
                m_States[c] = state;
            }
            return state;
        }

        public bool isPlaying => clip != null && State(clip).IsPlaying;

        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            State(clip).Play();
            return true;
        }

        public void Stop()
        {
            foreach (var s in m_States.Values)
            {
                s.Stop();
            }
        }
    }
}
