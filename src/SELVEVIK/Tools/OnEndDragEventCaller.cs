/*
 * Forwards the EventSystem begin-drag, drag and end-drag callbacks that this object receives to
 * UnityEvents set in the Inspector, passing the PointerEventData on unchanged. Unity serializes a
 * generic UnityEvent only through a concrete serializable subclass, which
 * PointerEventDataUnityEvent provides.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELVEVIK.Tools
{
[System.Serializable]
public class PointerEventDataUnityEvent : UnityEngine.Events.UnityEvent<PointerEventData>{}
public class ForwardUIEvents : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public PointerEventDataUnityEvent OnBeginDragForward;
    public PointerEventDataUnityEvent OnDragForward;
    public PointerEventDataUnityEvent OnEndDragForward;
    public void OnBeginDrag(PointerEventData eventData)
    {
        OnBeginDragForward.Invoke(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        OnDragForward.Invoke(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        OnEndDragForward.Invoke(eventData);
    }

    void Start()
    {
    }

    void Update()
    {

    }
}
}
