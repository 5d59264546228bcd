using System.Linq;
using SELVEVIK.Data;

public partial class ProcedureRuntimeManager
{
    /// <summary>
    /// Follows the connection that leads to the chosen next node (the first connection when none
    /// does); with no next node the run ends and its summary shows.
    /// </summary>
    private void ActivateNextNode()
    {
        Node activeNode = activeProcedureNode.Value;
        ConnectionData chosenConnection = activeNode?.ConnectionsData.FirstOrDefault(connection => connection.ConnectedTo == nextProcedureNodeId.Value);
        int connectionId = chosenConnection == null ? 0 : activeNode.ConnectionsData.IndexOf(chosenConnection);

        Node nextNode = GetNextNode(activeNode, connectionId);
        if (nextNode != null)
        {
            ActivateStep(nextNode);
        }
        else
        {
            GoToEndNode();
        }
    }

    /// <summary>
    /// Counts the confirmation and closes the popup; OpenWarningPopups opens it again until the
    /// step's popups are all confirmed.
    /// </summary>
    private void OnActivePopupConfirmed()
    {
        activeProcedureNode.Value.PopupsConfirmed++;
        isProcedureNodePopupOpen.Value = false;
        OpenWarningPopups();
    }
}
