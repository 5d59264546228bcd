/*
 * Fades the ScrollRect's scrollbars in while the pointer is over the scroll area or dragging it,
 * and out otherwise, by driving a CanvasGroup alpha on each bar. Start finds or adds the
 * CanvasGroups. Update eases each alpha toward 1 or 0 every frame. The event handlers only flip
 * the shared isDragging flag that Update reads.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class AutoHideScrollBar : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private bool OnDesktopDevices = false;
    [SerializeField]
    private bool OnMobileDevices = false;

    private ScrollRect scrollRect;
    private bool isDragging;
    /// <summary>
    /// Stays null when the ScrollRect cannot scroll vertically or has no vertical bar, so Update
    /// skips that bar.
    /// </summary>
    private CanvasGroup verticalScrollCanvasGroup;
    private CanvasGroup horizontalScrollCanvasGroup;

    /// <summary>
    /// With OnDesktopDevices off, the component removes itself. Start returns at once, so the bars
    /// keep their current look.
    /// </summary>
    void Start()
    {
        if (!OnDesktopDevices)
        {
            Destroy(this);
            return;
        }
        
        scrollRect = GetComponent<ScrollRect>();
        if (scrollRect.horizontal && scrollRect.horizontalScrollbar != null)
        {
            horizontalScrollCanvasGroup = scrollRect.horizontalScrollbar.gameObject.GetComponent<CanvasGroup>();
            if (horizontalScrollCanvasGroup == null)
            {
                horizontalScrollCanvasGroup = scrollRect.horizontalScrollbar.gameObject.AddComponent<CanvasGroup>();
            }
            // Bars start fully transparent but stay interactable and remain raycast targets, so an
            // invisible bar can still be grabbed.
            horizontalScrollCanvasGroup.alpha = 0;
            horizontalScrollCanvasGroup.interactable = true;
            horizontalScrollCanvasGroup.blocksRaycasts = true;
        }
        if (scrollRect.vertical && scrollRect.verticalScrollbar != null)
        {
            verticalScrollCanvasGroup = scrollRect.verticalScrollbar.gameObject.GetComponent<CanvasGroup>();
            if (verticalScrollCanvasGroup == null)
            {
                verticalScrollCanvasGroup = scrollRect.verticalScrollbar.gameObject.AddComponent<CanvasGroup>();
            }
            verticalScrollCanvasGroup.alpha = 0;
            verticalScrollCanvasGroup.interactable = true;
            verticalScrollCanvasGroup.blocksRaycasts = true;
        }
    }

    void Update()
    {
        if (verticalScrollCanvasGroup != null)
        {
            if (isDragging && verticalScrollCanvasGroup.alpha != 1f)
            {
                // Lerp alone would only approach 1. The extra 0.01 plus Min makes alpha land
                // exactly on 1, so the != check stops further work. At 60 fps from 0, Lerp gives
                // 0.048, and adding 0.01 gives 0.058.
                verticalScrollCanvasGroup.alpha = Mathf.Min(Mathf.Lerp(verticalScrollCanvasGroup.alpha, 1, Time.deltaTime * 3f) + 0.01f, 1);
            }
            else if (!isDragging && verticalScrollCanvasGroup.alpha != 0f)
            {
                // Fading out runs at twice the fade-in rate. From 1 at 60 fps, 1 minus 0.096 is
                // 0.904, and minus 0.01 gives 0.894. Max clamps the last step to exactly 0.
                verticalScrollCanvasGroup.alpha = Mathf.Max(Mathf.Lerp(verticalScrollCanvasGroup.alpha, 0, Time.deltaTime * 6f) - 0.01f, 0);
            }
        }
        if (horizontalScrollCanvasGroup != null)
        {
            if (isDragging && horizontalScrollCanvasGroup.alpha != 1f)
            {
                horizontalScrollCanvasGroup.alpha = Mathf.Min(Mathf.Lerp(horizontalScrollCanvasGroup.alpha, 1, Time.deltaTime * 3f) + 0.01f, 1);
            }
            else if (!isDragging && horizontalScrollCanvasGroup.alpha != 0f)
            {
                horizontalScrollCanvasGroup.alpha = Mathf.Max(Mathf.Lerp(horizontalScrollCanvasGroup.alpha, 0, Time.deltaTime * 6f) - 0.01f, 0);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragging = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDragging = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Middle)
            isDragging = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDragging = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hovering counts the same as dragging, so the bars show while the pointer rests over the
        // scroll area. Leaving the area hides them even during a drag.
        isDragging = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isDragging = false;
    }
}
