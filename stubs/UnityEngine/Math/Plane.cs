// Stand-in for the Unity engine (UnityEngine): Plane, a unit normal and the distance from the
// origin (points p on the plane have Dot(normal, p) + distance = 0).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Plane : IFormattable
    {
        private Vector3 m_Normal;
        private float m_Distance;

        /// <summary>The plane with the given normal through inPoint.</summary>
        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        public Plane(Vector3 inNormal, float d)
        {
            m_Normal = inNormal.normalized;
            m_Distance = d;
        }

        /// <summary>The plane through three points, its normal by the left-hand rule (a, b, c clockwise seen from its front).</summary>
        public Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            m_Normal = Vector3.Cross(b - a, c - a).normalized;
            m_Distance = -Vector3.Dot(m_Normal, a);
        }

        public Vector3 normal
        {
            get => m_Normal;
            set => m_Normal = value;
        }

        public float distance
        {
            get => m_Distance;
            set => m_Distance = value;
        }

        public Plane flipped => new Plane(-m_Normal, -m_Distance);

        /// <summary>
        /// Where the ray meets the plane: enter is the distance along the ray. False when the ray
        /// runs parallel to the plane (enter 0) or meets it only behind its origin (enter negative).
        /// </summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, m_Normal);
            float toPlane = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Approximately(along, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = toPlane / along;
            return enter > 0f;
        }

        public override string ToString() => ToString(null, null);
        public string ToString(string format) => ToString(format, null);

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format))
            {
                format = "F2";
            }
            formatProvider = formatProvider ?? CultureInfo.InvariantCulture.NumberFormat;
            return string.Format("(normal:{0}, distance:{1})", m_Normal.ToString(format, formatProvider), m_Distance.ToString(format, formatProvider));
        }
    }
}
