/*
 * Turns Unity's mouse messages for this object's collider into inspector-assigned UnityEvents, one
 * per message, so responses are wired in the editor rather than in code.
 */
using UnityEngine;
using UnityEngine.Events;

public class ObjectInputEvents : MonoBehaviour
{
    public UnityEvent OnMouseEnterEvent;
    public UnityEvent OnMouseExitEvent;
    public UnityEvent OnMouseOverEvent;
    public UnityEvent OnMouseDownEvent;
    public UnityEvent OnMouseUpEvent;

    public void OnMouseEnter()
    {
        OnMouseEnterEvent.Invoke();
    }
    public void OnMouseExit()
    {
        OnMouseExitEvent.Invoke();
    }
    public void OnMouseOver()
    {
        OnMouseOverEvent.Invoke();
    }
    public void OnMouseDown()
    {
        OnMouseDownEvent.Invoke();
    }
    public void OnMouseUp()
    {
        OnMouseUpEvent.Invoke();
    }
}
