/*
 * Filters the scheduling panel's time zone list by a case-insensitive substring of the search
 * text. It hands the matches to the panel, which shows them and indexes selections into them.
 */
using SELVEVIK.UI;
using MaterialUI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class SearchTimezone : MonoBehaviour
{
    [SerializeField] SupportRoomSchedualeSetup schedualeSetup;

    public TMP_InputField searchField;
    public List<SupportRoomSchedualeSetup.TimeZoneOption> Result;

    void Awake()
    {
        // Registers itself so the panel can clear the search field after a selection.
        schedualeSetup.searchTz = this;
    }

    public void OnSearch()
    {
        Result = schedualeSetup.TimeZoneOptionsRef.FindAll(x => x.text.ToLower().Contains(searchField.text.ToLower()));
        schedualeSetup.SetData(Result);
    }

    public void ResetInput()
    {
        searchField.text = "";
    }

}
