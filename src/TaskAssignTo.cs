/*
 * User picker with two lists. Typed text fetches matching users into SearchResults, and clicking a
 * result copies that user into SelectedResults. OK sends the selected users to the callback passed
 * to Open, then hides the picker. Open can preload starting users. In single-user mode each pick
 * replaces the earlier one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data.Users;
using MaterialUI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TaskAssignTo : MonoBehaviour
{
    public GameObject Container;

    public Transform SearchResults;
    public Transform SelectedResults;
    public GameObject ResultPrefab;
    public TMP_InputField SearchField;

    public UnityEventAppUser OnAssign;
    
    public Button OKBtn;
    public bool Intractable = true;

    /// <summary>
    /// One row per selected user. A user's email must be unique in this list.
    /// </summary>
    private List<AssigneeController> selectedUsers = new List<AssigneeController>();
    
 
    private bool isSingleUserSelect = false;
    
    UnityAction<List<AppUser>> onChoose;
    
    private void Awake()
    {
        OKBtn.onClick.AddListener(OnOKClick);
    }

    /// <summary>
    /// Does nothing when Intractable is false. The overload below still rebuilds the selected list
    /// before it returns through here.
    /// </summary>
    public void Open(bool reset = true)
    {
        if (!Intractable)
            return;

        if (reset)
            SearchField.text = "";
        
        Container.SetActive(true);
    }

    public void Open(UnityAction<List<AppUser>> onChoose, List<AppUser> startingUsers = null, bool reset = true, bool isSingleUser = false)
    {
        // Earlier selections are destroyed first, so each Open starts from startingUsers alone.
        ClearSelectedUsersList();
        if (startingUsers != null) {
            startingUsers.ForEach((user) => {
                GameObject g = GameObject.Instantiate(ResultPrefab, SelectedResults);
                var assee = g.GetComponent<AssigneeController>();
                assee.SetData(user, AddUser, DeleteUser, false);
                selectedUsers.Add(assee);
            });
        }

        isSingleUserSelect = isSingleUser;
        this.onChoose = onChoose;

        Open(reset);
    }

    private void AddSelectedUser(AppUser user) {
        // Duplicates are detected by email. Picking a user already selected only logs a message.
        var selectedUserEmails = selectedUsers.Select((e)=>e.user.Email);
        if (!selectedUserEmails.Contains(user.Email)){
            GameObject g = Instantiate(ResultPrefab, SelectedResults);
            var assee = g.GetComponent<AssigneeController>();
            assee.SetData(user, AddUser, DeleteUser, false);
            selectedUsers.Add(assee);
            
        } else {
            Debug.Log("User " + user.Email + " already selected in list");
        }
    }

    public void Close()
    {
        Container.SetActive(false);
    }

    public void Search()
    {
        // Filters the fetched rows in place. Rows are hidden, not destroyed, and inactive ones are
        // included so they can reappear.
        var item = SearchResults.GetComponentsInChildren<AssigneeController>(true);
        foreach (var t in item)
        {
            t.gameObject.SetActive(t.user.IsContain(SearchField.text));
        }
    }

    public void OnSearchstrChange(string searchStr) {

        // Searching needs at least three characters. "abc" fetches from the server and shows
        // results. "ab" switches back to the selected list.
        if (searchStr.Length > 2) {
            SelectedResults.gameObject.SetActive(false);
            SearchResults.gameObject.SetActive(true);
            UserNetworkManager.FetchUsers(searchStr).Then((users) => {
                // Old rows are destroyed before the new ones are added, so each finished fetch
                // replaces the previous results.
                DestroyList();
                    users.ForEach((user) => {

                        GameObject g = GameObject.Instantiate(ResultPrefab, SearchResults);
                        var assignee = g.GetComponent<AssigneeController>();
                        // Search rows get no delete callback. Only rows in the selected list can
                        // be removed.
                        assignee.SetData(user, AddUser, null, false);
                    });
                    Search();
            });

        }
        else {
            SelectedResults.gameObject.SetActive(true);
            SearchResults.gameObject.SetActive(false);
        }
    }

    public void DestroyList()
    {
        var item = SearchResults.GetComponentsInChildren<AssigneeController>(true);
        foreach (var t in item)
        {
            GameObject.Destroy(t.gameObject);
        }
    }

    public void ClearSelectedUsersList()
    {
        foreach (var removedUser in selectedUsers)
        {
            GameObject.Destroy(removedUser.gameObject);
        }
        selectedUsers.Clear();
    }
    
    public void GetUsersFromServer()
    {
        UserNetworkManager.GetAllDomainUsers().Then((users) => {
            DestroyList();
            users.ForEach((user) => {

                GameObject g = GameObject.Instantiate(ResultPrefab, SearchResults);
                var assignee = g.GetComponent<AssigneeController>();
                assignee.SetData(user, AddUser, null, false);
            });
        });
    }

    public void AddUser(AssigneeController user)
    {
        // In single-user mode the previous pick is cleared, so at most one user stays selected.
        if(isSingleUserSelect)
            ClearSelectedUsersList();
        
        AddSelectedUser(user.user);
        // Clearing the field makes the next change notification fall under the length check, which
        // switches back to the selected list.
        SearchField.text = "";
    }

    void DeleteUser(AssigneeController user)
    {
        selectedUsers.Remove(user);
        Destroy(user.gameObject);
    }

    public void OnOKClick()
    {
        // Sends a new list of AppUser built from the selected rows. An empty selection still calls
        // back, with an empty list.
        onChoose?.Invoke(selectedUsers.Select((e)=>e.user).ToList());

        Close();
    }
}

[System.Serializable]
public class UnityEventAppUser : UnityEvent<AppUser> { }
