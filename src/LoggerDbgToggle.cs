/*
 * Sets a debug toggle's label and starting state; the state is applied before the listener is
 * added, so setting it does not invoke onClick.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LoggerDbgToggle : MonoBehaviour
{
    [SerializeField]
    private FrontlineText toggleText;
    [SerializeField]
    private Toggle toggle;
    public void Set(string text, UnityAction<bool> onClick,bool state)
    {
        this.toggleText.text = text;
        this.toggle.isOn = state;
        this.toggle.onValueChanged.AddListener(onClick);
    }
}
