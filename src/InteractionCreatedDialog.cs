/*
 * Dialog shown after an interaction is created. It offers a new blank interaction, a new one with
 * the same setup, continued editing of the current one, or closing. Handlers are added on enable
 * and cleared on disable, so showing the dialog again does not stack them.
 */
using SELVEVIK.Interactions;
using UnityEngine;
using UnityEngine.UI;

public class InteractionCreatedDialog : MonoBehaviour
{
    public CustomInteractionEditor manager;

    [SerializeField] private FrontlineButton createNewWithSameSetupButton;
    [SerializeField] private FrontlineButton createNewButton;
    [SerializeField] private FrontlineButton continueEditingButton;

    [SerializeField] private FrontlineButton closeButton;

    [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventInvoker exitDigitalTwinEvent;
    [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventInvoker resetToolsEvent;

    private void OnEnable()
    {
        InitCallbacks();
    }

    private void OnDisable()
    {
        ResetCallbacks();
    }

    private void ResetCallbacks()
    {
        createNewButton.ResetEvents();
        createNewWithSameSetupButton.ResetEvents();
        continueEditingButton.ResetEvents();
        closeButton.ResetEvents();
    }

    private void InitCallbacks()
    {
        createNewButton.clicked += () => CreateNewInteraction();
        createNewWithSameSetupButton.clicked += () => CreateNewInteraction(true);
        continueEditingButton.clicked += ContinueSameInteraction;
        // Closing fires the reset-tools event before the exit event and does not hide the dialog
        // itself.
        closeButton.clicked += () =>
        {
            resetToolsEvent.Invoke();
            exitDigitalTwinEvent.Invoke();
        };
    }

    private void ContinueSameInteraction()
    {
        Show(false);
    }

    /// <summary>
    /// Hides the dialog before asking the manager for the new interaction; copyCurrent true keeps
    /// the current setup.
    /// </summary>
    private void CreateNewInteraction(bool copyCurrent = false)
    {
        Show(false);
        manager.CreateNewInteraction(copyCurrent);
    }

   public void Show(bool show)
    {
        gameObject.SetActive(show);
    }
 
}
