using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.CustomParams;
using Com.TheFallenGames.OSA.DataHelpers;
using Frontline.Data;
using Frontline.PagesSystem;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

[System.Serializable]
public class SlotsViewsHolder : BaseItemViewsHolder
{
    public override void CollectViews()
    {
        base.CollectViews();
    }
}

// This class only adds functionality to the OSA base class.
// All inherited MonoBehaviour messages (like Awake, Start, OnEnable etc) work as usual
public class AddUsersList : OSA<BaseParamsWithPrefab, SlotsViewsHolder>
{
    public Action<AppUser> onCallClickEvent;

    public SimpleDataHelper<AppUser> Data { get; private set; }

    public List<AppUser> users = new List<AppUser>();

    [SerializeField] private TMP_InputField searchField;

    [SerializeField] private RectTransform desktopPrefab;

    [SerializeField] private RectTransform mobilePrefab;

    [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<List<Participant>> participantsList;

    private bool isSearching;
    private List<AppUser> itemsToShow = new List<AppUser>();
    private List<AppUser> dialingUsers = new List<AppUser>();

    // Helper that acts as an adapter for the list (can be obtained via the [Data] property)
    // Fires events when the collection is modified by adding/removing elements, so the UI is auto-updated

    #region OSA implementation

    protected override void Awake()
    {
        // Always uses the desktop prefab, and the mobile one is destroyed; this must be set before
        // base.Awake.
        Parameters.ItemPrefab = desktopPrefab;
        Destroy(mobilePrefab);
        base.Awake(); // Only call after the _Params were each set
    }

    protected override void Start() {
        if (Data == null) { Data = new SimpleDataHelper<AppUser>(this); }

        searchField.onValueChanged.AddListener((string val) => { OnSearch(); });

        // Must be called manually since it was explicitly disabled in the Base implementation
        base.Start();
    }

    public void OnSearch()
    {
        isSearching = searchField.text != "";

        RetrieveDataAndUpdate();
    }

    public void RefreshView()
    {
        RetrieveDataAndUpdate();
    }

    #endregion OSA Implementation

    #region OSA overrides

    protected override SlotsViewsHolder CreateViewsHolder(int itemIndex) {
        var instance = new SlotsViewsHolder();
        instance.Init(Parameters.ItemPrefab, Parameters.Content, itemIndex);
        return instance;
    }

    protected override void UpdateViewsHolder(SlotsViewsHolder newOrRecycled)
    {
        AppUser user = Data[newOrRecycled.ItemIndex];

        UserSlot component = newOrRecycled.root.gameObject.GetComponent<UserSlot>();

        // A called user goes into dialingUsers and is filtered out by the rebuild before the
        // callback runs.
        component.Set(user, (AppUser user) =>
        {
            dialingUsers.Add(user);
            RetrieveDataAndUpdate();
            // onCallClickEvent is invoked without a null check.
            onCallClickEvent(user);
        });
    }

    #endregion OSA overrides

    #region data manipulation

    // These are common data manipulation methods
    // The list didn't handle them on it's own because this is specific to this implementation 
    // (e.g. you might want to use a different DataStorage or data source)

    public void AddItemsAt(int index, IList<AppUser> items) {
        Data.InsertItems(index, items);
    }

    public void RemoveItemsFrom(int index, int count) {
        Data.RemoveItems(index, count);
    }

    public void SetItems(IList<AppUser> items) {
        Data.ResetItems(items);
    }

    #endregion data manipulation

    #region Processing

    private void RetrieveDataAndUpdate() {
        FetchMoreItemsFromDataSourceAndUpdate();
    }

    /// <summary>
    /// Returns the user matching the email to the list on the next refresh; an unknown email does
    /// nothing.
    /// </summary>
    public void OnStopDialing( string email )
    {
        AppUser user = dialingUsers.Find(user => user.Email == email);

        if (user != null)
        {
            dialingUsers.Remove(user);
        }
    }

    private bool HasEmails => SingletonMonoBehavior<SupportARMeetingManager>.Instance != null &&
                              SingletonMonoBehavior<SupportARMeetingManager>.Instance.ParticipantsManagerIsReady();

    #endregion Processing

    /// <summary>
    /// Rebuilds the whole list from users, leaving out current participants when the manager is
    /// ready, users being dialled, and users whose name does not match the search,
    /// case-insensitively.
    /// </summary>
    private void FetchMoreItemsFromDataSourceAndUpdate()
    {
        itemsToShow = new List<AppUser>();
        List<string> emails = null;

        if (HasEmails)
        {
            emails = participantsList.Value.Select(p => p.Email).ToList();
        }

        foreach (AppUser user in users)
        {
            if (emails != null && emails.Contains(user.Email)) { continue; }
            if (dialingUsers.Contains(user)) { continue; }

            if (isSearching)
            {
                AddUserSlotFromSearch(user, searchField.text.ToLower());
            }
            else
            {
                itemsToShow.Add(user);
            }
        }

        if (Data == null) { Data = new SimpleDataHelper<AppUser>(this); }

        // The count check is always true, so an empty result still resets the list to empty.
        if (this.itemsToShow != null && this.itemsToShow.Count >= 0)
        {
            Data.ResetItems(this.itemsToShow.ToArray());
        }
    }

    private void AddUserSlotFromSearch(AppUser user, string search)
    {
        if (user.Name.ToLower().Contains(search))
        {
            itemsToShow.Add(user);
        }
    }
}
