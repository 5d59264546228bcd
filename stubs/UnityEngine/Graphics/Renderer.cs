// Stand-in for the Unity engine (UnityEngine): the renderer components and MeshFilter. Nothing is drawn.
// A renderer holds its materials (shared ones, and the instances that .material/.materials make on
// first use, as the engine does) and works out its world bounds from its mesh and its transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_Materials = Array.Empty<Material>();
        private readonly HashSet<Material> m_Instances = new HashSet<Material>();
        private Bounds? m_LocalBounds;

        public bool enabled { get; set; } = true;

        /// <summary>Visible while enabled on an active object: there are no cameras that cull.</summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;

        #region Materials

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = value == null ? Array.Empty<Material>() : (Material[])value.Clone();
        }

        /// <summary>The first material, made this renderer's own copy on first use.</summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    return null;
                }
                m_Materials[0] = Instance(m_Materials[0]);
                return m_Materials[0];
            }
            set => sharedMaterial = value;
        }

        /// <summary>All materials, each made this renderer's own copy on first use.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    m_Materials[i] = Instance(m_Materials[i]);
                }
                return (Material[])m_Materials.Clone();
            }
            set => sharedMaterials = value;
        }

        private Material Instance(Material shared)
        {
            if (shared == null || m_Instances.Contains(shared))
            {
                return shared;
            }
            var copy = new Material(shared) { name = shared.name + " (Instance)" };
            m_Instances.Add(copy);
            return copy;
        }

        #endregion

        #region Bounds

        /// <summary>The bounds in the renderer's own space: those set, else its geometry's.</summary>
        public Bounds localBounds
        {
            get => m_LocalBounds ?? GeometryBounds() ?? default;
            set => m_LocalBounds = value;
        }

        /// <summary>The local bounds carried to world space (the box around the eight moved corners).</summary>
        public Bounds bounds
        {
            get
            {
                var local = m_LocalBounds ?? GeometryBounds();
                if (local == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                return BoundsInWorld(local.Value, BoundsAreWorld ? Matrix4x4.identity : transform.localToWorldMatrix);
            }
        }

        /// <summary>The geometry's bounds, null when there is none.</summary>
        internal virtual Bounds? GeometryBounds() => null;

        internal virtual bool BoundsAreWorld => false;

        internal static Bounds BoundsInWorld(Bounds local, Matrix4x4 m)
        {
            var min = local.min;
            var max = local.max;
            var result = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                var corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                result.Encapsulate(m.MultiplyPoint3x4(corner));
            }
            return result;
        }

        #endregion
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds? GeometryBounds()
        {
            var filter = GetComponent<MeshFilter>();
            return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : (Bounds?)null;
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = Array.Empty<Transform>();
        public Transform rootBone { get; set; }

        internal override Bounds? GeometryBounds() => sharedMesh != null ? sharedMesh.bounds : (Bounds?)null;

        /// <summary>Copies the mesh as it stands (no bones move here, so the bind pose), scaled by the object's scale when asked.</summary>
        public void BakeMesh(Mesh mesh, bool useScale)
        {
            if (mesh == null || sharedMesh == null)
            {
                return;
            }
            if (useScale)
            {
                var s = transform.lossyScale;
                mesh.CopyFrom(sharedMesh, v => Vector3.Scale(v, s));
            }
            else
            {
                mesh.CopyFrom(sharedMesh);
            }
        }

        public void BakeMesh(Mesh mesh) => BakeMesh(mesh, false);
    }

    public class LineRenderer : Renderer
    {
        private List<Vector3> m_Positions = new List<Vector3>();

        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public int positionCount
        {
            get => m_Positions.Count;
            set
            {
                while (m_Positions.Count > value)
                {
                    m_Positions.RemoveAt(m_Positions.Count - 1);
                }
                while (m_Positions.Count < value)
                {
                    m_Positions.Add(Vector3.zero);
                }
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < m_Positions.Count)
            {
                m_Positions[index] = position;
            }
        }

        public Vector3 GetPosition(int index) => m_Positions[index];

        /// <summary>Sets the first positions; the count stays as set (positionCount).</summary>
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Count; i++)
            {
                m_Positions[i] = positions[i];
            }
        }

        internal override bool BoundsAreWorld => useWorldSpace;

        internal override Bounds? GeometryBounds()
        {
            if (m_Positions.Count == 0)
            {
                return null;
            }
            var b = new Bounds(m_Positions[0], Vector3.zero);
            foreach (var p in m_Positions)
            {
                b.Encapsulate(p);
            }
            b.Expand(Math.Max(startWidth, endWidth));
            return b;
        }
    }

    public class MeshFilter : Component
    {
        private Mesh m_Mesh;

        /// <summary>Whether m_Mesh is this filter's own copy; a clone makes its own again.</summary>
        [NonSerialized]
        private bool m_Owned;

        public Mesh sharedMesh
        {
            get => m_Mesh;
            set
            {
                m_Mesh = value;
                m_Owned = false;
            }
        }

        /// <summary>The mesh, made this filter's own copy on first use.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                    m_Owned = true;
                }
                else if (!m_Owned)
                {
                    var copy = new Mesh { name = m_Mesh.name + " Instance" };
                    copy.CopyFrom(m_Mesh);
                    m_Mesh = copy;
                    m_Owned = true;
                }
                return m_Mesh;
            }
            set => sharedMesh = value;
        }
    }
}
