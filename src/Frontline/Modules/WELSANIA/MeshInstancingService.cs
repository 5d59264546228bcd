using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    /// <summary>
    /// Gives the filters of an imported model that hold the same geometry one shared mesh, so each
    /// distinct shape is kept, and written to the twin file, once.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Data/Services/Mesh Instancing Service")]
    public class MeshInstancingService : ScriptableObject
    {
        /// <summary>
        /// The first mesh found of each shape stays; later filters and their colliders that show
        /// an equal copy are pointed at it.
        /// </summary>
        public void FindAndReplaceInstances(GameObject root)
        {
            var instancesByHash = new Dictionary<int, List<Mesh>>();

            foreach (var meshFilter in root.GetComponentsInChildren<MeshFilter>(true))
            {
                var mesh = meshFilter.sharedMesh;
                if (mesh == null) continue;

                var hash = GeometryHash(mesh);
                if (!instancesByHash.TryGetValue(hash, out var instances))
                {
                    instancesByHash[hash] = instances = new List<Mesh>();
                }

                var instance = instances.FirstOrDefault(candidate => candidate == mesh || SameGeometry(candidate, mesh));
                if (instance == null)
                {
                    instances.Add(mesh);
                    continue;
                }
                if (instance == mesh) continue;

                meshFilter.sharedMesh = instance;
                if (meshFilter.TryGetComponent(out MeshCollider meshCollider) && meshCollider.sharedMesh == mesh)
                {
                    meshCollider.sharedMesh = instance;
                }
            }
        }

        private static int GeometryHash(Mesh mesh)
        {
            var hash = mesh.vertexCount * 31 + mesh.subMeshCount;
            foreach (var vertex in mesh.vertices.Take(16))
            {
                hash = hash * 31 + vertex.GetHashCode();
            }
            return hash;
        }

        private static bool SameGeometry(Mesh a, Mesh b)
        {
            if (a.subMeshCount != b.subMeshCount) return false;
            if (!a.vertices.SequenceEqual(b.vertices)) return false;
            if (!(a.normals ?? new Vector3[0]).SequenceEqual(b.normals ?? new Vector3[0])) return false;
            if (!(a.uv ?? new Vector2[0]).SequenceEqual(b.uv ?? new Vector2[0])) return false;

            for (int i = 0; i < a.subMeshCount; i++)
            {
                if (!a.GetTriangles(i).SequenceEqual(b.GetTriangles(i))) return false;
            }
            return true;
        }
    }
}
