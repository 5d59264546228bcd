/*
 * Drives a recycled scrolling list of support users fetched from the network, plus two
 * views-holder types that pick up their viewer components from the item root. The list keeps two
 * collections: Data, which is what is displayed, and the shared allData variable, which
 * accumulates fetched users sorted by full name. Reaching the scroll end calls FetchData, which
 * requests PageSize users while excluding ids already received and ids being dialed; a short page
 * marks the plain or the search results as exhausted. Once plain results are exhausted, searching
 * is purely local. A coroutine posts the visible users' ids every 30 seconds to refresh their
 * last-online times.
 */
using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.CustomParams;
using Frontline.ScriptableData.Variables;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using BestHTTP;
using SELVEVIK.Data.Users;
using SELVEVIK.NetworkManagement;
using SELVEVIK.NetworkManagement.Core;
using Com.TheFallenGames.OSA.CustomAdapters.GridView;
using Newtonsoft.Json;
using Frontline.ScriptableData.Events;
using TMPro;
using UnityEngine.UI;
using DataHelpers = Com.TheFallenGames.OSA.DataHelpers;
using SELVEVIK.Static;




public class NotificationsListItemViewsHolder : BaseItemViewsHolder
{
    public NotificationOSAItem notificationItem;
    public Viewer<NotificationsListItemModel, NotificationCardEvents> viewer;

    public override void CollectViews()
    {
        base.CollectViews();
        // Both viewers are read from components on the item root, so the prefab must carry
        // NotificationOSAItem and NotificationCardViewer.
        notificationItem = root.gameObject.GetComponent<NotificationOSAItem>();
        viewer = root.gameObject.GetComponent<NotificationCardViewer>();
    }
}


public class RemoteSupportUsersRecycledList : OSA<BaseParamsWithPrefab, AppUserViewer>
{
    /// <summary>
    /// Holds the lowercased, trimmed query; an empty string means no search is active.
    /// </summary>
    private string searchText = "";
    public int PageSize = 30;
    private int lastPage = -1;
    private int lastSearchedPage = -1;
    
    DataHelpers.SimpleDataHelper<AppUser> data;
    /// <summary>
    /// Created on the first fetch with the active user's id, so that account never appears. Every
    /// fetched id is appended and sent as the exclusion list.
    /// </summary>
    List<string> idsToIgnore = null;
    int lastVisibleItemsCount = 0;
    /// <summary>
    /// Set once a fetch returns fewer than PageSize users without failing; FetchData then stops,
    /// and Search switches to local filtering.
    /// </summary>
    private bool hasNoMorePages;
    private bool hasNoMoreSearchPages;

    /// <summary>
    /// Static, so it is shared by every list instance. It holds users taken out of the list while a
    /// call to them is in progress, keyed by id.
    /// </summary>
    static Dictionary<string, AppUser> dialingUsers = new Dictionary<string, AppUser>();

    private Coroutine scrollCoroutine;
    static readonly WaitForSeconds RefreshInterval = new WaitForSeconds(30);
    static readonly WaitForSeconds RefreshBuffer = new WaitForSeconds(2);

    /// <summary>
    /// Created lazily. Search and SearchLocally read the data field directly, which relies on
    /// OnStart having touched Data first.
    /// </summary>
    public DataHelpers.SimpleDataHelper<AppUser> Data { get { if (data == null) data = new DataHelpers.SimpleDataHelper<AppUser>(this); return data; } }

    private bool IsFetching;
    
    public bool showEmailInvitationButton;
    [SerializeField] private ScriptableVariable<List<AppUser>> allData;

    [SerializeField] private ScriptableEventListener endRemoteSupportCallEvent;
    public Action<AppUser> OnCallUser;
    public Action<AppUser> OnSendUserEmail;
    private bool isSearching;

    /// <summary>
    /// Lowercases the name and email and does a substring match, so the caller must pass a
    /// lowercased query.
    /// </summary>
    private bool UserMetSearch(AppUser user, string search)
    {
        var fullName = user.GetFullName().ToLower();
        var email = user.Email.ToLower();
        return fullName.ToLower().Contains(search) || email.Contains(search);
    }
    
