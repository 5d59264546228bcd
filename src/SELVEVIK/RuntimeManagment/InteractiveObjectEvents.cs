/*
 * Forwards mouse enter, exit, down and up, and component enabling, to UnityEvents, each raised
 * only while IsEnabled is true. SetEnabledState switches all five at once; unlike
 * InteractiveObject, nothing here changes IsEnabled on its own.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SELVEVIK.RuntimeManagment
{
    public class InteractiveObjectEvents : MonoBehaviour
    {
        public UnityEvent OnTouchEnterEvent;
        public UnityEvent OnTouchExitEvent;
        public UnityEvent OnTouchDownEvent;
        public UnityEvent OnTouchUpEvent;

        public UnityEvent OnEnabledEvent;

        public bool IsEnabled = true;

        public void OnMouseEnter()
        {
            if (IsEnabled)
            {
                OnTouchEnterEvent.Invoke();
            }
        }

        public void OnEnable()
        {
            if (IsEnabled)
            {
                OnEnabledEvent.Invoke();
            }
        }

        public void OnMouseExit()
        {
            if (IsEnabled)
            {
                OnTouchExitEvent.Invoke();
            }
        }

        public void OnMouseDown()
        {
            if (IsEnabled)
            {
                OnTouchDownEvent.Invoke();
            }
        }

        public void OnMouseUp()
        {
            if (IsEnabled)
            {
                OnTouchUpEvent.Invoke();
            }
        }

        void Start()
        {
        }

        void Update()
        {
        }

        public void SetEnabledState(bool state)
        {
            IsEnabled = state;
        }
    }
}
