/*
 * Shows one prerequisite row. It holds the procedure and its position in the owning list. Removal
 * passes that position back, so ListId must stay equal to the row's index, which RefreshListId
 * maintains.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProcedurePreRequiredItem : MonoBehaviour
{
    public Text PreRequiredName;
    public int ListId;
    public ProcedurePreRequiredList ListManager;
    public SELVEVIK.Data.Procedure ProcedureRef;

    public void Init(string procedureName, int id, SELVEVIK.Data.Procedure procedure)
    {

        ListId = id;
        PreRequiredName.text = procedureName;
        ProcedureRef = procedure;
    }

    //Call From UI
    public void OnRemove()
    {
        ListManager.RemovePreRequired(ListId);
    }
}
