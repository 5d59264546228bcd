// Stand-in for the Unity engine (UnityEngine): AnimationCurve, keys joined by cubic Hermite
// segments (each key's value and tangents), held at the first and last key's value outside them.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve()
            : this(new Keyframe[0])
        {
        }

        /// <summary>A copy of the keys; setting them sorts them by time.</summary>
        public Keyframe[] keys
        {
            get => (Keyframe[])m_Keys.Clone();
            set
            {
                m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length => m_Keys.Length;

        public Keyframe this[int index] => m_Keys[index];

        /// <summary>The curve's value at time; 0 for a curve without keys.</summary>
        public float Evaluate(float time)
        {
            int count = m_Keys.Length;
            if (count == 0)
            {
                return 0f;
            }
            if (time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            if (time >= m_Keys[count - 1].time)
            {
                return m_Keys[count - 1].value;
            }
            int next = 1;
            while (m_Keys[next].time < time)
            {
                next++;
            }
            Keyframe k0 = m_Keys[next - 1];
            Keyframe k1 = m_Keys[next];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                // An infinite tangent makes a step: the value holds until the next key.
                return k0.value;
            }
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        /// <summary>
        /// Gives the key at index one tangent (in = out) from the slopes to its neighbours: weight 0
        /// takes their mean, -1 the slope from the previous key, 1 the slope to the next key. An end
        /// key takes the slope to its only neighbour.
        /// </summary>
        public void SmoothTangents(int index, float weight)
        {
            if (index < 0 || index >= m_Keys.Length)
            {
                return;
            }
            Keyframe key = m_Keys[index];
            bool hasPrevious = index > 0 && m_Keys[index - 1].time < key.time;
            bool hasNext = index + 1 < m_Keys.Length && m_Keys[index + 1].time > key.time;
            float slopeIn = hasPrevious ? (key.value - m_Keys[index - 1].value) / (key.time - m_Keys[index - 1].time) : 0f;
            float slopeOut = hasNext ? (m_Keys[index + 1].value - key.value) / (m_Keys[index + 1].time - key.time) : 0f;
            float tangent;
            if (hasPrevious && hasNext)
            {
                float w = Mathf.Clamp(weight, -1f, 1f);
                tangent = slopeIn * (1f - w) * 0.5f + slopeOut * (1f + w) * 0.5f;
            }
            else if (hasPrevious)
            {
                tangent = slopeIn;
            }
            else
            {
                tangent = slopeOut;
            }
            key.inTangent = tangent;
            key.outTangent = tangent;
            m_Keys[index] = key;
        }
    }
}
