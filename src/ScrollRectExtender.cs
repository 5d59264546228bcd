/*
 * Moves a ScrollRect's content vertically from pointer positions fed in through OnStartDrag,
 * UpdatedPointerPos and OnTouchEnd. It does nothing unless the content is taller than the
 * ScrollRect. A drag begins once the pointer has moved more than MinDragThreshold vertically from
 * the start point. After that, each new position moves the content in world space by the change in
 * y times MoveMulti.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectExtender : MonoBehaviour
{
    public bool CanDrag
    {
        get
        {
            return ScrollRectRef.content.rect.height > SelfRef.rect.height;
        }
    }
    public float DragTrailTime = 0.3f;
    public float MinDragThreshold = 0.01f;
    
    public ScrollRect ScrollRectRef;
    public float MoveMulti = 1;
    private RectTransform SelfRef;
    public float UpdatedTouchTrail = 1;
    public bool IsDragActive;
    public Vector3 StartDragPoint;
    public Vector3 CurrentDrag;
    public Vector3 LastDragPoint;
    public bool IsTouchActive;

    void Start()
    {
        SelfRef = ScrollRectRef.GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!CanDrag) return;
        
        if (IsDragActive && !IsTouchActive)
        {
            // The trail counts down only after the touch ends, so a new touch within DragTrailTime
            // seconds continues the same drag.
            if (UpdatedTouchTrail > 0)
            {
                UpdatedTouchTrail -= Time.deltaTime;
                if (UpdatedTouchTrail < 0)
                {
                    IsDragActive = false;
                }
            }
        }
    }

    public void OnStartDrag(Vector3 pos)
    {
        if (!CanDrag) return;
        
        if (!IsDragActive)
        {
            // With no drag active, both reference points reset to the new touch so that no jump
            // occurs.
            StartDragPoint = LastDragPoint = pos;
        }
        else
        {
            UpdatedPointerPos(pos);
        }

        UpdatedTouchTrail = DragTrailTime;
        IsTouchActive = true;
    }

    public void UpdatedPointerPos(Vector3 pos)
    {
        if (!CanDrag) return;

        CurrentDrag = pos;
        if (!IsDragActive)
        {
            if (Mathf.Abs(CurrentDrag.y - StartDragPoint.y) > MinDragThreshold)
            {
                IsDragActive = true;
                SetDrag();
            }
        }
        else
        {
            SetDrag();
        }

        LastDragPoint = CurrentDrag;
        IsTouchActive = true;
    }

    public void OnTouchEnd()
    {
        IsTouchActive = false;
    }

    private void SetDrag()
    {
        // Example: last y 100, current y 112 and MoveMulti 2 move the content 24 units up in world
        // space.
        ScrollRectRef.content.Translate(new Vector3(0, (CurrentDrag.y - LastDragPoint.y) * MoveMulti, 0), Space.World);
    }
}