    private bool UserMetSearchLocally(AppUser user, string search)
    {
        // Whitespace is stripped on both sides: "Ann Lee" becomes "annlee", which matches the
        // query "n l" once that is stripped to "nl".
        var fullName = ProcessStringForLocalSearch(user.GetFullName());
        var email = ProcessStringForLocalSearch(user.Email);
        return fullName.Contains(search) || email.Contains(search);
    }
    
    private string ProcessStringForLocalSearch(string str)
    {
        return System.Text.RegularExpressions.Regex.Replace(str.ToLower(), @"\s+", "");
    }

    protected override void Awake()
    {
        base.Awake();
        // OnStart fills the list from the cached allData before FetchData requests more, so known
        // users show first.
        OnStart();
        // When a call ends, dialed users are returned to the list; OnDestroy removes this
        // subscription.
        endRemoteSupportCallEvent += ClearIgnoreList;
        FetchData();
    }

    protected override void OnDestroy()
    {
        endRemoteSupportCallEvent -= ClearIgnoreList;

        base.OnDestroy();
    }

    void OnStart()
    {
        base.Start();

        Data.ResetItems(allData.Value);

        scrollCoroutine = StartCoroutine(RefreshUsersListStatusCoroutine());

        // Every scrollbar movement restarts the status-refresh timer and checks whether the end of
        // the list was reached.
        Parameters.Scrollbar.onValueChanged.AddListener(ResetRefreshCoroutineWithDelay);
        Parameters.Scrollbar.onValueChanged.AddListener(OnUsersListScrolled);
    }
    
    protected override AppUserViewer CreateViewsHolder(int itemIndex)
    {
        AppUserViewer newOrRecycled = new AppUserViewer();
        AppUser user = Data[itemIndex];
        newOrRecycled.Init(_Params.ItemPrefab, _Params.Content, itemIndex);
        newOrRecycled.viewer.showEmailInvitationButton = showEmailInvitationButton;
        newOrRecycled.viewer.Draw(user);
        
        CallUserItemEvents callUserItemEvents = newOrRecycled.viewer.GetEvents();
        // Assigned rather than added, so a reused events object keeps a single call handler.
        callUserItemEvents.OnCallUserClicked = CallUser;
        // The email handler is attached only when the holder is created; UpdateViewsHolder does
        // not touch it.
        if (showEmailInvitationButton)
        {
            callUserItemEvents.OnSendMailClicked += user =>
            {
                OnSendUserEmail?.Invoke(user);
            };
        }
        
        return newOrRecycled;
    }

    /// <summary>
    /// A recycled holder is redrawn with the user now at its index, and its call handler is
    /// rebound.
    /// </summary>
    protected override void UpdateViewsHolder(AppUserViewer newOrRecycled)
    {
        AppUser user = Data[newOrRecycled.ItemIndex];
        newOrRecycled.viewer.showEmailInvitationButton = showEmailInvitationButton;
        newOrRecycled.viewer.Draw(user);
        newOrRecycled.viewer.GetEvents().OnCallUserClicked = CallUser;
    }

    public void OnStopDialing(string userId)
    {
        // Unknown ids are ignored. Otherwise the user is re-added through OnDataRetrieved, which
        // appends them to the end of the displayed list.
        if(!dialingUsers.TryGetValue(userId, out AppUser user))
            return;
        
        dialingUsers.Remove(userId);
        OnDataRetrieved(new[] { user });
    }

    #region Adding/Removing items

    public void AddItemsAt(int index, IList<AppUser> items)
    {
        Data.InsertItems(index, items);
    }

    public void RemoveItemsFrom(int index, int count)
    {
        Data.RemoveItems(index, count);
    }

    public void SetItems(IList<AppUser> items)
    {
        Data.ResetItems(items);
    }

    #endregion

    private void OnUsersListScrolled(float value)
    {
        //! for some reason it triggers twice on webgl
        if (IsFetching)
        {
            // A fetch's results only arrive in its Finally callback, so this guard stops a second
            // request starting before the first resolves.
            return;
        }

        //if the list is not at the end
        if (value != 0)
            return;
        
        FetchData();
    }


