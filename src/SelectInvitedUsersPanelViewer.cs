/*
 * Drives a recycled scrolling list of users to call or invite, backed by a shared user list and a
 * local data helper that mirrors what is shown. OnStart loads the shared list and starts a
 * 30-second loop that posts the visible users' ids and redraws them with their last-online times.
 * It also hooks the scrollbar so that reaching 0 pages in more users. Search filters locally and
 * fetches server pages through one coroutine at a time, tracking separately whether plain or
 * search paging is exhausted. Calling a user moves that user into a dialing map that is excluded
 * from fetches.
 */
using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.CustomParams;
using Com.TheFallenGames.OSA.DataHelpers;
using Newtonsoft.Json;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using SELVEVIK.NetworkManagement.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BestHTTP;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Static;

public class SelectInvitedUsersPanelViewer : OSA<BaseParamsWithPrefab, AppUserViewer>
{
    public int PageSize = 30;
    public bool showEmailInvitationButton;

    [SerializeField]
    private ScriptableVariable<List<AppUser>> allData;

    public Action<AppUser> OnCallUser;
    public Action<AppUser> OnSendUserEmail;

    /// <summary>
    /// Users taken out of the list by CallUser, keyed by id. Their ids are sent as exclusions with
    /// every fetch.
    /// </summary>
    Dictionary<string, AppUser> dialingUsers = new();

    private SimpleDataHelper<AppUser> data;
    /// <summary>
    /// Created on the first fetch with the active user's id. It then grows with every fetched
    /// user's id, so later requests skip users already loaded.
    /// </summary>
    List<string> idsToIgnore;

    string searchText = "";
    int lastPage = -1;
    int lastSearchedPage = -1;
    private int lastVisibleItemsCount;
    /// <summary>
    /// Set when an unfiltered fetch returns fewer than PageSize users; after that, Search filters
    /// the shared list locally instead of fetching.
    /// </summary>
    private bool hasNoMorePages;
    /// <summary>
    /// Same as hasNoMorePages, but for the current search chain; it is cleared when a search starts
    /// fresh rather than narrowing.
    /// </summary>
    private bool hasNoMoreSearchPages;
    bool isSearching;

    private Coroutine scrollCoroutine;
    static readonly WaitForSeconds RefreshInterval = new (30f);
    static readonly WaitForSeconds RefreshBuffer = new (2f);

    private Coroutine activeSearchCoroutine;
    /// <summary>
    /// Tied to the coroutine handle, which RetrieveDataAndUpdate sets and the fetch coroutine
    /// clears when it ends.
    /// </summary>
    private bool IsFetching => activeSearchCoroutine != null;

    [SerializeField]
    private FrontlineButton panelCloserButton;
    [SerializeField] 
    private ScriptableVariable<bool> isSelectInvitedUsersPanelOpen;
    
    /// <summary>
    /// Created on first access because the helper needs this adapter instance.
    /// </summary>
    public SimpleDataHelper<AppUser> Data { get { if (data == null) data = new SimpleDataHelper<AppUser>(this); return data; } }

    protected override void Awake()
    {
        base.Awake();
        
        panelCloserButton.clicked += OnPanelCloserButtonClicked;
        isSelectInvitedUsersPanelOpen.OnValueChanged += TogglePanel;
    }

    private void OnPanelCloserButtonClicked()
    {
        isSelectInvitedUsersPanelOpen.Value = false;
    }

    private void TogglePanel(bool state)
    {
        gameObject.SetActive(state);
    }

    bool UserMetSearch(AppUser user, string search)
    {
        var names = user.GetFullName().ToLower();
        var email = user.Email.ToLower();

        return names.ToLower().Contains(search) || email.Contains(search);
    }

    bool UserMetSearchLocally(AppUser user, string search)
    {
        // Whitespace is removed from names and email, so a search for "joann" matches "Jo Ann";
        // the search text must be processed the same way.
        var names = ProcessStringForLocalSearch(user.GetFullName());
        var email = ProcessStringForLocalSearch(user.Email);

        return names.Contains(search) || email.Contains(search);
    }

    string ProcessStringForLocalSearch(string str)
    {
        return Regex.Replace(str.ToLower(), @"\s+", "");
    }


