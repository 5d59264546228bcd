/*
 * Static scene helpers: a breadth-first walk over a hierarchy, which the layer changer uses to
 * relayer every object under a root, plus an aspect ratio and two constant stubs.
 */
using SELVEVIK.Static;
using SELVEVIK.Tools;
using System.Collections.Generic;
using UnityEngine;


public class StaticFunctions : MonoBehaviour
{
    static int CursurId;
    private void Start()
    {
    }

    private void Update()
    {
    }

    public static string PathToFusion() => "";
    public static bool IsInEditor() => false;

    /// <summary>
    /// Walks level by level: with root A, children B and C, and D under B, it yields A, B, C, D,
    /// and A is skipped when includeSelf is false.
    /// </summary>
    public static IEnumerable<GameObject> IterateOnGameObject(GameObject gameObject, bool includeSelf = true)
    {
        if (includeSelf)
        {
            yield return gameObject;
        }

        Queue<Transform> queue = new Queue<Transform>();
        queue.Enqueue(gameObject.transform);

        while (queue.Count > 0)
        {
            var parent = queue.Dequeue();
            foreach (Transform child in parent)
            {
                queue.Enqueue(child);
                yield return child.gameObject;
            }
        }
    }

    /// <summary>
    /// With reset, objects holding an InteractableObject get its StartLayer back and all others get
    /// newLayer; the root is included.
    /// </summary>
    public static void ChangeChildLayers(int newLayer, GameObject obj, bool reset = false)
    {
        if (reset)
        {
            foreach (var item in IterateOnGameObject(obj))
            {
                item.layer = item.TryGetComponent<InteractableObject>(out var interactableObject)
                    ? interactableObject.StartLayer
                    : newLayer;
            }
        }
        else
        {
            foreach (var item in IterateOnGameObject(obj))
            {
                item.layer = newLayer;
            }
        }
    }

    public static float GetAspectRatio()
    {
        // The float casts avoid integer division: 1920 by 1080 gives about 1.78, not 1.
        return (float)Screen.width / (float)Screen.height;
    }
}
