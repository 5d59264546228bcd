/*
 * Turns MRTK hand touch, MRTK pointer, Unity UI pointer click and focus input into one press. Each
 * press path checks a cooldown shared by all UIButtons, then calls OnClick 0.01 s later, which
 * raises OnPressed with Id when Interactable is true. Press and release also raise pointer down
 * and up events, play sounds and forward positions to an optional ScrollRectExtender; while it
 * reports an active drag, a touch release or pointer click does not press. Focus plays the
 * HoloLens highlight animation.
 */
using Microsoft.MixedReality.Toolkit.Input;
using Microsoft.MixedReality.Toolkit.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Carries the Id of the pressed button.
/// </summary>
[System.Serializable]
public class OnPressEvent : UnityEvent<int>
{
}


public class UIButton : MonoBehaviour, IMixedRealityTouchHandler, IMixedRealityPointerHandler, IPointerClickHandler,IMixedRealityFocusHandler
{
    public Text ButtonHeader;
    public int Id;
    public OnPressEvent OnPressed;
    public List<Image> ButtinImageRef;
    public PressableButtonHoloLens2 MRTKHighlightRef;
    UnityEngine.UI.Button _btn;
    /// <summary>
    /// Looked up lazily; while no Button is on this object, the lookup is repeated on each access
    /// and null is returned.
    /// </summary>
    private UnityEngine.UI.Button btn
    {
        get
        {
            if (_btn == null)
            {
                TryGetComponent<UnityEngine.UI.Button>(out _btn);
            }
            return _btn;
        }
        set
        {
            _btn = value;
        }
    }
    public ScrollRectExtender DragPanelRef; 
    private bool UseOnClick = true;
    public bool Interactable = true;
    public static float TouchCooldown = .4f; //without cooldown, button will be pressed multiple times with double touches
    /// <summary>
    /// Static, so a press on any UIButton starts the cooldown for all of them.
    /// </summary>
    static double LastClick = 0;
    public UnityEvent OnPointerDownEvent = new UnityEvent();
    public UnityEvent OnPointerUpEvent = new UnityEvent();
    public UnityEvent OnPointerEnter = new UnityEvent();
    public UnityEvent OnPointerExit = new UnityEvent();

    public virtual void Start()
    {
        // Falls back to a PressableButtonHoloLens2 on the same object when none is assigned.
        if (!MRTKHighlightRef)
        {
            MRTKHighlightRef = GetComponent<PressableButtonHoloLens2>();
        }

    }

    public void setBtnInteractible(bool state)
    {

        if (btn)
        {
            btn.interactable = state;
        }


    }
    public virtual void OnClick()
    {
        // Interactable is checked here for every path, while btn.interactable is checked only on
        // the Unity UI click path.
        if (!Interactable)
            return;
        OnPressed?.Invoke(Id);
    }


    public virtual void OnTouchStarted(HandTrackingInputEventData eventData)
    {
        OnPointerDownEvent?.Invoke();
        if (GlobalAudioPlayer.Instance != null)
        {
            GlobalAudioPlayer.Instance.PlaySound("XR Pressed", gameObject);
        }
        if (DragPanelRef)
        {

            DragPanelRef.OnStartDrag(eventData.InputData);
        }
    }

    public virtual void OnTouchCompleted(HandTrackingInputEventData eventData)
    {
        OnPointerUpEvent?.Invoke();
        if(GlobalAudioPlayer.Instance!=null)
        {
            GlobalAudioPlayer.Instance.PlaySound("XR Unpressed", gameObject);
        }
        // The cooldown is checked before the drag state, so a release that ends a drag still sets
        // LastClick.
        if (CheckLastClick())
            return;

        if (!DragPanelRef || (DragPanelRef && !DragPanelRef.IsDragActive))
        {
            this.Invoke("OnClick", 0.01f);
        }



        if (DragPanelRef && DragPanelRef.IsDragActive)
        {
            DragPanelRef.OnTouchEnd();
        }
    }
    //Returns True if we should prevent interactaction
    public static bool CheckLastClick()
    {
        // Example: a press accepted at 10.0 s sets LastClick to 10.0; one at 10.3 s is rejected
        // and leaves it unchanged; one at 10.45 s is accepted. The time is stored even if the
        // caller then discards the press.
        if (Time.realtimeSinceStartupAsDouble < LastClick + TouchCooldown)
        {
            return true;
        }
        LastClick = Time.realtimeSinceStartupAsDouble;
        return false;

    }

    public void OnTouchUpdated(HandTrackingInputEventData eventData)
    {
        if (DragPanelRef)
        {

            DragPanelRef.UpdatedPointerPos(eventData.InputData);
        }
    }
    #region PointerOLD

    //for regular clicks
    public virtual void OnPointerClick(PointerEventData p)
    {

        if (CheckLastClick())
            return;

        if (btn && btn.interactable)
        {
            this.Invoke("OnClick", 0.01f);
        }
    }

    #endregion

    #region PIntNEW

    public virtual void OnPointerClicked(MixedRealityPointerEventData eventData)
    {
        if (CheckLastClick())
        {
            return;
        }

        if (DragPanelRef && DragPanelRef.IsDragActive)
        {
            return;
        }

        // Unlike the touch path, this pointer click does not end an active drag; OnPointerUp does
        // that.
        this.Invoke("OnClick", 0.01f);
    }

    public virtual void OnPointerDown(MixedRealityPointerEventData eventData)
    {

        OnPointerDownEvent?.Invoke();

        if (GlobalAudioPlayer.Instance != null)
        {
            GlobalAudioPlayer.Instance.PlaySound("XR Pressed", gameObject);
        }
        if (DragPanelRef)
        {

            DragPanelRef.OnStartDrag(eventData.Pointer.Position);
        }
    }
    public void OnPointerDragged(MixedRealityPointerEventData eventData)
    {

        if (DragPanelRef)
        {

            DragPanelRef.UpdatedPointerPos(eventData.Pointer.Position);
        }
    }

    /// <summary>
    /// Calls OnTouchEnd whenever a drag panel is set, whether or not a drag is active; the press
    /// itself comes from OnPointerClicked.
    /// </summary>
    public virtual void OnPointerUp(MixedRealityPointerEventData eventData)
    {
        OnPointerUpEvent?.Invoke();
       
        if (GlobalAudioPlayer.Instance != null)
        {
            GlobalAudioPlayer.Instance.PlaySound("XR Unpressed", gameObject);
        }

        if (DragPanelRef)
        {

            DragPanelRef.OnTouchEnd();
        }
    }

    #endregion

    #region Tracking

    public void OnFocusEnter(FocusEventData eventData)
    {
        if (MRTKHighlightRef)
        {
            MRTKHighlightRef.AnimateInHighlightPlate();
        }

        OnPointerEnter.Invoke();

    }

    public void OnFocusExit(FocusEventData eventData)
    {
        if (MRTKHighlightRef)
        {
            MRTKHighlightRef.AnimateOutHighlightPlate();
        }

        OnPointerExit.Invoke();
    }

    #endregion



}
