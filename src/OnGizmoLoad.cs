using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// On the transform handles' prefab: finds, once the handles are loaded, the runtime editor's
/// windows that lie over the scene, so the camera can leave clicks on them alone.
/// </summary>
public class OnGizmoLoad : MonoBehaviour
{
    [Header("Windows")]
    [Tooltip("The windows over the scene found so far.")]
    public List<GameObject> RTEs = new List<GameObject>();

    [Header("Events")]
    public UnityEvent<List<GameObject>> OnSceneWindowFound = new UnityEvent<List<GameObject>>();

    private void Start()
    {
        // The windows are the interface parts the handles' prefab carries under it.
        foreach (Graphic graphic in GetComponentsInChildren<Graphic>(true))
        {
            RTEs.AddSingle(graphic.gameObject);
        }

        OnSceneWindowFound.Invoke(RTEs);
    }
}
