/*
 * Each frame, sets this object's height to the content's height capped at maxHeight, and writes
 * the size only when the content height differs from the last one seen.
 */
using UnityEngine;

public class ContentFitter : MonoBehaviour
{
    [SerializeField] private RectTransform content;
    [SerializeField] private float maxHeight;

    private float prevContentHeight = -1;

    private RectTransform rect;
    /// <summary>
    /// Looked up lazily so the context-menu command also works in the editor before Awake has run.
    /// </summary>
    private RectTransform Rect
    {
        get
        {
            if (rect == null)
            {
                TryGetComponent(out rect);
            }

            return rect;
        }
    }

    [ContextMenu("Set Max From Current")]
    private void SetMaxHeightFromCurrent() =>
        maxHeight = Rect.sizeDelta.y;

    private void Awake() =>
        TryFit();

    private void Update() =>
        TryFit();

    private void TryFit()
    {
        var currHeight = content.sizeDelta.y;
        
        if (currHeight == prevContentHeight)
            return;

        prevContentHeight = currHeight;

        // Width is kept: with maxHeight 200, content 300 tall gives 200 and content 120 tall gives
        // 120.
        Rect.sizeDelta = new Vector2(Rect.sizeDelta.x, Mathf.Min(currHeight, maxHeight));
    }
}
