// Stand-in for the Unity engine (UnityEngine): Mesh. Nothing is uploaded or drawn; the mesh holds its
// vertex arrays and per-submesh index lists, and works out its bounds and normals for real.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum MeshTopology
    {
        Triangles = 0,
        Quads = 2,
        Lines = 3,
        LineStrip = 4,
        Points = 5,
    }

    public sealed class Mesh : Object
    {
        private class SubMesh
        {
            public int[] Indices = Array.Empty<int>();
            public MeshTopology Topology = MeshTopology.Triangles;
        }

        private Vector3[] m_Vertices = Array.Empty<Vector3>();
        private Vector3[] m_Normals = Array.Empty<Vector3>();
        private Vector4[] m_Tangents = Array.Empty<Vector4>();
        private Vector2[] m_Uv = Array.Empty<Vector2>();
        private Vector2[] m_Uv2 = Array.Empty<Vector2>();
        private Color[] m_Colors = Array.Empty<Color>();
        private readonly List<SubMesh> m_SubMeshes = new List<SubMesh> { new SubMesh() };

        public Bounds bounds { get; set; }
        public IndexFormat indexFormat { get; set; } = IndexFormat.UInt16;
        public int vertexCount => m_Vertices.Length;

        #region Vertex arrays

        /// <summary>A new vertex count drops the other vertex arrays, which no longer fit; the bounds are recalculated.</summary>
        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set
            {
                var v = value ?? Array.Empty<Vector3>();
                if (v.Length != m_Vertices.Length)
                {
                    m_Normals = Array.Empty<Vector3>();
                    m_Tangents = Array.Empty<Vector4>();
                    m_Uv = Array.Empty<Vector2>();
                    m_Uv2 = Array.Empty<Vector2>();
                    m_Colors = Array.Empty<Color>();
                }
                m_Vertices = (Vector3[])v.Clone();
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get => (Vector3[])m_Normals.Clone();
            set => m_Normals = Checked(value, m_Normals, "normals");
        }

        public Vector4[] tangents
        {
            get => (Vector4[])m_Tangents.Clone();
            set => m_Tangents = Checked(value, m_Tangents, "tangents");
        }

        public Vector2[] uv
        {
            get => (Vector2[])m_Uv.Clone();
            set => m_Uv = Checked(value, m_Uv, "uv");
        }

        public Vector2[] uv2
        {
            get => (Vector2[])m_Uv2.Clone();
            set => m_Uv2 = Checked(value, m_Uv2, "uv2");
        }

        public Color[] colors
        {
            get => (Color[])m_Colors.Clone();
            set => m_Colors = Checked(value, m_Colors, "colors");
        }

        /// <summary>An attribute array must be empty or hold one entry per vertex; otherwise it is refused with an error, as in the engine.</summary>
        private T[] Checked<T>(T[] value, T[] current, string what)
        {
            if (value == null || value.Length == 0)
            {
                return Array.Empty<T>();
            }
            if (value.Length != m_Vertices.Length)
            {
                Debug.LogError($"Mesh.{what} is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                return current;
            }
            return (T[])value.Clone();
        }

        public void SetColors(List<Color> inColors) => colors = inColors?.ToArray();

        #endregion

        #region Submeshes

        public int subMeshCount
        {
            get => m_SubMeshes.Count;
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException("subMeshCount can't be negative");
                }
                while (m_SubMeshes.Count > value)
                {
                    m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
                }
                while (m_SubMeshes.Count < value)
                {
                    m_SubMeshes.Add(new SubMesh());
                }
            }
        }

        /// <summary>The triangles of every triangle submesh, one after the other.</summary>
        public int[] triangles
        {
            get => m_SubMeshes.Where(s => s.Topology == MeshTopology.Triangles).SelectMany(s => s.Indices).ToArray();
            set
            {
                subMeshCount = 1;
                SetIndices(value, MeshTopology.Triangles, 0);
            }
        }

        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds = true) =>
            SetIndices(triangles, MeshTopology.Triangles, submesh, calculateBounds);

        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds = true) =>
            SetTriangles(triangles?.ToArray(), submesh, calculateBounds);

        public int[] GetTriangles(int submesh) =>
            CheckSubMesh(submesh).Topology == MeshTopology.Triangles ? (int[])m_SubMeshes[submesh].Indices.Clone() : Array.Empty<int>();

        /// <summary>Sets a submesh's indices; an index outside the vertex array is refused with an error, as in the engine.</summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds = true, int baseVertex = 0)
        {
            var sub = CheckSubMesh(submesh);
            var list = indices ?? Array.Empty<int>();
            if (list.Any(i => i < 0 || i >= m_Vertices.Length))
            {
                Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                return;
            }
            if (topology == MeshTopology.Triangles && list.Length % 3 != 0)
            {
                Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                return;
            }
            sub.Indices = (int[])list.Clone();
            sub.Topology = topology;
            if (calculateBounds)
            {
                RecalculateBounds();
            }
        }

        public int[] GetIndices(int submesh, bool applyBaseVertex = true) => (int[])CheckSubMesh(submesh).Indices.Clone();

        public MeshTopology GetTopology(int submesh) => CheckSubMesh(submesh).Topology;

        /// <summary>The submesh's index range in the mesh's index buffer and the span of vertices it uses.</summary>
        public SubMeshDescriptor GetSubMesh(int index)
        {
            var sub = CheckSubMesh(index);
            int start = m_SubMeshes.Take(index).Sum(s => s.Indices.Length);
            int first = sub.Indices.Length == 0 ? 0 : sub.Indices.Min();
            int count = sub.Indices.Length == 0 ? 0 : sub.Indices.Max() - first + 1;
            return new SubMeshDescriptor(start, sub.Indices.Length, sub.Topology)
            {
                firstVertex = first,
                vertexCount = count,
                bounds = BoundsOf(sub.Indices.Select(i => m_Vertices[i])),
            };
        }

        private SubMesh CheckSubMesh(int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count)
            {
                throw new IndexOutOfRangeException($"Specified sub mesh ({submesh}) is out of range. Must be greater or equal to 0 and less than subMeshCount ({m_SubMeshes.Count}).");
            }
            return m_SubMeshes[submesh];
        }

        #endregion

        #region Recalculation

        public void RecalculateBounds() => bounds = BoundsOf(m_Vertices);

        private static Bounds BoundsOf(IEnumerable<Vector3> points)
        {
            bool any = false;
            Vector3 min = default, max = default;
            foreach (var p in points)
            {
                if (!any)
                {
                    min = max = p;
                    any = true;
                    continue;
                }
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            var b = new Bounds();
            b.SetMinMax(min, max);
            return b;
        }

        /// <summary>Each vertex normal is the normalized sum of the (area-weighted) normals of the triangles that use it.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            foreach (var sub in m_SubMeshes.Where(s => s.Topology == MeshTopology.Triangles))
            {
                var t = sub.Indices;
                for (int i = 0; i + 2 < t.Length; i += 3)
                {
                    var face = Vector3.Cross(m_Vertices[t[i + 1]] - m_Vertices[t[i]], m_Vertices[t[i + 2]] - m_Vertices[t[i]]);
                    n[t[i]] += face;
                    n[t[i + 1]] += face;
                    n[t[i + 2]] += face;
                }
            }
            for (int i = 0; i < n.Length; i++)
            {
                n[i] = n[i].normalized;
            }
            m_Normals = n;
        }

        #endregion

        public void Clear(bool keepVertexLayout = true)
        {
            m_Vertices = Array.Empty<Vector3>();
            m_Normals = Array.Empty<Vector3>();
            m_Tangents = Array.Empty<Vector4>();
            m_Uv = Array.Empty<Vector2>();
            m_Uv2 = Array.Empty<Vector2>();
            m_Colors = Array.Empty<Color>();
            foreach (var sub in m_SubMeshes)
            {
                sub.Indices = Array.Empty<int>();
            }
            bounds = default;
        }

        /// <summary>Makes this mesh a copy of src (arrays, submeshes, bounds), each vertex mapped by map when given.</summary>
        internal void CopyFrom(Mesh src, Func<Vector3, Vector3> map = null)
        {
            m_Vertices = map == null ? (Vector3[])src.m_Vertices.Clone() : src.m_Vertices.Select(map).ToArray();
            m_Normals = (Vector3[])src.m_Normals.Clone();
            m_Tangents = (Vector4[])src.m_Tangents.Clone();
            m_Uv = (Vector2[])src.m_Uv.Clone();
            m_Uv2 = (Vector2[])src.m_Uv2.Clone();
            m_Colors = (Color[])src.m_Colors.Clone();
            m_SubMeshes.Clear();
            m_SubMeshes.AddRange(src.m_SubMeshes.Select(sm => new SubMesh { Indices = (int[])sm.Indices.Clone(), Topology = sm.Topology }));
            indexFormat = src.indexFormat;
            if (map == null)
            {
                bounds = src.bounds;
            }
            else
            {
                RecalculateBounds();
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum IndexFormat
    {
        UInt16 = 0,
        UInt32 = 1,
    }

    public struct SubMeshDescriptor
    {
        public SubMeshDescriptor(int indexStart, int indexCount, MeshTopology topology = MeshTopology.Triangles)
        {
            this.indexStart = indexStart;
            this.indexCount = indexCount;
            this.topology = topology;
            baseVertex = 0;
            firstVertex = 0;
            vertexCount = 0;
            bounds = default;
        }

        public int indexStart { get; set; }
        public int indexCount { get; set; }
        public MeshTopology topology { get; set; }
        public int baseVertex { get; set; }
        public int firstVertex { get; set; }
        public int vertexCount { get; set; }
        public Bounds bounds { get; set; }
    }
}
