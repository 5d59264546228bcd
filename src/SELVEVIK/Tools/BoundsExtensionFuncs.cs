using System.Collections.Generic;
using UnityEngine;

namespace SELVEVIK.Tools
{
    /// <summary>
    /// Size and position checks on objects, bounds and points, as extension methods.
    /// </summary>
    public static class BoundsExtensionFuncs
    {
        /// <summary>
        /// The bounds around the object's renderers, children included.
        /// </summary>
        public static Bounds GetObjectFullSize(this Transform transform) => Functions.GetObjectFullSize(transform);

        /// <summary>
        /// The bounds around the object's renderers, children included.
        /// </summary>
        public static Bounds GetMaxBounds(this GameObject gameObject) => Functions.GetMaxBounds(gameObject);

        /// <summary>
        /// The bounds around all the objects' renderers, children included.
        /// </summary>
        public static Bounds GetObjectsFullSize(this List<GameObject> gameObjects) => Functions.GetObjectsFullSize(gameObjects);

        /// <summary>
        /// The space the bounds take: the product of their size's components.
        /// </summary>
        public static float Volume(this Bounds bounds) => bounds.size.x * bounds.size.y * bounds.size.z;

        /// <summary>
        /// False when the bounds' center or size holds a value that is not a number or infinite.
        /// </summary>
        public static bool IsValid(this Bounds bounds) => bounds.center.IsValidVector() && bounds.size.IsValidVector();

        /// <summary>
        /// False when a component is not a number or infinite.
        /// </summary>
        public static bool IsValidVector(this Vector3 vector)
        {
            return !float.IsNaN(vector.x) && !float.IsNaN(vector.y) && !float.IsNaN(vector.z)
                && !float.IsInfinity(vector.x) && !float.IsInfinity(vector.y) && !float.IsInfinity(vector.z);
        }

        /// <summary>
        /// The point turned by the rotation around the pivot.
        /// </summary>
        public static Vector3 RotateAround(this Vector3 point, Vector3 pivot, Quaternion rotation) => pivot + rotation * (point - pivot);
    }
}
