/*
 * Swipe-to-choose card for touch screens. A horizontal scrollbar holds the card between a left and
 * a right option. Dragging it fully to value 1 arms Left and to value 0 arms Right, and releasing
 * fires the matching event before a coroutine eases the card back to centre. OnBeginDrag
 * classifies each gesture as a horizontal slide or a vertical drag. Vertical drags, and every drag
 * while sliding is disabled, are forwarded through the scrolling events so an enclosing list can
 * scroll. SetBackgroundColor must be called before any slide or release, because OnSlide and
 * MoveToCenter both invoke the getter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using SELVEVIK.Tools;



public class MobileChoiceSlider : MonoBehaviour ,IPointerDownHandler,IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public event Action OnChoseLeft;
    public event Action OnChoseRight;

    [SerializeField]
    private TeldazoScrollbar rootScrollbar;
    [SerializeField]
    private UnityEngine.UI.HorizontalLayoutGroup cardTransform;
    [SerializeField]
    private UnityEngine.UI.LayoutElement leftOptionTransform;
    [SerializeField]
    private UnityEngine.UI.LayoutElement rightOptionTransform;
    [SerializeField]
    private RectTransform root;
    private TeldazoImage leftBackgroundColor;
    private TeldazoImage rightBackgroundColor;
    private RectTransform parentRectTransform;

    private Coroutine moveToCenterCoroutine;
    
    /// <summary>
    /// A choice armed less than this many milliseconds before release is dropped. For example,
    /// reaching the edge and releasing 100 ms later returns the card to centre with no event.
    /// </summary>
    private const int COOL_DOWN_MILISECONDS = 160;
    private DateTime chooseTime = DateTime.Now;
    private int touchCountDown = 100;
    private Option choosenOption;

    private Color leftColor;
    private Color rightColor;
    private Func<Color> backgroundColor;

    private bool initialized = false;
    /// <summary>
    /// True from pointer down until MoveToCenter finishes; it blocks layout recalculation while the
    /// card is moving.
    /// </summary>
    private bool isDragging = false;
    private bool canSlide;
    private string currentId;

    private Vector2 downPosition;
    private bool isSliding = false;
    private State state = State.Waiting;
    private float touchRadius = .3f;
    /// <summary>
    /// Starts at centre, so a slide event that leaves the value unchanged skips recoloring.
    /// </summary>
    private float lastValue = .5f;
    private enum Option
    {
        None,
        Left,
        Right
    }

    private enum State
    {
        Waiting,
        Slide,
        Drag
    }

    public event Action<PointerEventData> OnBeginScrolling;
    public event Action<PointerEventData> OnScrolling;
    public event Action<PointerEventData> OnEndScrolling;

    public void SetColors(Color leftColor, Color rightColor)
    {
        var a = leftColor;
        var b = rightColor;
        this.leftColor = a;
        this.rightColor = b;
    }

    public void SetBackgroundColor(Func<Color> getter)
    {
        backgroundColor = getter;
    }

    /// <summary>
    /// State resets to Waiting on each press and stays Slide or Drag after a gesture begins, so
    /// clicks count only for presses with no drag.
    /// </summary>
    public bool CanClick => state == State.Waiting;
    private void Awake()
    {
        leftBackgroundColor = leftOptionTransform.GetComponent<TeldazoImage>();
        leftBackgroundColor.dontUpdateColors = true;
        leftBackgroundColor.enableBorder = false;

        rightBackgroundColor = rightOptionTransform.GetComponent<TeldazoImage>();
        rightBackgroundColor.dontUpdateColors = true;
        rightBackgroundColor.enableBorder = false;
    }

    private void Start()
    {
        parentRectTransform = (RectTransform)rootScrollbar.transform.parent;
        Functions.Instance.CallInXFrames(CalculateLayout, 1);
        initialized = true;
    }

    private void OnRectTransformDimensionsChange()
    {
        if (initialized && !isDragging)
        {
            CalculateLayout();
        }
    }

    /// <summary>
    /// The handle takes the fraction of the parent width left over after both option widths. For
    /// example, a parent of 400 with minimum widths of 80 and 80 gives (400-160)/400 = 0.6.
    /// Negative padding of 160 on each side lets the card extend over both options, and the value
    /// is recentred.
    /// </summary>
    private void CalculateLayout()
    {
        if(parentRectTransform == null)
        {
            parentRectTransform = (RectTransform)rootScrollbar.transform.parent;
        }
        float myMinWidth = leftOptionTransform.minWidth;
        float otherMinWidth = rightOptionTransform.minWidth;
        float parentWidth = parentRectTransform.rect.width;
        float handleInitialSize = (parentWidth - myMinWidth - otherMinWidth) / parentWidth;
        rootScrollbar.size = handleInitialSize;
        cardTransform.padding.right = cardTransform.padding.left = -(int)(otherMinWidth + myMinWidth);
        rootScrollbar.value = 0.5f;
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rootScrollbar.handleRect);

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Release with no armed choice, or within the cooldown, just recentres. Otherwise the
        // chosen event fires first and then the card recentres.
        if (choosenOption == Option.None || (DateTime.Now - chooseTime).TotalMilliseconds < COOL_DOWN_MILISECONDS)
        {
            moveToCenterCoroutine = StartCoroutine(MoveToCenter());
            Debug.Log($"None\t {(DateTime.Now - chooseTime).TotalMilliseconds}");
        }
        else if (choosenOption == Option.Left)
        {
            OnChoseLeft?.Invoke();
            Debug.Log("LEFT");
            moveToCenterCoroutine = StartCoroutine(MoveToCenter());
        }
        else
        {
            OnChoseRight?.Invoke();
            Debug.Log("RIGHT");
            moveToCenterCoroutine = StartCoroutine(MoveToCenter());
        }
    }

    private IEnumerator MoveToCenter()
    {
        var startValue = rootScrollbar.value;
        // edgeValue is the end the card started nearer to. sliderTValue goes from 0 at that edge
        // to 1 at centre, so the return speed rises from 0.5 to 5 per second as the card nears the
        // middle.
        var edgeValue = startValue > .5f ? 1f : 0f;
        var startSpeed = .5f;
        var endSpeed = 5f;
        Func<float> sliderTValue = () => Mathf.InverseLerp(edgeValue, .5f, rootScrollbar.value);
        Func<float> speed = () => Mathf.Lerp(startSpeed, endSpeed, sliderTValue());
        float t = 0;
        // As t goes from 0 to 1, both option backgrounds fade from their colours to the current
        // background colour. The value is snapped to exactly 0.5 afterwards, because the loop can
        // stop short of it.
        while (t <= 1)
        {
            leftBackgroundColor.color = Color.Lerp(leftColor, backgroundColor(), t);
            rightBackgroundColor.color = Color.Lerp(rightColor, backgroundColor(), t);
            rootScrollbar.value = Mathf.Lerp(startValue, .5f, t);
            yield return null;
            t += Time.deltaTime * speed();
        }
        rootScrollbar.value = .5f;
        moveToCenterCoroutine = null;
        isDragging = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!canSlide)
        {
            OnScrolling?.Invoke(eventData);
            return;
        }
        switch (state)
        {
            case State.Waiting:
                break;
            case State.Slide:
                OnSlide(eventData);
                break;
            case State.Drag:
                OnScrolling?.Invoke(eventData);
                break;
        }
    }

    private void OnSlide(PointerEventData eventData)
    {
        // downPosition is the card position minus the press position. Adding it turns the pointer
        // into the card's starting position moved by the finger's travel, so the card does not
        // jump to the finger. This changes the shared event data.
        eventData.position += downPosition;
        rootScrollbar.OnDrag(eventData);
        // An unchanged value returns early, so chooseTime keeps the moment the edge was first
        // reached.
        if (lastValue == rootScrollbar.value) return;
        lastValue = rootScrollbar.value;
        float t = 0;
        // Above centre tints the left background from the background colour toward leftColor; e.g.
        // a value of 0.75 gives t = 0.5, halfway. Below centre tints the right background the same
        // way.
        if (lastValue > .5f)
        {
            t = Mathf.InverseLerp(.5f, 1, lastValue);
            leftBackgroundColor.color = Color.Lerp(backgroundColor(), leftColor, t);
        }

        if (lastValue < .5f)
        {
            t = Mathf.InverseLerp(.5f, 0, lastValue);
            rightBackgroundColor.color = Color.Lerp(backgroundColor(), rightColor, t);
            Debug.Log(t);
        }

        // Only the exact ends arm a choice; any other value clears it.
        if (lastValue == 1)
        {
            choosenOption = Option.Left;
            chooseTime = DateTime.Now;
            return;
        }

        if (lastValue == 0)
        {
            choosenOption = Option.Right;
            chooseTime = DateTime.Now;
            return;
        }
        choosenOption = Option.None;

    }

    /// <summary>
    /// Each press resets the gesture state, records the card-to-pointer offset and stops any return
    /// animation, so the card stays where the finger caught it.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        state = State.Waiting;
        isSliding = false;
        isDragging = true;
        choosenOption = Option.None;
        var currentPos = (Vector2)cardTransform.transform.position;
        downPosition = currentPos - eventData.position;
        if (moveToCenterCoroutine != null)
            StopCoroutine(moveToCenterCoroutine);
        moveToCenterCoroutine = null;
    }

    /// <summary>
    /// When sliding is enabled, the row height follows the left option's preferred height; when
    /// disabled, both options are hidden and the minimum height is 30. A new id recentres the card
    /// and stops the return animation, while the same id keeps its position.
    /// </summary>
    public void SetState(bool canSlide, string id)
    {
        this.canSlide = canSlide;
        if (this.canSlide)
        {
            GetComponent<UnityEngine.UI.LayoutElement>().minHeight = leftOptionTransform.preferredHeight;
        }
        else
        {
            GetComponent<UnityEngine.UI.LayoutElement>().minHeight = 30;
        }
        leftOptionTransform.gameObject.SetActive(canSlide);
        rightOptionTransform.gameObject.SetActive(canSlide);
        if (currentId != id)
        {
            currentId = id;
            rootScrollbar.value = .5f;
            if (moveToCenterCoroutine != null)
            {
                StopCoroutine(moveToCenterCoroutine);
                moveToCenterCoroutine = null;
            }
        }

        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rootScrollbar.handleRect);

    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The first movement decides the gesture: the horizontal component must strictly exceed
        // the vertical one. For example, a delta of (5,3) slides, and (3,3) counts as a drag.
        // OnBeginScrolling fires for both kinds.
        if (Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y))
        {
            state = State.Slide;
        }
        else
        {
            state = State.Drag;
        }
        OnBeginScrolling?.Invoke(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        OnEndScrolling?.Invoke(eventData);
    }
}
