using SELVEVIK.Data;

public partial class ProcedureFlowController
{
    /// <summary>
    /// The user confirmed the open warning popup: the session records it by its header, the step
    /// counts it, and the step's next warning popup opens, or the popup closes once all are
    /// confirmed.
    /// </summary>
    private void OnActivePopupConfirmed()
    {
        Node step = activeProcedureNode.Value;
        Node popup = activeProcedureNodePopup.Value;
        if (step == null || popup == null)
        {
            return;
        }

        acknowledgePopupEvent.Invoke(popup.StepHeader);
        step.PopupsConfirmed++;
        if (step.PopupsConfirmed >= step.WarningPopupIdentifiers.Count)
        {
            // Nothing is left to confirm, so the step's next button no longer waits on a popup.
            activeProcedureNodePopup.Value = null;
        }

        OpenWarningPopups();
    }
}
