/*
 * Slider that reports the start and end of a pointer interaction through two C# events. The end
 * event carries the slider's value after release. The empty drag handlers complete the drag
 * interfaces the class declares.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UI = UnityEngine.UI;

public class FrontlineSlider : UI.Slider, IBeginDragHandler, IEndDragHandler
{
    public event Action onDragStartEvent;
    public event Action<float> onDragEndEvent;

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        // Raised before the base press handling, so listeners hear of the start before the press
        // moves the value.
        onDragStartEvent?.Invoke();
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        // Raised after base handling, so the value passed is the one left by the release.
        onDragEndEvent?.Invoke(this.value);
    }
}
