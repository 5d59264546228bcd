/*
 * Holds two input relays. ForwardMouseEvents takes Unity mouse callbacks and Mixed Reality Toolkit
 * pointer events on its own object and sends each one by name to a target GameObject, under its
 * own name and under the same name with an Event suffix. Pointer down and pointer up also run the
 * mouse down and up forwards, so the target receives both forms. ObjectInputEvents turns Unity's
 * mouse callbacks, or messages of the same names, into UnityEvents assigned in the inspector.
 */
using SELVEVIK.Tools;
using Microsoft.MixedReality.Toolkit.Input;
using UnityEngine;
using UnityEngine.Events;

namespace SELVEVIK.RuntimeManagment.Extract
{
    public class ForwardMouseEvents : MonoBehaviour, IMixedRealityPointerHandler
    {
        /// <summary>
        /// The target of every forwarded message; the mouse methods send to it directly, while the
        /// pointer methods skip their own message when it is missing.
        /// </summary>
        public GameObject ForwadMouseEventsGameObject;

        public void OnMouseEnter()
        {
            ForwadMouseEventsGameObject.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
            // DontRequireReceiver lets the target leave out either handler without Unity logging
            // an error.
            ForwadMouseEventsGameObject.SendMessage("OnMouseEnterEvent", SendMessageOptions.DontRequireReceiver);
        }

        public void OnMouseExit()
        {
            ForwadMouseEventsGameObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
            ForwadMouseEventsGameObject.SendMessage("OnMouseExitEvent", SendMessageOptions.DontRequireReceiver);
        }

        public void OnMouseOver()
        {
            ForwadMouseEventsGameObject.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
            ForwadMouseEventsGameObject.SendMessage("OnMouseOverEvent", SendMessageOptions.DontRequireReceiver);
        }

        public void OnMouseDown()
        {
            ForwadMouseEventsGameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            ForwadMouseEventsGameObject.SendMessage("OnMouseDownEvent", SendMessageOptions.DontRequireReceiver);
        }

        public void OnMouseUp()
        {
            ForwadMouseEventsGameObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            ForwadMouseEventsGameObject.SendMessage("OnMouseUpEvent", SendMessageOptions.DontRequireReceiver);
        }

        public void SetActiveControllerRaycaster(GameObject raycasterRef)
        {
            ForwadMouseEventsGameObject.SendMessage("SetActiveControllerRaycaster", raycasterRef, SendMessageOptions.DontRequireReceiver); //a message to control all of the objects controller in unity
        }

        /// <summary>
        /// Pointer messages carry the toolkit's event data as their argument.
        /// </summary>
        public void OnPointerClicked(MixedRealityPointerEventData eventData)
        {
            if (ForwadMouseEventsGameObject)
                ForwadMouseEventsGameObject.SendMessage("OnPointerClicked", eventData, SendMessageOptions.DontRequireReceiver);
        }

        public void OnPointerDown(MixedRealityPointerEventData eventData)
        {
            if (ForwadMouseEventsGameObject)
                ForwadMouseEventsGameObject.SendMessage("OnPointerDown", eventData, SendMessageOptions.DontRequireReceiver);

            // Also sends the mouse-style down messages, so receivers that only handle mouse
            // messages react to pointer presses.
            OnMouseDown();
        }

        public void OnPointerDragged(MixedRealityPointerEventData eventData)
        {
            if (ForwadMouseEventsGameObject)
                ForwadMouseEventsGameObject.SendMessage("OnPointerDragged", eventData, SendMessageOptions.DontRequireReceiver);
        }

        public void OnPointerUp(MixedRealityPointerEventData eventData)
        {
            if (ForwadMouseEventsGameObject)
                ForwadMouseEventsGameObject.SendMessage("OnPointerUp", eventData, SendMessageOptions.DontRequireReceiver);

            // Likewise sends the mouse-style up messages after the pointer one.
            OnMouseUp();
        }
    }


    /// <summary>
    /// Each callback invokes the UnityEvent with the matching name, so behaviour is wired in the
    /// inspector instead of in code.
    /// </summary>
    public class ObjectInputEvents : MonoBehaviour
    {
        [SerializeField] public UnityEvent OnMouseEnterEvent;
        [SerializeField] public UnityEvent OnMouseExitEvent;
        [SerializeField] public UnityEvent OnMouseOverEvent;
        [SerializeField] public UnityEvent OnMouseDownEvent;
        [SerializeField] public UnityEvent OnMouseUpEvent;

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
}