    /// <summary>
    /// For example, going from "jo" to "joh" keeps the search exhaustion flag, because matches can
    /// only narrow. Going from "jo" to "ann" resets it. The method then filters allData, and it
    /// fetches more from the server when fewer than PageSize match and the server may hold more.
    /// </summary>
    public void Search(string newSearch)
    {
        newSearch = newSearch.ToLower().Trim();

        if (hasNoMorePages)
        {
            // The query is whitespace-stripped here, so searchText stores the stripped form while
            // plain results are exhausted.
            SearchLocally(ProcessStringForLocalSearch(newSearch));
            return;
        }

        if (newSearch.Length == 0)
        {
            isSearching = false;
            searchText = "";
            data.ResetItems(allData.Value);
            ChangeItemsCount(ItemCountChangeMode.RESET, Data.Count);
            return;
        }
        
        
        if (searchText != newSearch)
        {
            if (!isSearching || string.IsNullOrEmpty(searchText) || !newSearch.Contains(searchText))
            {
                isSearching = true;
                hasNoMoreSearchPages = false;
                lastSearchedPage = -1;
            }
            
            searchText = newSearch;
            data.ResetItems(allData.Value.Where(user => UserMetSearch(user, searchText)).ToList());
            if (data.Count < PageSize && !hasNoMoreSearchPages)
            {
                RetrieveDataAndUpdate(PageSize);
            }
            else
            {
                Refresh(false, false);
            }
        }
    }

    /// <summary>
    /// Filters allData only, with no network request.
    /// </summary>
    private void SearchLocally(string newSearch)
    {
        if (newSearch.Length == 0)
        {
            data.ResetItems(allData.Value);
            isSearching = false;
            searchText = "";
            return;
        }
        
        if (newSearch == searchText)
            return;

        isSearching = true;
        searchText = newSearch;

        data.ResetItems(allData.Value.Where(user => UserMetSearchLocally(user, newSearch)).ToList());
    }

    public void FetchData()
    {
        Debug.Log("Fetching data", this);
        // During a search, either flag stops fetching; otherwise only hasNoMorePages does.
        if (isSearching ? hasNoMoreSearchPages || hasNoMorePages : hasNoMorePages)
            return;
        
        RetrieveDataAndUpdate(PageSize);
    }

    private void RetrieveDataAndUpdate(int count)
    {
        Debug.Log("Retrieving data", this);
        FetchFromDataFromNetworkSourceAndUpdate(count);
    }

    private void FetchFromDataFromNetworkSourceAndUpdate(int count)
    {
        List<AppUser> newItems = new List<AppUser>();
        bool failed = false;

        if (idsToIgnore == null)
            idsToIgnore = new List<string>() { ApplicationConfig.ActiveUser.id };

        // Union removes duplicates between fetched ids and the ids of users being dialed.
        string[] idsToExclude = idsToIgnore.Union(dialingUsers.Keys).ToArray();
        
        IsFetching = true;
        // Captured so the exhaustion flag set on resolution matches the mode the request was made
        // in, even if the search changes meanwhile.
        bool wasSearching = isSearching;
        // This always asks for page 0. Paging comes from the exclusion list, because every id
        // already received is left out of the next reply.
        UserNetworkManager
            .GetSupportARUsersPagedWithSearch(0, count, searchText, idsToExclude)
            .Then(list => newItems = list)
            .Fail(err =>
            {
                Debug.LogError($"Can't get users. with page size: {count}:\n" + ((HTTPResponse)err).Message);
                failed = true;
            })
            .Finally(() => OnGetSupportARUsersResolved(newItems, failed, wasSearching));
    }

    private void OnGetSupportARUsersResolved(List<AppUser> newItems, bool failed, bool wasSearching)
    {
        idsToIgnore.AddRange(newItems.Select(user => user.id));
        OnDataRetrieved(newItems.ToArray());

        // With PageSize 30, a reply of 12 users marks that mode as exhausted. A failed request
        // never marks exhaustion, so the next scroll to the end tries again.
        if (newItems.Count < PageSize && !failed)
        {
            if (wasSearching)
                hasNoMoreSearchPages = true;
            else
                hasNoMorePages = true;
        }
        IsFetching = false;
    }

