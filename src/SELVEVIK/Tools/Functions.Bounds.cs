using System.Collections.Generic;
using UnityEngine;

namespace SELVEVIK.Tools
{
    public partial class Functions
    {
        /// <summary>
        /// The bounds around all the given objects' renderers, children included. Objects without
        /// renderers add nothing; with none at all the bounds are empty at the origin.
        /// </summary>
        public static Bounds GetObjectsFullSize(List<GameObject> gameObjects)
        {
            bool found = false;
            Bounds bounds = new Bounds();
            foreach (GameObject gameObject in gameObjects)
            {
                if (gameObject == null || gameObject.GetComponentsInChildren<Renderer>().Length == 0)
                {
                    continue;
                }
                Bounds objectBounds = GetMaxBounds(gameObject);
                if (found)
                {
                    bounds.Encapsulate(objectBounds);
                }
                else
                {
                    bounds = objectBounds;
                    found = true;
                }
            }
            return bounds;
        }

        /// <summary>
        /// The distance at which the main camera's vertical field of view frames twice the bounds'
        /// largest side, plus half that side as margin.
        /// </summary>
        public static float GetZDistance(Bounds bounds)
        {
            Vector3 size = bounds.max - bounds.min;
            float maxOfObject = Mathf.Max(size.x, size.y, size.z);
            float fieldOfView = Camera.main != null ? Camera.main.fieldOfView : 60f;
            float angleLength = 2 * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return (2 * maxOfObject) / angleLength + (0.5f * maxOfObject);
        }

        /// <summary>
        /// Frames the objects with the camera: it keeps its rotation and stands back from the
        /// centre of their bounds by GetZDistance. With nothing rendered among them it stays put.
        /// </summary>
        public static void ZoomOnObjects(List<GameObject> gameObjects, GameObject cameraObject)
        {
            Bounds bounds = GetObjectsFullSize(gameObjects);
            if (bounds.size == Vector3.zero)
            {
                return;
            }
            cameraObject.transform.position = bounds.center - cameraObject.transform.forward * GetZDistance(bounds);
        }
    }
}
