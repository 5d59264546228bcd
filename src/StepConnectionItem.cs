/*
 * UI row for one ConnectionData. Init copies the name and default flag into the input field and
 * toggle, OnDataChanged writes edits back, and OnRemove asks the owning StepConnectionList to drop
 * the row by ListId.
 */
using UnityEngine;
using SELVEVIK.Data;
using UnityEngine.UI;
using TMPro;

public class StepConnectionItem : MonoBehaviour
{
    public InputField ConnectionName;
    /// <summary>
    /// This row's index in the owner's AllConnectionsData; the list renumbers it after each
    /// removal.
    /// </summary>
    public int ListId;
    public StepConnectionList StepConnectionList;
    public ConnectionData ThisConnectionData;
    public Toggle isDefault;

    public void Init(ConnectionData data, int id)
    {
        ThisConnectionData = data;
        ListId = id;
        ConnectionName.text = ThisConnectionData.ConnectionName;
        isDefault.isOn = ThisConnectionData.IsDefault;
    }

    public void OnDataChanged()
    {
        // Skips writes while the owning list is populating, when Init's widget updates can raise
        // change events.
        if (!StepConnectionList.IsPopulatingList)
        {
            ThisConnectionData.ConnectionName = ConnectionName.text;
            ThisConnectionData.IsDefault = isDefault.isOn;
        }
    }

    public void OnRemove()
    {
        StepConnectionList.RemoveConnectionFromList(ListId);
    }

}
