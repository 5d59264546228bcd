/*
 * Resizes this RectTransform so its right edge lines up with its parent's right edge, with the
 * width capped at maxWidth when that is nonzero. It recomputes when either transform reports
 * hasChanged or when SetMaxWidth is called, and forces a layout rebuild after each resize.
 */
using SELVEVIK.ExtensionFuncs;
using UnityEngine;
using UnityEngine.UI;

public class ShrinkFitter : MonoBehaviour
{
    public float maxWidth;
    public float maxHeight;

    private RectTransform rectTrans;
    private RectTransform parentRectTrans;

    public void SetMaxWidth(float w)
    {
        maxWidth = w;
        UpdateTransform();
    }

    private void Awake()
    {
        TryGetComponent(out rectTrans);
        transform.parent.TryGetComponent(out parentRectTrans);
    }

    void Update()
    {
        if (rectTrans.hasChanged || parentRectTrans.hasChanged)
        {
            UpdateTransform();
        }
    }

    private void UpdateTransform()
    {
        var parentRect = parentRectTrans.rect;
        var rect = rectTrans.rect;

        // Example: localPosition.x 50, rect.xMax 100 and parent xMax 120 give 30. A positive value
        // narrows the element and a negative one widens it.
        float rightMarginFromParent = rectTrans.localPosition.x + rect.xMax - parentRect.xMax;

        if (rightMarginFromParent != 0)
        {
            float w = rectTrans.sizeDelta.x - rightMarginFromParent;

            if (maxWidth != 0 && w > maxWidth)
            {
                w = maxWidth;
            }

            if (rectTrans.sizeDelta.x != w)
            {
                Debug.Log($"resizing {gameObject.name} to {w}");
                rectTrans.SetWidthHeight(w, null);
                LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrans);
            }
        }
    }
}
