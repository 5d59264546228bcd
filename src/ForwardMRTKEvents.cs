/*
 * Relays MRTK pointer and focus events received on this object to another GameObject. Each handler
 * sends a message with the same method name and the original event data. When no target is
 * assigned, every handler does nothing.
 */
using Microsoft.MixedReality.Toolkit.Input;
using UnityEngine;

public class ForwardMRTKEvents : MonoBehaviour, IMixedRealityPointerHandler, IMixedRealityFocusHandler
{
    /// <summary>
    /// Receiver of the relayed events; its components need only implement the handlers they care
    /// about.
    /// </summary>
    public GameObject ForwardEventTo;

    public void OnPointerClicked(MixedRealityPointerEventData eventData)
    {
        if (ForwardEventTo)
        {
            // SendMessage calls the named method on every component of the target, and
            // DontRequireReceiver suppresses the error when none has it.
            ForwardEventTo.SendMessage("OnPointerClicked", eventData, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnPointerDown(MixedRealityPointerEventData eventData)
    {
        if (ForwardEventTo)
        {
            ForwardEventTo.SendMessage("OnPointerDown", eventData, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnPointerDragged(MixedRealityPointerEventData eventData)
    {
        if (ForwardEventTo)
        {
            ForwardEventTo.SendMessage("OnPointerDragged", eventData, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnPointerUp(MixedRealityPointerEventData eventData)
    {
        if (ForwardEventTo)
        {
            ForwardEventTo.SendMessage("OnPointerUp", eventData, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnFocusEnter(FocusEventData eventData)
    {
        if (ForwardEventTo)
        {
            ForwardEventTo.SendMessage("OnFocusEnter", eventData, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnFocusExit(FocusEventData eventData)
    {
        if (ForwardEventTo)
        {
            ForwardEventTo.SendMessage("OnFocusExit", eventData, SendMessageOptions.DontRequireReceiver);
        }
    }
}
