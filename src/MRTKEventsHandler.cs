/*
 * Forwards Mixed Reality Toolkit focus, pointer and hand-touch callbacks on this object to the
 * shared FrontlineUIXRUtils handlers. Each callback passes its event data and this component's own
 * GameObject through unchanged, so all the behaviour sits in those static handlers. The component
 * only has to be attached to an object that MRTK can target.
 */
using Microsoft.MixedReality.Toolkit.Input;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class MRTKEventsHandler : MonoBehaviour, IMixedRealityFocusHandler, IMixedRealityPointerHandler, IMixedRealityTouchHandler
{
    public void OnFocusEnter(FocusEventData eventData)
    {
        FrontlineUIXRUtils.HandleFocusEnterEvent(eventData, gameObject);
    }

    public void OnFocusExit(FocusEventData eventData) { FrontlineUIXRUtils.HandleFocusExitEvent(eventData, gameObject); }

    public void OnPointerDown(MixedRealityPointerEventData eventData)
    {
        FrontlineUIXRUtils.HandlePointerDownEvent(eventData, gameObject);
    }

    public void OnPointerDragged(MixedRealityPointerEventData eventData)
    {
        FrontlineUIXRUtils.HandlePointerDraggedEvent(eventData, gameObject);
    }

    public void OnPointerUp(MixedRealityPointerEventData eventData)
    {
        FrontlineUIXRUtils.HandlePointerUpEvent(eventData, gameObject);
    }

    public void OnPointerClicked(MixedRealityPointerEventData eventData)
    {
        // Click is the only forwarded event with an extra argument, which is passed as false here.
        FrontlineUIXRUtils.HandlePointerClickedEvent(eventData, gameObject, false);
    }


    public void OnTouchStarted(HandTrackingInputEventData eventData)
    {
        FrontlineUIXRUtils.HandleTouchStartedEvent(eventData, gameObject);
    }

    public void OnTouchCompleted(HandTrackingInputEventData eventData)
    {
        FrontlineUIXRUtils.HandleTouchCompletedEvent(eventData, gameObject);
    }

    public void OnTouchUpdated(HandTrackingInputEventData eventData)
    {
        FrontlineUIXRUtils.HandleTouchUpdatedEvent(eventData, gameObject);
    }

}