    /// <summary>
    /// Calls base.Start explicitly, so the owner must invoke this before the list is used.
    /// </summary>
    public void OnStart()
    {
        base.Start();
        Data.ResetItems(allData.Value, false);

        scrollCoroutine = StartCoroutine(RefreshUsersListStatusCoroutine());
        // Every scrollbar move restarts the status loop after a 2-second pause, so refreshes run
        // once scrolling settles instead of during it.
        Parameters.Scrollbar.onValueChanged.AddListener(ResetRefreshCoroutineWithDelay);
        Parameters.Scrollbar.onValueChanged.AddListener(OnUsersListScrolled);
    }

    protected override AppUserViewer CreateViewsHolder(int itemIndex)
    {
        var newItemViewModel = new AppUserViewer();
        var viewModel = Data[itemIndex];

        newItemViewModel.Init(_Params.ItemPrefab, _Params.Content, itemIndex, true);
        newItemViewModel.viewer.showEmailInvitationButton = showEmailInvitationButton;
        newItemViewModel.viewer.Draw(viewModel);

        var events = newItemViewModel.viewer.GetEvents();
        // Assigned with = so a recycled holder does not keep an older callback. The email handler
        // below is attached only here, because UpdateViewsHolder doesn't touch it.
        events.OnCallUserClicked = user =>
        {
            OnCallUser?.Invoke(user);
        };

        if (showEmailInvitationButton)
        {
            events.OnSendMailClicked += user =>
            {
                OnSendUserEmail?.Invoke(user);
            };
        }

        return newItemViewModel;
    }

    protected override void UpdateViewsHolder(AppUserViewer newOrRecycled)
    {
        var viewModel = Data[newOrRecycled.ItemIndex];
        newOrRecycled.viewer.showEmailInvitationButton = showEmailInvitationButton;
        newOrRecycled.viewer.Draw(viewModel);

        newOrRecycled.viewer.GetEvents().OnCallUserClicked = user =>
        {
            OnCallUser?.Invoke(user);
        };
    }

    public void OnStopDialing(string userId)
    {
        // Puts the stored user back into the list through OnDataRetrieved; the dialing entry is
        // left in place.
        if (dialingUsers.TryGetValue(userId, out var user))
            OnDataRetrieved(new AppUser[] { user });
    }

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

    private void OnUsersListScrolled(float value)
    {
        if (IsFetching) return;
        // Fetches the next page only when the scrollbar value is exactly 0 and no fetch is
        // running.
        if (value != 0) return;

        FetchData();
    }

    public void Search(string newSearch)
    {
        newSearch = newSearch.ToLower().Trim();

        // Once plain paging is exhausted, searching never reaches the server, and whitespace is
        // stripped for the local match.
        if (hasNoMorePages)
        {
            SearchLocally(ProcessStringForLocalSearch(newSearch));
            return;
        }

        if (newSearch.Length == 0)
        {
            isSearching = false;
            searchText = "";
            data.ResetItems(allData.Value);

            ChangeItemsCount(ItemCountChangeMode.RESET, data.Count);
            return;
        }

        if (searchText != newSearch)
        {
            // A search that extends the previous one, such as "an" to "ann", keeps the search
            // paging state because its results are a subset. Anything else restarts it.
            if (!isSearching || string.IsNullOrEmpty(searchText) || !newSearch.Contains(searchText))
            {
                isSearching = true;
                hasNoMoreSearchPages = false;
                lastSearchedPage = -1;
            }

            searchText = newSearch;
            // The shared list is filtered first, so matches that are already loaded appear at
            // once.
            data.ResetItems(allData.Value.Where(user => UserMetSearch(user, searchText)).ToList());

            //If the new search won't initialize results, wait for data
            if (data.Count < PageSize && !hasNoMoreSearchPages)
                RetrieveDataAndUpdate(PageSize);
            else
                Refresh();
        }
    }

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
        // Stops paging when the relevant source is exhausted; during a search, a fully loaded
        // plain list also stops it.
        if (isSearching && (hasNoMorePages || hasNoMoreSearchPages))
            return;

        if (!isSearching && hasNoMorePages) return;

