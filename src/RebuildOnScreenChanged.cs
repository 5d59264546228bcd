/*
 * Polls the screen size every frame and, when it differs from the last seen size, forces this
 * RectTransform's layout to rebuild. The coroutine waits two frames and then rebuilds once per
 * frame for ten frames.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class RebuildOnScreenChanged : MonoBehaviour
{
    private Vector2 ScreenResolution
    {
        get
        {
            return new Vector2(Screen.width, Screen.height);
        }
    }

    private RectTransform rectTransform;
    private Vector2 currentResolution;
    
    private void Start()
    {
        // Recording the size in Start keeps the first Update from triggering a rebuild.
        currentResolution = ScreenResolution;
        TryGetComponent(out rectTransform);
    }

    private void Update()
    {
        if (currentResolution.x != Screen.width || currentResolution.y != Screen.height)
        {
            currentResolution = ScreenResolution;
            Rebuild();
        }
    }

    /// <summary>
    /// The same rebuild can be started by hand from the component's context menu.
    /// </summary>
    [ContextMenu("Rebuild UI")]
    private void Rebuild()
    {
        StartCoroutine(RebuildCoroutine());
    }

    IEnumerator RebuildCoroutine()
    {
        yield return null;
        yield return null;
        for (int i = 0; i < 10; i++)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            yield return null;
        }
    }
}
