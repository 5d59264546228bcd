using SELVEVIK.Static;
using UnityEngine;

/// <summary>
/// Lets a panel be dragged by the pointer and keeps it inside its top-level holder under the
/// canvas.
/// </summary>
public class UIElementDragger : MonoBehaviour
{
    /// <summary>
    /// True if currently dragging. Dragging starts when the mouse moves while the button is held,
    /// and stops when the button is let go.
    /// </summary>
    bool dragging;

    /// <summary>
    /// The difference between where the mouse is and the pivot point of the object
    /// when dragging begins, such that the object won't snap to the mouse location.
    /// </summary>
    public Vector3 Offset;

    /// <summary>
    /// The game object to be moved around. Can be different from the game object with the EventTrigger.
    /// If not set, uses the one with the EventTrigger.
    /// </summary>
    public Transform MovedObj;

    public Transform transformToFront;

    private Canvas canvas;

    private RectTransform rectTransform;
    private RectTransform canvasRectTransform;
    private Vector2 lastScreenSize;

    /// <summary>
    /// Position stored as a fraction of screen size, e.g. x 480 on a 1920-wide screen is 0.25, so
    /// it can be re-placed after a resize.
    /// </summary>
    private Vector2 positionScreenPercent;

    /// <summary>
    /// True in frames where Update() is called right after the screenSize changed
    /// (so that I can update the object position after the screen size changed).
    /// </summary>
    bool screenSizeChanged;

    [SerializeField] GameObject dragIcon;
    [SerializeField] Frontline.ScriptableData.Variables.ScriptableVariable<float> uiScale;

    // mobile:

    [SerializeField] bool disableOnMobile;
    [SerializeField] bool disableOnSmallMobile;

    RectTransform holder;

    public void Start()
    {
        // Deactivating in Start leaves the drag icon to be hidden separately, since it may sit
        // outside this object.
        if (disableOnMobile && ApplicationConfig.IsMobile())
        {
            gameObject.SetActive(false);
            if (dragIcon) dragIcon.SetActive(false);
            return;
        }

        if (disableOnSmallMobile && ApplicationConfig.IsSmallMobile())
        {
            gameObject.SetActive(false);
            if (dragIcon) dragIcon.SetActive(false);
            return;
        }

        if (!MovedObj) MovedObj = transform;

        if (uiScale)
        {
            uiScale.OnValueChanged += ClampPercentageToWindow;
        }

        // Registered with the scene so camera input ignores pointer use over the panel.
        SceneRefs.AddUIElementToIgnore(MovedObj.gameObject, false);
        
        canvas = GetComponentInParent<Canvas>();

        holder = FindHolder();

        rectTransform = MovedObj.GetComponent<RectTransform>();
        canvasRectTransform = canvas.GetComponent<RectTransform>();

        lastScreenSize = new Vector2(Screen.width, Screen.height);

        positionScreenPercent = new Vector3(
            MovedObj.position.x / Screen.width,
            MovedObj.position.y / Screen.height, 0);

        if (transformToFront)
        {
            transformToFront.transform.SetAsLastSibling();
        }

        ClampPercentageToWindow();
    }

    /// <summary>
    /// Returns the ancestor directly under the canvas, or the canvas's first child when this object
    /// is not under it.
    /// </summary>
    private RectTransform FindHolder()
    {
        Transform current = transform;

        for (Transform parent = transform.parent; parent != null; parent = parent.parent)
        {
            if (parent == canvas.transform)
            {
                return (RectTransform)current;
            }

            current = parent;
        }

        return (RectTransform)canvas.transform.GetChild(0);
    }

    public void Update()
    {
        screenSizeChanged = Screen.width != lastScreenSize.x || Screen.height != lastScreenSize.y;
        if (screenSizeChanged)
        {
            lastScreenSize = new Vector2(Screen.width, Screen.height);
            ClampPercentageToWindow();
        }

        if (dragging)
        {
            ChangePositionByDrag();
        }
    }

    private void ChangePositionByDrag()
    {
        Vector3 mousePos = GetMousePosition();

        Vector3 mousePosZeroed = mousePos - Offset;

        // Stores the raw pointer fraction, without Offset, while the placement below subtracts
        // Offset.
        positionScreenPercent = new Vector3(mousePos.x / Screen.width, mousePos.y / Screen.height, 0);

        MovedObj.localPosition = ClampToWindow(mousePosZeroed);
    }

    private void ClampPercentageToWindow(float value)
    {
        ClampPercentageToWindow();
    }

    private void ClampPercentageToWindow()
    {
        if (!MovedObj) return;

        var screenPosition = new Vector3(positionScreenPercent.x * Screen.width, positionScreenPercent.y * Screen.height) - Offset;
        MovedObj.localPosition = ClampToWindow(screenPosition);
    }

    // Clamp the specified movment to be within the screen
    private Vector3 ClampToWindow(Vector3 target)
    {
        if (!rectTransform)
        {
            return target;
        }

        // Clamping is done in the holder's local space: a 200-wide panel in a 1000-wide holder
        // keeps x within -400 to 400.
        target = holder.InverseTransformPoint(target);

        Vector2 childHalfSize = rectTransform.rect.size * 0.5f;
        Vector2 parentHalfSize = holder.rect.size * 0.5f;

        target.x = Mathf.Clamp(target.x, childHalfSize.x - parentHalfSize.x, parentHalfSize.x - childHalfSize.x);
        target.y = Mathf.Clamp(target.y, childHalfSize.y - parentHalfSize.y, parentHalfSize.y - childHalfSize.y);

        // Keeps the current depth so the holder's projection does not move the panel along z.
        target.z = rectTransform.localPosition.z;
        
        return target;
    }

    Vector3 GetMousePosition()
    {
        // Outside overlay mode the pointer is projected onto the holder plane; a miss gives the
        // origin.
        if (canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay)
        {
            return GetWorldMousePosition();
        }

        return Input.mousePosition;
    }

    Vector3 GetWorldMousePosition()
    {
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(holder, Input.mousePosition, canvas.worldCamera,
                out var result))
        {
            return result;
        }

        return Vector3.zero;
    }

    // The Drag events themselves.
    public void OnPointerDown()
    {
        var mouseStartPos = GetMousePosition();
        Offset = mouseStartPos - MovedObj.transform.position;
        if (transformToFront)
        {
            transformToFront.transform.SetAsLastSibling();
        }
        dragging = true;
    }

    /// <summary>
    /// Recomputes the grab offset without starting a drag.
    /// </summary>
    public void ChangeElementPosition()
    {
        var mouseStartPos = GetMousePosition();
        Offset = mouseStartPos - MovedObj.transform.position;
    }

    public void OnPointerUp()
    {
        dragging = false;
    }

    private void OnDestroy()
    {
        if (uiScale)
        {
            uiScale.OnValueChanged -= ClampPercentageToWindow;
        }
    }
}
