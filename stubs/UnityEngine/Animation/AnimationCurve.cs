// Stand-in for the Unity engine (UnityEngine): AnimationCurve and Keyframe, evaluated for real as a
// cubic Hermite spline through the keys (held at the end values outside the keys' time range).
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    public class AnimationCurve
    {
        private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>The keys, kept in time order.</summary>
        public Keyframe[] keys
        {
            get => (Keyframe[])m_Keys.Clone();
            set => m_Keys = (value ?? Array.Empty<Keyframe>()).OrderBy(k => k.time).ToArray();
        }

        public int length => m_Keys.Length;

        public Keyframe this[int index] => m_Keys[index];

        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0)
            {
                return 0f;
            }
            if (time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            var last = m_Keys[m_Keys.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 0;
            while (m_Keys[i + 1].time < time)
            {
                i++;
            }
            var a = m_Keys[i];
            var b = m_Keys[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f)
            {
                return b.value;
            }
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }

        /// <summary>
        /// Gives key index one tangent from its neighbours' slopes: weight 0 is their plain average,
        /// -1 and 1 lean fully on the incoming and outgoing slope. An end key takes its one slope.
        /// </summary>
        public void SmoothTangents(int index, float weight)
        {
            if (index < 0 || index >= m_Keys.Length || m_Keys.Length < 2)
            {
                return;
            }
            float? before = index > 0 ? Slope(m_Keys[index - 1], m_Keys[index]) : (float?)null;
            float? after = index < m_Keys.Length - 1 ? Slope(m_Keys[index], m_Keys[index + 1]) : (float?)null;
            float tangent = before.HasValue && after.HasValue
                ? (1f - weight) * 0.5f * before.Value + (1f + weight) * 0.5f * after.Value
                : before ?? after.Value;
            m_Keys[index].inTangent = tangent;
            m_Keys[index].outTangent = tangent;
        }

        private static float Slope(Keyframe a, Keyframe b) => b.time - a.time == 0f ? 0f : (b.value - a.value) / (b.time - a.time);
    }
}
