/*
 * Maps the Return key to trigger events: pressing it invokes OnTriggerPressed and releasing it
 * invokes OnTriggerUpEvent. Both are skipped in any frame where an arrow key goes down.
 * controllerConnected is not read here.
 */
using UnityEngine;
using UnityEngine.Events;
public class LenovoController : MonoBehaviour
{
    public UnityEvent OnTriggerPressed;
    public UnityEvent OnTriggerUpEvent;
    public bool controllerConnected;
    void Update()
    {
        if (!Input.GetKeyDown(KeyCode.UpArrow)
            && !Input.GetKeyDown(KeyCode.DownArrow)
            && !Input.GetKeyDown(KeyCode.LeftArrow)
            && !Input.GetKeyDown(KeyCode.RightArrow)
            )
        {
            // Because of the else, a press and a release in the same frame report only the press.
            if (Input.GetKeyDown(KeyCode.Return))
            {
                OnTriggerPressed.Invoke();
            }

            else if (Input.GetKeyUp(KeyCode.Return))
            {
                OnTriggerUpEvent.Invoke();
            }
        }
    }
}
