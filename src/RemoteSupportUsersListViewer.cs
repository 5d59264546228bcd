/*
 * Shows the remote support users list with a search box and forwards call requests from its items.
 * Each time the object is enabled, it waits until the list reports it is initialized and then asks
 * the list to fetch data. Draw clears the list's ignore list.
 */
using System;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using BestHTTP.Forms;
using SELVEVIK.Data.Users;
using SELVEVIK.Tools;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Dropdown = UnityEngine.UI.Dropdown;
using InputField = UnityEngine.UI.InputField;

public class RemoteSupportUsersListViewer : Viewer<NoData, CallUserItemEvents>
{
    [SerializeField] private FrontlineInputField searchInputField;
    [SerializeField] private RemoteSupportUsersRecycledList usersList;

    void Start()
    {
        // Each edit of the search text goes straight to the list's Search, and input is capped at
        // 80 characters.
        searchInputField.onValueChanged += usersList.Search;
        searchInputField.characterLimit = 80;
    }

    public override void Draw(NoData data)
    {
        usersList.ClearIgnoreList();
    }

    private void OnEnable()
    {
        UpdateUsersList();
    }

    private void UpdateUsersList()
    {
        // Exceptions thrown during this call are caught and logged, so they do not escape from
        // OnEnable.
        try
        {
            Functions.instance.ExecuteByCondition(
                () => usersList.IsInitialized,
                () => usersList.FetchData(),
                frameDurationSec: 120f
            );
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to update users list.\nError: {e}");
        }
    }

    protected override void InitEvents()
    {
        // Forwards the user picked in the list to OnCallUserClicked; the null check lets the event
        // stay unassigned.
        usersList.OnCallUser += (user) => events.OnCallUserClicked?.Invoke(user);
    }
}
