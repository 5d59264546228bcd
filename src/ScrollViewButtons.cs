/*
 * Shows up and down buttons beside a ScrollRect while its content is taller than the viewport, and
 * scrolls while one is held. Each button's PointerListener sets the shared scrollDir to -1 (up
 * button) or 1 (down button) on press and to 0 on release. Update turns scrollDir into movement,
 * sets the buttons' visibility and raises OnShowHandlesEvent every frame.
 */
using SELVEVIK.ExtensionFuncs;
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewButtons : MonoBehaviour
{
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private GameObject upBtn;
    [SerializeField] private GameObject downBtn;
    [SerializeField] private float scrollSpeed = 100f;
    [SerializeField] private bool autoAttachPos = true;

    public float attachMargin = 15;
    
    private PointerListener upListener;
    private PointerListener downListener;
    private RectTransform scrollRectTrans;
    private RectTransform contentRectTrans;
    private int scrollDir;

    public bool IsOn;

    public UnityEventBool OnShowHandlesEvent = new UnityEventBool();

    void Awake()
    {
        scrollRectTrans = (RectTransform)scrollRect.transform;
        contentRectTrans = (RectTransform)scrollRect.content.transform;

        upListener = upBtn.GetComponent<PointerListener>();
        downListener = downBtn.GetComponent<PointerListener>();

        // Releasing either button sets the direction to 0, even while the other button is still
        // held.
        upListener.onPointerState += (state) => { scrollDir = state ? -1 : 0; };
        downListener.onPointerState += (state) => { scrollDir = state ? 1 : 0; };

        if (autoAttachPos)
        {
            var myRect = (RectTransform)transform;
            // Anchors this object through SetAnchors and then moves it right by its scaled width
            // plus attachMargin.
            myRect.SetAnchors(1f, 0.5f, true);
            myRect.anchoredPosition = new Vector2(myRect.rect.width * transform.localScale.x + attachMargin, 0);
        }
    }

    private float maxScroll;
    private float newY;
    void Update()
    {
        if (contentRectTrans.rect.height > scrollRectTrans.rect.height)
        {
            IsOn = true;
            
            upBtn.gameObject.SetActive(true);
            downBtn.gameObject.SetActive(true);
            
            // This is raised every frame, not only when visibility changes.
            OnShowHandlesEvent.Invoke(true);
        }
        else
        {
            IsOn = false;
            
            // Clearing the direction stops any scrolling once the handles are hidden.
            scrollDir = 0;
            upBtn.gameObject.SetActive(false);
            downBtn.gameObject.SetActive(false);
            
            OnShowHandlesEvent.Invoke(false);
        }

        if (scrollDir != 0)
        {
            maxScroll = contentRectTrans.rect.height - scrollRectTrans.rect.height;
            newY = scrollRect.content.anchoredPosition.y + scrollDir * scrollSpeed * Time.deltaTime;
            // Example: content height 500 in a 300 viewport gives maxScroll 200; with speed 100, a
            // frame time of 0.02 and direction 1, y grows by 2 and stays within 0 to 200.
            newY = Mathf.Clamp(newY, 0, maxScroll);
            scrollRect.content.anchoredPosition = new Vector2(scrollRect.content.anchoredPosition.x, newY);
        }
    }
}
