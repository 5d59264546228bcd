/*
 * Reports press state as one bool event: true on pointer down and false on pointer up. It also
 * reports false when the component is disabled, so listeners are not left thinking it is still
 * pressed.
 */
using System;
using UnityEngine.EventSystems;

public class PointerListener : UnityEngine.MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public event Action<bool> onPointerState;

    public void OnPointerDown(PointerEventData eventData)
    {
        OnPointerDown();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        onPointerUp();
    }

    public void onPointerUp()
    {
        this.onPointerState?.Invoke(false);
    }

    public void OnPointerDown()
    {
        this.onPointerState?.Invoke(true);
    }

    private void OnDisable()
    {
        this.onPointerState?.Invoke(false);
    }
}
