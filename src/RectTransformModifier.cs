/*
 * Sizes this RectTransform from other RectTransforms, in both edit and play mode. Awake records
 * the element's own size, and Start applies the optional fixed start width and height. On each
 * Update with targetToCopy set, a matched axis either grows to the largest active target plus a
 * margin, or, in inverse mode, shrinks by however much the target grew past targetOrigSize. The
 * results are passed to SetWidthHeight, with null for any axis that is not matched. They can also
 * be copied into a LayoutElement's preferred size.
 */
using System.Collections.Generic;
using SELVEVIK.ExtensionFuncs;
using UnityEngine;
using UnityEngine.UI;

[ExecuteAlways]
public class RectTransformModifier : MonoBehaviour
{
    /// <summary>
    /// Any negative value means no start size; zero or more is applied once in Start.
    /// </summary>
    public float startHeight = -1f;
    public float startWidth = -1f;
    public RectTransform targetToCopy;
    public List<RectTransform> extraTargetsToCopy;
    public bool matchHeight;
    public float marginHeight;
    public bool matchWidth;
    public float marginWidth;
    public bool inverse;
    /// <summary>
    /// Only inverse mode reads this reference size of the target. Example: origSize.y 200,
    /// targetOrigSize.y 50, target now 80 gives height 200 - 30 = 170.
    /// </summary>
    public Vector2 targetOrigSize;
    /// <summary>
    /// Set in Awake and again in SetStretched, and restored by SetCentered.
    /// </summary>
    public Vector2 origSize;
    public bool setLayoutPreferred;

    /// <summary>
    /// The lookup is cached only once found; while no LayoutElement exists, each access calls
    /// TryGetComponent again.
    /// </summary>
    private LayoutElement LayoutElem
    {
        get
        {
            if (layoutElem == null)
            {
                TryGetComponent(out layoutElem);
            }
            return layoutElem;
        }
    }
    private RectTransform rectTransform;
    private LayoutElement layoutElem;

    private void Awake()
    {
        if (!TryGetComponent(out rectTransform))
        {
            Debug.LogError("No recttransfrom found! " + gameObject.name);
        }

        origSize = rectTransform.sizeDelta;
    }

    private void Start()
    {
        float? width = null;
        float? height = null;
        if (startHeight >= 0)
        {
            height = startHeight;
        }

        if (startWidth >= 0)
        {
            width = startWidth;
        }

        rectTransform.SetWidthHeight(width, height);
    }

    public void SetCentered()
    {
        if (rectTransform != null)
        {
            rectTransform.SetCentered(false);
            rectTransform.sizeDelta = origSize;
        }
    }

    /// <summary>
    /// The current size is saved before stretching so that a later SetCentered can put it back.
    /// </summary>
    public void SetStretched()
    {
        if (rectTransform != null)
        {
            origSize = rectTransform.sizeDelta;
            rectTransform.SetStretched();
        }
    }

    [ContextMenu("fit")]
    public void FitSizeToParent()
    {
        // This casts the parent to RectTransform and copies its sizeDelta, not its rendered rect
        // size.
        rectTransform.sizeDelta = ((RectTransform)transform.parent).sizeDelta;
    }

    void Update()
    {
        if (targetToCopy != null)
        {
            float? width = null;
            float? height = null;

            if (!inverse)
            {
                if (matchHeight)
                {
                    float h = targetToCopy.sizeDelta.y;
                    // Null and inactive extra targets are skipped. Example: target height 40,
                    // active extra 60, inactive extra 90, marginHeight 10 gives 70.
                    foreach (RectTransform rt in extraTargetsToCopy)
                    {
                        if (rt != null && rt.gameObject.activeInHierarchy)
                        {
                            h = Mathf.Max(h, rt.sizeDelta.y);
                        }
                    }

                    height = h + marginHeight;
                }

                if (matchWidth)
                {
                    float w = targetToCopy.sizeDelta.x;
                    foreach (RectTransform rt in extraTargetsToCopy)
                    {
                        if (rt != null && rt.gameObject.activeInHierarchy)
                        {
                            w = Mathf.Max(w, rt.sizeDelta.x);
                        }
                    }

                    width = w + marginWidth;
                }
            }
            else
            {
                if (matchHeight)
                {
                    height = origSize.y - (targetToCopy.sizeDelta.y - targetOrigSize.y);
                }

                if (matchWidth)
                {
                    width = origSize.x - (targetToCopy.sizeDelta.x - targetOrigSize.x);
                }
            }
            
            // Preferred sizes are written only for matched axes that produced a value, and only
            // when setLayoutPreferred is on.
            if (LayoutElem != null && setLayoutPreferred)
            {
                if (matchHeight && height.HasValue)
                {
                    LayoutElem.preferredHeight = height.Value;
                }
                
                if (matchWidth && width.HasValue)
                {
                    LayoutElem.preferredWidth = width.Value;
                }
            }
            
            rectTransform.SetWidthHeight(width, height);
        }
    }
}
