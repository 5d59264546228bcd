/*
 * Maps Unity mouse callbacks and Mixed Reality Toolkit touch, pointer and focus callbacks onto the
 * same five UnityEvents, so mouse, hand and pointer input all reach the same handlers. Touch start
 * and pointer down act as a mouse down, touch end and pointer up as a mouse up, and focus enter
 * and exit as mouse enter and exit. Unlike InteractiveObject, there is no gating, so every down
 * fires.
 */
using UnityEngine;
using Microsoft.MixedReality.Toolkit.Input;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class InteractiveObjectEvents : MonoBehaviour, IPointerClickHandler,
                                        IMixedRealityTouchHandler,IMixedRealityPointerHandler,IMixedRealityFocusHandler
{

    public UnityEvent OnTouchEnterEvent;
    public UnityEvent OnTouchExitEvent;
    public UnityEvent OnTouchDownEvent;
    public UnityEvent OnTouchUpEvent;
    public UnityEvent OnEnabledEvent;

    public void OnMouseEnter()
    {
        OnTouchEnterEvent.Invoke();
    }
    
    public void OnEnable()
    {
        OnEnabledEvent.Invoke();
    }
    
    public void OnMouseExit()
    {
        OnTouchExitEvent.Invoke();
    }

    public void OnMouseDown()
    {
        OnTouchDownEvent.Invoke();
    }

    public void OnMouseUp()
    {
        OnTouchUpEvent.Invoke();
    }

    void Start()
    {
    }

    void Update()
    {

    }

    public void OnPointerClick(PointerEventData eventData)
    {

    }

    public void OnTouchStarted(HandTrackingInputEventData eventData)
    {
        OnMouseDown();
    }

    public void OnTouchCompleted(HandTrackingInputEventData eventData)
    {
        OnMouseUp();
    }

    public void OnTouchUpdated(HandTrackingInputEventData eventData)
    {
    }

    public void OnPointerDown(MixedRealityPointerEventData eventData)
    {
        OnMouseDown();
    }

    public void OnPointerDragged(MixedRealityPointerEventData eventData)
    {
    }

    public void OnPointerUp(MixedRealityPointerEventData eventData)
    {
        OnMouseUp();
    }

    public void OnPointerClicked(MixedRealityPointerEventData eventData)
    {
    }
    public void OnFocusEnter(FocusEventData eventData)
    {
        OnMouseEnter();
    }

    public void OnFocusExit(FocusEventData eventData)
    {
        OnMouseExit();
    }
}
