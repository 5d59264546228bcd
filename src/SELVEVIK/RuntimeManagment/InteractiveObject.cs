/*
 * Turns mouse enter, exit, down and up on a collider into UnityEvents, with the press acting once:
 * after the first accepted press IsEnabled is false and later presses are ignored until the
 * component is enabled again. A press can also raise a scriptable event that plays a step, and the
 * collider is switched on or off depending on the active procedure mod's AWAIT_USER_INPUT feature.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;
using UnityEngine.Events;

namespace SELVEVIK.RuntimeManagment
{
    public class InteractiveObject : MonoBehaviour
    {
        public bool DebugCurser;

        public Collider ColliderRef;

        public bool IsEnabled;

        public bool PlayStepOnRuntimeManager;
        [SerializeField] private ScriptableEventInvoker playActiveNodeStepEvent;

        public bool TurnOffColliderOnDown = true;

        public UnityEvent OnTouchEnterEvent;
        public UnityEvent OnTouchExitEvent;
        public UnityEvent OnTouchDownEvent;
        public UnityEvent OnTouchUpEvent;

        public UnityEvent OnEnabledEvent;
        public UnityEvent OnDisenableEvent;

        public int RequiredTool;

        public void OnMouseEnter()
        {
            DebugCurser = true;
            OnTouchEnterEvent.Invoke();
        }

        /// <summary>
        /// The collider is changed only when the active mod's AWAIT_USER_INPUT feature is set;
        /// switching it off also needs TurnOffColliderOnDown.
        /// </summary>
        public void SetColiderState(bool state)
        {
            if (!ColliderRef)
            {
                ColliderRef = transform.GetComponent<Collider>();
            }

            if (state)
            {
                if (ColliderRef && ProcedureModsManager.ActiveMod.Features.AWAIT_USER_INPUT)
                {
                    ColliderRef.enabled = state;
                }
            }
            else
            {
                if (ColliderRef && ProcedureModsManager.ActiveMod.Features.AWAIT_USER_INPUT && TurnOffColliderOnDown)
                {
                    ColliderRef.enabled = state;
                }
            }
        }

        /// <summary>
        /// Listeners run before IsEnabled becomes true, and OnDisable clears it before its
        /// listeners run, so listeners see false in both.
        /// </summary>
        public void OnEnable()
        {
            OnEnabledEvent.Invoke();
            IsEnabled = true;
        }

        public void OnDisable()
        {
            IsEnabled = false;
            OnDisenableEvent.Invoke();
        }


        public void OnMouseExit()
        {
            DebugCurser = false;
            OnTouchExitEvent.Invoke();
        }

        public void OnMouseDown()
        {
            // The collider is switched off before the IsEnabled check, so a press on an already
            // used object still disables it.
            if (ColliderRef && TurnOffColliderOnDown)
            {
                ColliderRef.enabled = false;
            }

            if (!IsEnabled)
            {
                return;
            }

            IsEnabled = false;
            OnTouchDownEvent.Invoke();
            
            if (PlayStepOnRuntimeManager)
            {
                playActiveNodeStepEvent.Invoke();
            }
        }

        public void OnMouseUp()
        {
            OnTouchUpEvent.Invoke();
        }

        private void Start()
        {
            if (!ColliderRef)
            {
                ColliderRef = transform.GetComponent<Collider>();
            }
        }
    }
}
