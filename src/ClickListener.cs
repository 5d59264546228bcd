/*
 * Raises one of two UnityEvents for a pointer click, told apart by the event's pointer id.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ClickListener : MonoBehaviour, IPointerClickHandler
{
    public UnityEvent OnMouseRightClick;
    public UnityEvent OnClick;

    public void OnPointerClick(PointerEventData eventData)
    {
       // Unity's event system gives the mouse ids -1 (left), -2 (right) and -3 (middle), so right
       // and middle clicks land here; touches use ids 0 and up and take the OnClick branch.
       if(eventData.pointerId < -1)
       {
           OnMouseRightClick.Invoke();
       }
       else
       {
           OnClick.Invoke();
       }   
    }
}
