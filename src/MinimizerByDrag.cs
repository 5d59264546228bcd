/*
 * Resizes the target RectTransform along one axis while the pointer drags this object, and clamps
 * that size again whenever the screen dimensions change. Left and Right drags change the width, Up
 * and Down the height. CalculateNewSize applies the drag delta and caps the result by the camera
 * size and the target's position, then ClampWidth or ClampHeight bounds it between minWidth or
 * minHeight and a maximum taken from the screen and root canvas sizes. Start must run before any
 * drag or resize, because it sets canvas and canvasRect, which every size calculation reads.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using MaterialUI;
using SELVEVIK.ExtensionFuncs;
using UnityEngine.UI;

public class MinimizerByDrag : MonoBehaviour, IDragHandler
{
    public RectTransform target;
    /// <summary>
    /// Subtracted from both the screen-based limit and the canvas-based limit on the maximum size.
    /// </summary>
    [SerializeField] private float offset;
    /// <summary>
    /// In canvas units: it is multiplied by canvas.scaleFactor before being subtracted from screen
    /// pixel sizes.
    /// </summary>
    [SerializeField] private float maxDistanceFromEdge;

    [SerializeField] private float minDistanceFromEdge;
    // Minimum width constraint
    public float minWidth = 230f;
    public float minHeight = 230f;

    // Drag direction selection
    [SerializeField]
    public DragDirection dragDirection = DragDirection.Left;

    private RectTransform canvasRect;

    public Canvas canvas;

    // Variables to track screen changes
    private float lastScreenWidth;
    /// <summary>
    /// Together with lastScreenWidth, holds the screen size from the previous check, so Update
    /// reclamps only on a change.
    /// </summary>
    private float lastScreenHeight;

    void Start() {
        if (canvas == null) {
            // With no canvas assigned, the target's root canvas is used.
            canvas = target.GetRootCanvas();
        }

        // canvasRect's sizeDelta supplies the canvas-based upper limit in CalculateMaxWidth and
        // CalculateMaxHeight.
        canvasRect = canvas.GetComponent<RectTransform>();
        lastScreenWidth = Screen.width;
        lastScreenHeight = Screen.height;
    }

    void Update() {
        // Check for screen resizing
        float currentWidth = Screen.width;
        float currentHeight = Screen.height;
        // The maximum size depends on Screen.width and Screen.height, so a size that was valid
        // before a resize may now exceed it and is clamped again here.
        if (currentWidth != lastScreenWidth || currentHeight != lastScreenHeight) {
            AdjustSizeWithinLimits();
            lastScreenWidth = currentWidth;
            lastScreenHeight = currentHeight;
        }
    }

    public void OnDrag(PointerEventData eventData) {
        if (IsOutsideViewport()) {
            return; // Exit if outside viewport
        }

        AdjustSize(eventData);
    }

    private void AdjustSize(PointerEventData eventData) {
        if (dragDirection == DragDirection.Left || dragDirection == DragDirection.Right) {
            float newWidth = CalculateNewSize(eventData);
            newWidth = ClampWidth(newWidth);
            // Only the width is passed, so the height is left as it is; the vertical branch below
            // passes null for the width instead.
            target.SetWidthHeight(newWidth);
        }
        else if (dragDirection == DragDirection.Up || dragDirection == DragDirection.Down) {
            float newHeight = CalculateNewSize(eventData);
            newHeight = ClampHeight(newHeight);
            target.SetWidthHeight(null, newHeight);
        }
    }

    /// <summary>
    /// Reads the current size on the dragged axis, clamps it and writes it back only if clamping
    /// changed it.
    /// </summary>
    private void AdjustSizeWithinLimits() {
        float currentSize = dragDirection == DragDirection.Left || dragDirection == DragDirection.Right
            ? GetWidth(target)
            : GetHeight(target);

        float constrainedSize = dragDirection == DragDirection.Left || dragDirection == DragDirection.Right
            ? ClampWidth(currentSize)
            : ClampHeight(currentSize);

        if (constrainedSize != currentSize) {
            if (dragDirection == DragDirection.Left || dragDirection == DragDirection.Right) {
                target.SetWidthHeight(constrainedSize);
            }
            else if (dragDirection == DragDirection.Up || dragDirection == DragDirection.Down) {
                target.SetWidthHeight(null, constrainedSize);
            }
        }
    }

    private float ClampWidth(float width) {
        float maxWidth = CalculateMaxWidth();
        return Mathf.Clamp(width, minWidth, maxWidth);
    }
    
    private float ClampHeight(float height) {
        float maxHeight = CalculateMaxHeight();
        return Mathf.Clamp(height, minHeight, maxHeight);
    }

    private float CalculateMaxWidth() {
        // Example: Screen.width 1920, maxDistanceFromEdge 50, scaleFactor 2, offset 20 gives 1920
        // - 100 - 20 = 1800; with a canvas width of 960 the canvas limit is 940, so the maximum is
        // 940.
        float sizeLimit = Screen.width - maxDistanceFromEdge * canvas.scaleFactor - offset;
        float parentSizeLimit = (GetWidth(canvasRect) - offset);

        return Mathf.Min(sizeLimit, parentSizeLimit);
    }
    
    private float CalculateMaxHeight() {
        float sizeLimit = Screen.height - maxDistanceFromEdge * canvas.scaleFactor - offset;
        float parentSizeLimit = (GetHeight(canvasRect) - offset);

        return Mathf.Min(sizeLimit, parentSizeLimit);
    }

    private bool IsOutsideViewport() {
        // Uses Input.mousePosition and Camera.main, not the event's position; a viewport
        // coordinate outside 0..1 means the cursor is off the main camera's view.
        Vector3 viewportPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
        return viewportPosition.x < 0 || viewportPosition.y < 0 || viewportPosition.x > 1 ||
               viewportPosition.y > 1;
    }

    private float CalculateNewSize(PointerEventData eventData) {
        float change = 0;
        float dir = 1;
        if (dragDirection == DragDirection.Left || dragDirection == DragDirection.Right) {
            // Dividing by scaleFactor converts the screen-pixel delta into canvas units.
            change = eventData.delta.x / canvas.scaleFactor;
            // A handle on the left grows when moved left. Example: Left, delta.x -20, scaleFactor
            // 2 gives a change of -10 and dir -1, so the width grows by 10.
            dir = dragDirection == DragDirection.Right ? 1 : -1;

            float maxWidth = Camera.main.pixelWidth - (maxDistanceFromEdge * canvas.scaleFactor );
            float desired = GetWidth(target) + change * dir;
            // The room left before the edge depends on the target's anchored position: a Right
            // drag subtracts it and a Left drag adds it.
            float limit = (dragDirection == DragDirection.Right)
                ? maxWidth - target.anchoredPosition.x
                : maxWidth + target.anchoredPosition.x;
            // Only an upper cap is applied here; ClampWidth or ClampHeight enforces the minimum
            // afterwards.
            return Mathf.Min(desired, limit);
        }
        else if (dragDirection == DragDirection.Up || dragDirection == DragDirection.Down) {
            change = eventData.delta.y /canvas.scaleFactor;
            dir = dragDirection == DragDirection.Up ? 1 : -1;;

            float maxHeight = Camera.main.pixelHeight - (maxDistanceFromEdge * canvas.scaleFactor);
            float desired = GetHeight(target) + change * dir;
            float limit = (dragDirection == DragDirection.Up)
                ? maxHeight - target.anchoredPosition.y
                : maxHeight + target.anchoredPosition.y;

            return Mathf.Min(desired, limit);
        }

        return 0;
    }

    private float GetWidth(RectTransform rect) {
        // sizeDelta is treated as the size; it equals the rect's real size only when its anchors
        // meet at a point.
        return rect.sizeDelta.x;
    }

    private float GetHeight(RectTransform rect) {
        return rect.sizeDelta.y;
    }


    // Enum for drag direction
    public enum DragDirection {
        Left,
        Right,
        Up,
        Down
    }
}
