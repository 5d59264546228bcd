// Stand-in for the Unity engine (UnityEngine): colliders. Nothing is simulated. A collider holds its
// shape and works out its world bounds (an axis-aligned box) from the shape and its transform; the
// Physics queries test against those boxes.
using System;

namespace UnityEngine
{
    [Flags]
    public enum MeshColliderCookingOptions
    {
        None = 0,
        CookForFasterSimulation = 2,
        EnableMeshCleaning = 4,
        WeldColocatedVertices = 8,
        UseFastMidphase = 16,
    }

    public class PhysicMaterial : Object
    {
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        public PhysicMaterial sharedMaterial { get; set; }

        /// <summary>The shape's box in the collider's own space; null when it has no shape.</summary>
        internal virtual Bounds? LocalShape() => null;

        /// <summary>The world-space box around the shape (zero-sized at the object when it has none).</summary>
        public Bounds bounds => WorldBounds();

        internal virtual Bounds WorldBounds()
        {
            var local = LocalShape();
            return local == null
                ? new Bounds(transform.position, Vector3.zero)
                : Renderer.BoundsInWorld(local.Value, transform.localToWorldMatrix);
        }

        /// <summary>Whether the collider takes part in queries: enabled on an active object.</summary>
        internal bool IsLive => enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds? LocalShape() => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Bounds? LocalShape() => new Bounds(center, Vector3.one * (radius * 2f));

        /// <summary>A sphere stays round under scale: the largest scale axis sets its world radius.</summary>
        internal override Bounds WorldBounds()
        {
            var s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return new Bounds(transform.TransformPoint(center), Vector3.one * (r * 2f));
        }
    }

    public class MeshCollider : Collider
    {
        private Mesh m_Mesh;
        private bool m_MeshSet;

        /// <summary>The mesh set, else (as when the engine adds the collider) the object's MeshFilter mesh.</summary>
        public Mesh sharedMesh
        {
            get
            {
                if (!m_MeshSet)
                {
                    var filter = GetComponent<MeshFilter>();
                    return filter != null ? filter.sharedMesh : null;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_MeshSet = true;
            }
        }

        public bool convex { get; set; }
        public MeshColliderCookingOptions cookingOptions { get; set; } =
            MeshColliderCookingOptions.CookForFasterSimulation | MeshColliderCookingOptions.EnableMeshCleaning |
            MeshColliderCookingOptions.WeldColocatedVertices | MeshColliderCookingOptions.UseFastMidphase;

        internal override Bounds? LocalShape() => sharedMesh != null ? sharedMesh.bounds : (Bounds?)null;
    }
}
