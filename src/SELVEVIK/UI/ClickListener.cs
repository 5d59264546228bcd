/*
 * Sends UI pointer clicks to one of two inspector events, chosen by the pointer id.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace SELVEVIK.UI
{
    public class ClickListener : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent OnMouseRightClick;
        public UnityEvent OnClick;

        public void OnPointerClick(PointerEventData eventData)
        {
            // Unity's mouse ids are left -1, right -2 and middle -3, and touches are 0 and up. So
            // right and middle clicks fire OnMouseRightClick, while left clicks and taps fire
            // OnClick.
            if (eventData.pointerId < PointerInputModule.kMouseLeftId)
            {
                OnMouseRightClick.Invoke();
            }
            else
            {
                OnClick.Invoke();
            }
        }
    }
}