    private void OnDataRetrieved(AppUser[] newItems)
    {
        if (lastVisibleItemsCount < VisibleItemsCount) lastVisibleItemsCount = VisibleItemsCount;

        // List.Contains uses AppUser's equality, so users already in allData are not added twice.
        AppUser[] trueNewItems = newItems.Where(item => !allData.Value.Contains(item)).ToArray();

        try
        {
            // New users are appended to the end of the displayed list unsorted, while allData is
            // replaced by a new list sorted by full name.
            Data.InsertItemsAtEnd(trueNewItems);
            
            allData.Value.AddRange(trueNewItems);
            allData.Value = allData.Value.OrderBy(user => user.GetFullName()).ToList();
        }
        catch (Exception e)
        {
            // Errors are logged and not rethrown, so a failed insert does not stop
            // OnGetSupportARUsersResolved from clearing IsFetching.
            Debug.LogError(e, this);
        }
    }

    public void ClearIgnoreList()
    {
        // Puts every user being dialed back into the list, then empties the dialing set so their
        // ids are no longer excluded.
        OnDataRetrieved(dialingUsers.Values.ToArray());
        dialingUsers.Clear();
    }

    /// <summary>
    /// Removes the user from the display and from allData, and records them as dialing so fetches
    /// exclude them until OnStopDialing or ClearIgnoreList.
    /// </summary>
    public void CallUser(AppUser user)
    {
        if (Data.List.TryGetIndexOf(user, out int indexAtList))
            Data.RemoveOne(indexAtList);
        
        allData.Value.Remove(user);
        dialingUsers[user.id] = user;
        
        OnCallUser?.Invoke(user);
    }

    void UpdateLastOnline(Dictionary<string, DateTime> lastOnline)
    {
        foreach (var user in allData.Value)
        {
            // Users whose ids are absent from the reply keep their previous time.
            if (lastOnline.TryGetValue(user.id, out var value))
            {
                user.lastOnlineTime = value;
            }
        }

        RefreshVisibleItems();
    }
    
    private void ResetRefreshCoroutineWithDelay(float value)
    {
        if (scrollCoroutine != null)
            StopCoroutine(scrollCoroutine);
        // Scrolling continuously keeps postponing the refresh, since each change restarts the
        // 2-second wait.
        scrollCoroutine = StartCoroutine(OnScrollListCoroutine());
    }

    IEnumerator OnScrollListCoroutine()
    {
        yield return RefreshBuffer;

        // The nested loop never ends, so after the buffer this coroutine refreshes every 30
        // seconds until it is stopped.
        yield return RefreshUsersListStatusCoroutine();
    }
    
    IEnumerator RefreshUsersListStatusCoroutine()
    {
        while (true)
        {
            RefreshUsersListStatus();
            yield return RefreshInterval;
        }
    }

    private void RefreshUsersListStatus()
    {
        var list = GetUsersToUpdate();
        // Success passes the id-to-time map to UpdateLastOnline; an error is only logged.
        GenericNetwork<Dictionary<string, DateTime>>.Post(UpdateLastOnline,
                                                          response => Debug.LogError(response.Message, this),
                                                          "users/get-online-users", list);
    }

    private List<string> GetUsersToUpdate()
    {
        // Only visible items are sent, so the request size is bounded by how many rows are on
        // screen.
        var list = _VisibleItems
                   .Select(item => Data[item.ItemIndex].id)
                   .ToList();
        return list;
    }

    private void RefreshVisibleItems()
    {
        foreach (AppUserViewer visibleItem in _VisibleItems)
        {
            visibleItem.viewer.Draw(Data[visibleItem.ItemIndex]);
        }
    }
}

public class AppUserViewer : BaseItemViewsHolder
{
    public CallUserItemViewer viewer;

    public override void CollectViews()
    {
        // CreateViewsHolder and UpdateViewsHolder draw and bind through this cached component.
        viewer = root.GetComponent<CallUserItemViewer>();
    }
}
