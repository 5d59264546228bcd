/*
 * Keeps this RectTransform's size equal to its parent's rect divided by its own local scale, so
 * once scaled it covers the parent. It recomputes only when the parent's rect size changes.
 */
using SELVEVIK.ExtensionFuncs;
using UnityEngine;

public class ScaledRecttransformStretcher : MonoBehaviour
{
    private RectTransform rectTransform;
    private RectTransform parentRect;
    /// <summary>
    /// Starting at zero makes the first Update apply the size, unless the parent's rect is
    /// zero-sized.
    /// </summary>
    private Vector2 prevParentSize = Vector2.zero;

    void Awake()
    {
        TryGetComponent(out rectTransform);
        transform.parent.TryGetComponent(out parentRect);
    }

    void Update()
    {
        Vector2 parentSize = parentRect.rect.size;

        if (parentSize != prevParentSize)
        {
            prevParentSize = parentSize;
            FixRectTransformStretch();
        }
    }

    void FixRectTransformStretch()
    {
        rectTransform.SetWidthHeight(
            parentRect.rect.width / transform.localScale.x,
            parentRect.rect.height / transform.localScale.y);
    }
}
