/*
 * Turns MRTK pointer drags and hand-touch movement into vertical scrolling of a
 * ChatMessageListViewer. The pointer and touch handlers feed the same drag fields. A press records
 * the start point. Each update compares vertical travel from the start against MinDragThreshold.
 * Once the drag is active, every update scrolls by the vertical change since the previous update,
 * times MoveMulti. A release clears IsDragActive.
 */
using SELVEVIK;
using SELVEVIK.Lists;
using Microsoft.MixedReality.Toolkit.Input;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OSAViewExtender : MonoBehaviour, IMixedRealityTouchHandler, IMixedRealityPointerHandler
{
    public ChatMessageListViewer OSAViewRef;


    public float DragTrailTime = 0.3f;
    /// <summary>
    /// Compared with the vertical distance from StartDragPoint. For example, a start y of 0.500 and
    /// a current y of 0.515 give 0.015, which exceeds 0.01 and starts the drag.
    /// </summary>
    public float MinDragThreshold = 0.01f;

    public bool IsDragActive = false;

    public Vector3 StartDragPoint;
    public Vector3 CurrentDrag;
    public Vector3 LastDragPoint;

    public float MoveMulti = 1;

    public virtual void OnPointerDown(MixedRealityPointerEventData eventData)
    {
        if (Singleton<GlobalAudioPlayer>.Instance != null)
            Singleton<GlobalAudioPlayer>.Instance.PlaySound("XR Pressed", this.gameObject);

        OnStartDrag(eventData.Pointer.Position);
    }

    public void OnPointerDragged(MixedRealityPointerEventData eventData)
    {
        UpdatedPointerPos(eventData.Pointer.Position);
    }

    public void OnPointerUp(MixedRealityPointerEventData eventData)
    {
        if (Singleton<GlobalAudioPlayer>.Instance != null)
            Singleton<GlobalAudioPlayer>.Instance.PlaySound("XR Unpressed", this.gameObject);

        OnTouchEnd();
    }

    public void OnPointerClicked(MixedRealityPointerEventData eventData)
    {

    }

    public void OnStartDrag(Vector3 pos)
    {
        // A new press only records its points. A press that arrives while a drag is still flagged
        // active is handled as movement.
        if (!IsDragActive)
        {
            StartDragPoint = pos;
            LastDragPoint = pos;
            return;
        }

        //If drag is already active then start moving;
        UpdatedPointerPos(pos);
    }

    public void UpdatedPointerPos(Vector3 pos)
    {
        CurrentDrag = pos;

        if(IsDragActive == false)
        {
            // Only the y axis counts, so horizontal hand motion never starts a scroll.
            if(Mathf.Abs(( CurrentDrag.y - StartDragPoint.y)) > MinDragThreshold)
            {
                IsDragActive = true;
                // The first scroll uses the change since the previous update, not the whole
                // distance from StartDragPoint.
                SetDrag();
            }
        }
        else
        {
            SetDrag();
        }
        // This is updated on every call, even before the drag activates, so each scroll step
        // covers only the latest movement.
        LastDragPoint = CurrentDrag;
    }

    public void OnTouchEnd()
    {
        // Start and last points are not cleared; the next press overwrites both.
        IsDragActive = false;
    }

    void SetDrag()
    {
        // For example, a last y of 0.20, a current y of 0.23 and a MoveMulti of 2 scroll by 0.06.
        OSAViewRef.ScrollByAbstractDelta((CurrentDrag.y - LastDragPoint.y) * MoveMulti);
    }

    public virtual void OnTouchStarted(HandTrackingInputEventData eventData)
    {
        if (Singleton<GlobalAudioPlayer>.Instance != null)
            Singleton<GlobalAudioPlayer>.Instance.PlaySound("XR Pressed", this.gameObject);

        OnStartDrag(eventData.InputData);
    }

    public virtual void OnTouchCompleted(HandTrackingInputEventData eventData)
    {
        if (Singleton<GlobalAudioPlayer>.Instance != null)
            Singleton<GlobalAudioPlayer>.Instance.PlaySound("XR Unpressed", this.gameObject);

        OnTouchEnd();
    }

    public void OnTouchUpdated(HandTrackingInputEventData eventData)
    {
        UpdatedPointerPos(eventData.InputData);
    }
}
