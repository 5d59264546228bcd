/*
 * Enlarges a UI element while the pointer is over it and restores its starting scale when the
 * pointer leaves, either instantly or as a DOTween animation. Per-axis flags choose which axes
 * take hoverScale; the other axes keep the scale captured in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

[RequireComponent(typeof(RectTransform))]
public class ScaleOnPointerHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    //if you created your own PointerController you need to recreate this script with new interface

    [Header("Scale Settings")]
    [Tooltip("Scale to apply when pointer hovers over the object")]
    public Vector3 hoverScale = new Vector3(1.2f, 1.2f, 1.2f);

    [Tooltip("Choose which axes to scale on hover")]
    public bool scaleX = true;
    public bool scaleY = true;
    public bool scaleZ = true;

    private RectTransform rectTransform;
    private Vector3 defaultScale;

    [Header("Animation Settings")]
    [Tooltip("Enable or disable scale animation")]
    public bool animate = false;

    [Tooltip("Duration of the scale animation")]
    public float animationDuration = 0.3f;


    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        // Captured once, so any scale set elsewhere after Awake is replaced by this value on
        // pointer exit.
        defaultScale = rectTransform.localScale;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Axes left unflagged keep their default: a default of (1,1,1), hover 1.2 and scaleZ off
        // give (1.2,1.2,1).
        Vector3 newScale = new Vector3(
            scaleX ? hoverScale.x : defaultScale.x,
            scaleY ? hoverScale.y : defaultScale.y,
            scaleZ ? hoverScale.z : defaultScale.z
        );

        if (animate)
        {
            rectTransform.DOScale(newScale, animationDuration);
        }
        else
        {
            rectTransform.localScale = newScale;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (animate)
        {
            rectTransform.DOScale(defaultScale, animationDuration);
        }
        else
        {
            rectTransform.localScale = defaultScale;
        }
    }
}
