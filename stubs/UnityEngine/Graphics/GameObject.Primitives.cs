// Stand-in for the Unity engine (UnityEngine): GameObject.CreatePrimitive. A primitive is an object of
// the primitive's name with a MeshFilter, a MeshRenderer and the engine's collider for the shape. Its
// mesh is the eight corners of the shape's box (the engine's sizes: a unit cube and sphere, a
// cylinder and capsule two units tall, a ten-unit plane, a unit quad), so bounds and ray casts match.
namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5,
    }

    public sealed partial class GameObject
    {
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var gameObject = new GameObject(type.ToString());
            Vector3 size = PrimitiveSize(type);

            var mesh = new Mesh { name = type.ToString() };
            Vector3 half = size * 0.5f;
            var corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                corners[i] = new Vector3((i & 1) == 0 ? -half.x : half.x,
                    (i & 2) == 0 ? -half.y : half.y,
                    (i & 4) == 0 ? -half.z : half.z);
            }
            mesh.vertices = corners;
            mesh.RecalculateBounds();

            gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
            gameObject.AddComponent<MeshRenderer>();

            switch (type)
            {
                case PrimitiveType.Sphere:
                    gameObject.AddComponent<SphereCollider>();
                    break;
                case PrimitiveType.Cube:
                    gameObject.AddComponent<BoxCollider>();
                    break;
                case PrimitiveType.Capsule:
                case PrimitiveType.Cylinder:
                    gameObject.AddComponent<BoxCollider>().size = size;
                    break;
                default:
                    gameObject.AddComponent<MeshCollider>();
                    break;
            }
            return gameObject;
        }

        private static Vector3 PrimitiveSize(PrimitiveType type)
        {
            switch (type)
            {
                case PrimitiveType.Capsule:
                case PrimitiveType.Cylinder:
                    return new Vector3(1f, 2f, 1f);
                case PrimitiveType.Plane:
                    return new Vector3(10f, 0f, 10f);
                case PrimitiveType.Quad:
                    return new Vector3(1f, 1f, 0f);
                default:
                    return Vector3.one;
            }
        }
    }
}
