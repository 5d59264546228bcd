using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[Serializable]
public class PointerEventDataUnityEvent:UnityEvent<PointerEventData>{}

/// <summary>
/// UI Elements AKA "Central Hub" will receieve events that won't register on children, such as elements lower in the hierarchy and inside a scroll rect. Scroll rect don't support IDragHandler for children.
/// </summary>
public class ForwardUIEvents : MonoBehaviour,IDragHandler,IBeginDragHandler,IEndDragHandler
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

    // Update is called once per frame
    void Update()
    {
        
    }
}
