using Microsoft.MixedReality.Toolkit.Input;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns the MRTK focus, pointer and hand-touch events a UI object receives into the EventSystem
/// pointer events its uGUI handlers expect, so controls built for the mouse also answer hands and
/// XR pointers.
/// </summary>
public static class FrontlineUIXRUtils
{
    public static void HandleFocusEnterEvent(FocusEventData eventData, GameObject target)
    {
        Execute(target, ExecuteEvents.pointerEnterHandler);
    }

    public static void HandleFocusExitEvent(FocusEventData eventData, GameObject target)
    {
        Execute(target, ExecuteEvents.pointerExitHandler);
    }

    public static void HandlePointerDownEvent(MixedRealityPointerEventData eventData, GameObject target)
    {
        Execute(target, ExecuteEvents.pointerDownHandler);
    }

    public static void HandlePointerDraggedEvent(MixedRealityPointerEventData eventData, GameObject target)
    {
        Execute(target, ExecuteEvents.dragHandler);
    }

    public static void HandlePointerUpEvent(MixedRealityPointerEventData eventData, GameObject target)
    {
        Execute(target, ExecuteEvents.pointerUpHandler);
    }

    /// <summary>
    /// With selectTarget the object also becomes the EventSystem's selected one before the click.
    /// </summary>
    public static void HandlePointerClickedEvent(MixedRealityPointerEventData eventData, GameObject target, bool selectTarget)
    {
        if (selectTarget && EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(target);
        }

        Execute(target, ExecuteEvents.pointerClickHandler);
    }

    /// <summary>
    /// A finger touching the control: the pointer enters it and presses.
    /// </summary>
    public static void HandleTouchStartedEvent(HandTrackingInputEventData eventData, GameObject target)
    {
        Execute(target, ExecuteEvents.pointerEnterHandler);
        Execute(target, ExecuteEvents.pointerDownHandler);
    }

    /// <summary>
    /// The finger leaving the control: release, click, and the pointer leaves.
    /// </summary>
    public static void HandleTouchCompletedEvent(HandTrackingInputEventData eventData, GameObject target)
    {
        Execute(target, ExecuteEvents.pointerUpHandler);
        Execute(target, ExecuteEvents.pointerClickHandler);
        Execute(target, ExecuteEvents.pointerExitHandler);
    }

    public static void HandleTouchUpdatedEvent(HandTrackingInputEventData eventData, GameObject target)
    {
        Execute(target, ExecuteEvents.dragHandler);
    }

    private static void Execute<T>(GameObject target, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
    {
        var pointerEventData = new PointerEventData(EventSystem.current)
        {
            button = PointerEventData.InputButton.Left,
            pointerEnter = target
        };
        ExecuteEvents.Execute(target, pointerEventData, handler);
    }
}
