/*
 * Shows a continue button whose visibility and label follow the active procedure node, and raises
 * the request-next-node event when it is clicked. The button appears only when the node has an
 * interaction item whose reference passes IsStringEvent. It hides when the node is null or the
 * procedure closes. Its label comes from the first matching item's text.
 */
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;

public class ProcedureNodeCustomButtonViewer : MonoBehaviour
{
    [SerializeField] private FrontlineButton continueButton;
    [SerializeField] private ScriptableEventInvoker requestNextProcedureNodeEvent;
    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
    [SerializeField] private ScriptableVariable<int> activeInteractionIndex;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;

    private void Awake()
    {
        continueButton.clicked += () => { requestNextProcedureNodeEvent.Invoke(); };
        activeProcedureNode.Connect(this, OnProcedureNodeChanged);
        isProcedureOpen.Connect(this, OnProcedureOpenChanged);
        // Starts hidden until a node with a matching item arrives.
        SetButtonVisibility(false);
    }

    private void OnProcedureOpenChanged(bool state)
    {
        if (!state) SetButtonVisibility(false);
    }

    private void OnProcedureNodeChanged(Node data)
    {
        if (data == null)
        {
            SetButtonVisibility(false);
            return;
        }

        // Null items and items with a null reference are skipped rather than throwing. For
        // example, items [null, item whose reference is not a string event] give false, which
        // hides the button.
        var hasCustomButtonTrigger = data.NodeInteractionItems != null &&
                                     data.NodeInteractionItems
                                         .Where(item => item != null && item.InteractionIouiRef != null)
                                         .Any(item => item.InteractionIouiRef.IsStringEvent());
        SetContinueButton(hasCustomButtonTrigger);
    }

    private void SetContinueButton(bool state)
    {
        SetButtonVisibility(state);

        if (state)
        {
            // The label is read from the first item that matched the string-event check.
            var customButtonText = activeProcedureNode.Value?.NodeInteractionItems?
                .FirstOrDefault(item => item != null && item.InteractionIouiRef != null &&
                                        item.InteractionIouiRef.IsStringEvent())
                ?.StringInteractionParams.Text;
            // When the matched item has no text, the label falls back to "Continue".
            continueButton.textRef.text = customButtonText.IsNullOrEmpty() ? "Continue" : customButtonText;
        }
    }

    private void SetButtonVisibility(bool state)
    {
        continueButton.gameObject.SetActive(state);
    }
}
