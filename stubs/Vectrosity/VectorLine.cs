// Stand-in for Vectrosity (Vectrosity): screen lines through 3D points. Nothing is drawn: a line holds
// its points (set, or made as a spline through given points), width, colour and type; Draw projects the
// points through the main camera, and Selected tests a screen point against those projected segments.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous,
        Discrete,
        Points,
    }

    public enum Joins
    {
        Fill,
        Weld,
        None,
    }

    public class VectorLine
    {
        public string name;
        public List<Vector3> points3;
        public Texture texture;
        public float lineWidth;
        public LineType lineType;
        public Joins joins;
        public Color32 color = new Color32(255, 255, 255, 255);

        private readonly List<Vector2> m_ScreenPoints = new List<Vector2>();

        public VectorLine(string name, List<Vector3> points, Texture texture, float width, LineType lineType = LineType.Discrete, Joins joins = Joins.None)
        {
            this.name = name;
            points3 = points;
            this.texture = texture;
            lineWidth = width;
            this.lineType = lineType;
            this.joins = joins;
        }

        /// <summary>Fills the points with a Catmull-Rom spline through splinePoints, of that many segments.</summary>
        public void MakeSpline(Vector3[] splinePoints, int segments, bool loop)
        {
            points3.Clear();
            int spans = loop ? splinePoints.Length : splinePoints.Length - 1;
            for (int s = 0; s <= segments; s++)
            {
                float t = (float)s / segments * spans;
                int i = Mathf.Min((int)t, spans - 1);
                points3.Add(CatmullRom(Point(splinePoints, i - 1, loop), Point(splinePoints, i, loop), Point(splinePoints, i + 1, loop), Point(splinePoints, i + 2, loop), t - i));
            }
        }

        /// <summary>Takes the points' places on screen (through the main camera) as they are now.</summary>
        public void Draw()
        {
            m_ScreenPoints.Clear();
            Camera camera = Camera.main;
            if (camera == null)
            {
                return;
            }
            foreach (Vector3 point in points3)
            {
                m_ScreenPoints.Add(camera.WorldToScreenPoint(point));
            }
        }

        public void SetColor(Color32 color) => this.color = color;

        /// <summary>True when the screen point is within half the width plus extraDistance pixels of a drawn
        /// segment; index is the segment's first point.</summary>
        public bool Selected(Vector2 p, int extraDistance, out int index)
        {
            int step = lineType == LineType.Discrete ? 2 : 1;
            float reach = lineWidth / 2f + extraDistance;
            for (int i = 0; i + 1 < m_ScreenPoints.Count; i += step)
            {
                if (DistanceToSegment(p, m_ScreenPoints[i], m_ScreenPoints[i + 1]) <= reach)
                {
                    index = i;
                    return true;
                }
            }
            index = -1;
            return false;
        }

        public static void Destroy(ref VectorLine line) => line = null;

        private static Vector3 Point(Vector3[] points, int i, bool loop) =>
            loop ? points[(i % points.Length + points.Length) % points.Length] : points[Mathf.Clamp(i, 0, points.Length - 1)];

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u) =>
            0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));

        private static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude) : 0f;
            return Vector2.Distance(p, a + ab * t);
        }
    }
}
