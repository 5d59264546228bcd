using UnityEngine;

/// <summary>
/// Relays mouse callbacks from this collider to another object. DontRequireReceiver means a target
/// without a handler is ignored and no error is raised.
/// </summary>
public class ForwardMouseEvents : MonoBehaviour
{
    /// <summary>
    /// Must be assigned, because every forward dereferences it.
    /// </summary>
    public GameObject ForwadMouseEventsGameObject; // Это объект, на который коллайдер посылает информацию

    // Вся логика обработки событий с коллайдера находится у объекта, указанного в "Forwad Mouse Events Game Object"
    public void OnMouseEnter()
    {
        ForwadMouseEventsGameObject.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
    }
    public void OnMouseExit()
    {
        ForwadMouseEventsGameObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
    }
    public void OnMouseOver()
    {
        ForwadMouseEventsGameObject.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
    }
    public void OnMouseDown()
    {
        ForwadMouseEventsGameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
    }
    public void OnMouseUp()
    {
        ForwadMouseEventsGameObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
    }

    public void SetActiveControllerRaycaster( GameObject raycasterRef)
    {
        // The raycaster reference is passed on as the message argument.
        ForwadMouseEventsGameObject.SendMessage("SetActiveControllerRaycaster", raycasterRef,SendMessageOptions.DontRequireReceiver);
    }

}