        RetrieveDataAndUpdate(PageSize);
    }

    void RetrieveDataAndUpdate(int count)
    {
        // Only one fetch runs at a time: a new request stops the older coroutine, and its result
        // is never applied.
        if (IsFetching)
        {
            StopCoroutine(activeSearchCoroutine);
            activeSearchCoroutine = null;
        }
        
        activeSearchCoroutine = StartCoroutine(FetchMoreItemsFromDataSourceAndUpdate(count));
    }

    IEnumerator FetchMoreItemsFromDataSourceAndUpdate(int count)
    {
        var newItems = new List<AppUser>();

        var wasSearching = isSearching;
        bool isFetching = true;
        bool failed = false;
        idsToIgnore ??= new List<string> { ApplicationConfig.ActiveUser.id };
        string curSearch = searchText;

        // The first argument is always 0. New users come from excluding the ids already loaded or
        // being dialed, not from advancing a page.
        UserNetworkManager.GetSupportARUsersPagedWithSearch(0, count, searchText, idsToIgnore.Union(dialingUsers.Keys).ToArray())
            .Then(list => newItems = list)
            .Fail(err =>
            {
                Debug.LogWarning($"Can't get users. with page size: {count}:\n{((HTTPResponse)err).Message}");
                failed = true;
            }).Finally(() =>
            {
                // If the search text changed in the meantime the result is dropped below; a newer
                // fetch, if any, replaces this coroutine.
                isFetching = false;
            });

        // Waits frame by frame until the promise settles, whether it succeeded or failed.
        while (isFetching)
            yield return null;

        if (curSearch != searchText)
        {
            activeSearchCoroutine = null;
            yield break;
        }

        idsToIgnore.AddRange(newItems.Select(user => user.id));

        OnDataRetrieved(newItems.ToArray());

        // A short page marks the source as exhausted, for example 12 users for a PageSize of 30. A
        // failed request leaves the flags alone, so scrolling can retry.
        if (newItems.Count < PageSize && !failed)
        {
            if (wasSearching)
                hasNoMoreSearchPages = true;
            else
                hasNoMorePages = true;
        }

        activeSearchCoroutine = null;
    }

    void OnDataRetrieved(AppUser[] newItems)
    {
        if (lastVisibleItemsCount < VisibleItemsCount)
            lastVisibleItemsCount = VisibleItemsCount;

        //Remove workers already in list
        var validItems = newItems.Where(item => !allData.Value.Contains(item)).ToArray();

        try
        {
            // Users already in the shared list were filtered out above. The rest are appended to
            // the view in arrival order and added to the shared list, which is then re-sorted by
            // full name.
            Data.InsertItemsAtEnd(validItems);
            allData.Value.AddRange(validItems);
            allData.Value = allData.Value.OrderBy(user => user.GetFullName()).ToList();
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
    }

    public void ClearIgnoreList()
    {
        OnDataRetrieved(dialingUsers.Values.ToArray());
        dialingUsers.Clear();
    }

    public void CallUser(AppUser user)
    {
        // Removed from both the view and the shared list, so the user isn't offered again while
        // dialing.
        if (Data.List.TryGetIndexOf(user, out var index))
            Data.RemoveOne(index);

        allData.Value.Remove(user);

        dialingUsers[user.id] = user;
    }

    private void UpdateLastOnline(Dictionary<string, DateTime> lastOnline)
    {
        foreach (var user in allData.Value)
        {
            if (lastOnline.TryGetValue(user.id, out var online))
                user.lastOnlineTime = online;
        }

        RefreshVisibleItems();
    }

    private void ResetRefreshCoroutineWithDelay(float value)
    {
        if (scrollCoroutine != null) StopCoroutine(scrollCoroutine);

        scrollCoroutine = StartCoroutine(OnScrollListCoroutine());
    }

    private IEnumerator OnScrollListCoroutine()
    {
        yield return RefreshBuffer;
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
        List<string> usersToUpdate = GetUsersToUpdate();
        // Applies the returned last-online times to matching users in the shared list, then
        // redraws the visible rows.
        GenericNetwork<Dictionary<string, DateTime>>.Post(UpdateLastOnline, response =>
        {
            Debug.LogError(response.Message);
        }, "users/get-online-users", usersToUpdate);
    }

    private List<string> GetUsersToUpdate()
    {
        var itemIds = _VisibleItems.Select(item => Data[item.ItemIndex].id);
        return itemIds.ToList();
    }

    void RefreshVisibleItems()
    {
        foreach (var item in _VisibleItems)
        {
            item.viewer.Draw(Data[item.ItemIndex]);
        }
    }

}
