/*
 * Forwards the editor's save and close button clicks to scriptable events, and their listeners do
 * the work. Handlers are attached on enable and detached on disable, so a disabled viewer raises
 * nothing and re-enabling does not subscribe twice.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;

public class DigitalTwinEditorViewer : MonoBehaviour
{
    [SerializeField] private FrontlineButton saveChangesButton;
    [SerializeField] private FrontlineButton closeButton;

    [SerializeField] private ScriptableEventInvoker onSaveChangesButtonPressedEvent;
    [SerializeField] private ScriptableEventInvoker onCloseButtonPressedEvent;


    private void OnEnable()
    {
        saveChangesButton.clicked += OnSaveChangesButtonPressed;
        closeButton.clicked += OnCloseEditorButtonPressed;
    }

    private void OnDisable()
    {
        saveChangesButton.clicked -= OnSaveChangesButtonPressed;
        closeButton.clicked -= OnCloseEditorButtonPressed;
    }

    private void OnSaveChangesButtonPressed()
    {
        onSaveChangesButtonPressedEvent.Invoke();
    }

    private void OnCloseEditorButtonPressed()
    {
        onCloseButtonPressedEvent.Invoke();
    }
}
