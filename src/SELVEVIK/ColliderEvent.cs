/*
 * Raises inspector-assigned UnityEvents when another collider enters or leaves this object's
 * trigger. It fires either for one chosen GameObject or, when CollideWith is empty, for any
 * collider. Despite their names, the enter and exit events are driven by OnTriggerEnter and
 * OnTriggerExit, not by the collision callbacks.
 */
using UnityEngine;

namespace SELVEVIK
{
    public class ColliderEvent : MonoBehaviour
    {
        [System.Serializable]
        public class EventsProperties
        {
            public UnityEngine.Events.UnityEvent OnCollisionEnter;
            public UnityEngine.Events.UnityEvent OnCollisionExit;
        }

        [Tooltip("If left blank will run the event on collision with every object")]
        public GameObject CollideWith;
        public EventsProperties Events;   
        private void OnTriggerEnter(Collider other)
        {
            if (CollideWith != null)
            {
                // Compares the GameObject that owns the other collider, so a collider on a child
                // of CollideWith does not match.
                if (other.gameObject == CollideWith)
                {
                    Events?.OnCollisionEnter?.Invoke();
                }
            }   
            else
            {
                Events?.OnCollisionEnter?.Invoke();
            }        
        }

        private void OnTriggerExit(Collider other)
        {
            if (CollideWith != null)
            {
                if (other.gameObject == CollideWith)
                {
                    Events?.OnCollisionExit?.Invoke();
                }
            }
            else
            {
                Events?.OnCollisionExit?.Invoke();
            }
        }

        [Space(30)]
        [TextArea(7, 7)]
        [Tooltip("Doesn't do anything. Just comments shown in inspector")]
        public string Note = @"Both GameObjects must contain a Collider component. One must have Collider.isTrigger enabled, and contain a Rigidbody. If both GameObjects have Collider.isTrigger enabled, no collision happens. The same applies when both GameObjects do not have a Rigidbody component.";
    }
}
