/*
 * Feeds a virtualized scroll list with either the public bookmarks or the user's own, filtered by
 * search text. A change to either list, to the public/mine selection or to the search field leads
 * to RefreshList. RefreshList rebuilds the filtered dataList and resets the item count, and item
 * views are then drawn from dataList by index. Item clicks go out as scriptable events: options,
 * open by identifier, and favorite toggle.
 */
namespace SELVEVIK.Modules.Bookmarks
{
    using Frontline.ScriptableData.Events;
    using Frontline.ScriptableData.Variables;
    using System.Collections.Generic;
    using SELVEVIK.Data;
    using SELVEVIK.Data.Users;
    using UnityEngine;
    using Com.TheFallenGames.OSA.CustomParams;
    using Com.TheFallenGames.OSA.Core;

    using System;
    using System.Linq;

    public class BookmarksListViewer : Com.TheFallenGames.OSA.Core.OSA<BaseParamsWithPrefab, BookmarkItemViewerHolder>
    {
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<List<ShortBookmarkData>> publicBookmarksList;
        [SerializeField] private ScriptableVariable<List<ShortBookmarkData>> myBookmarksList;
        [SerializeField] private ScriptableVariable<bool> isPublicBookmarksViewSelected;
        [SerializeField] private ScriptableVariable<AppUser> activeUser;
        [SerializeField] private ScriptableVariable<bool> supportBookmarksContextMenuOptions;
        
        [Header("Scriptable Events")]
        [SerializeField] private ScriptableEventInvoker<ShortBookmarkData, bool> onBookmarkFavoriteClicked;
        [SerializeField] private ScriptableEventInvoker<string> getBookmarkByIdEvent;
        [SerializeField] private ScriptableEventInvoker<ShortBookmarkData> onBookmarkOptionsClicked;
        
        [Header("UI")]
        [SerializeField] private FrontlineInputField searchInputField;

        /// <summary>
        /// Holds the normalized query; empty means no filtering.
        /// </summary>
        private string searchText = string.Empty;
        private bool supportOptions;
        /// <summary>
        /// The views index into this filtered list by ItemIndex, so it must be rebuilt before the
        /// item count is reset.
        /// </summary>
        private List<ShortBookmarkData> dataList = new List<ShortBookmarkData>();
        
        protected override void Awake() {
            base.Awake();

            // Workspace owners, or every user when the shared flag is set, get the options menu on
            // public bookmarks too. Non-public bookmarks get it regardless, as the Draw calls
            // below show.
            supportOptions = activeUser.Value.IsWorkspaceOwner || supportBookmarksContextMenuOptions.Value; 
        }

        #region Events

        protected override void Start() {
            base.Start();
            publicBookmarksList.OnValueChanged += RefreshList;
            myBookmarksList.OnValueChanged += RefreshList;
            searchInputField.onValueChanged += Search;
            isPublicBookmarksViewSelected.OnValueChanged += RefreshList;
            RefreshList();
        }


        protected override void OnDestroy() {
            base.OnDestroy();
            publicBookmarksList.OnValueChanged -= RefreshList;
            myBookmarksList.OnValueChanged -= RefreshList;
            searchInputField.onValueChanged -= Search;
            isPublicBookmarksViewSelected.OnValueChanged -= RefreshList;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Adapts the bool selection change to a full refresh, which reads the current selection
        /// itself.
        /// </summary>
        private void RefreshList(bool state) {
            RefreshList(dataList);
        }

        private void SetDataList(List<ShortBookmarkData> bookmarks) {
            // With no query, the source list itself is used, not a copy. Otherwise a new list
            // keeps only the items whose SearchField contains the normalized query.
            dataList = searchText == string.Empty ? bookmarks : bookmarks.Where(bookmark => bookmark.SearchField.Contains(searchText)).ToList();
        }
        
        private void Search(string searchText) {
            // Lowercases and strips spaces, so "My Trip" becomes "mytrip" before matching.
            this.searchText = searchText.ToLower().Replace(" ", "");
            RefreshList();
        }
        private void RefreshList(List<ShortBookmarkData> d = null) {
            // Events can arrive before the adapter is initialized. Those calls do nothing, and
            // OnInitialized performs the first real refresh.
            if (!IsInitialized)
            {
                return;               
            }
            SetDataList(isPublicBookmarksViewSelected.Value ? publicBookmarksList.Value : myBookmarksList.Value);

            // Sets the count to the filtered size so the adapter creates or updates views from the
            // new dataList.
            ResetItems(dataList.Count, false, false);
            Refresh(false, false);
        }
        #endregion

		protected override void OnInitialized()
		{
            base.OnInitialized();
            RefreshList();
        }

		/// <summary>
		/// Builds a view from the prefab and binds it. The callbacks capture the bookmark object
		/// rather than the index, so a click reports the item drawn here.
		/// </summary>
		protected override BookmarkItemViewerHolder CreateViewsHolder(int itemIndex)
		{
            var instance = new BookmarkItemViewerHolder();
            var bookmark = dataList[itemIndex];
            
            instance.Init(_Params.ItemPrefab, _Params.Content, itemIndex);
            // The second argument is true for non-public bookmarks or when supportOptions is set.
            // The third is true when the owner's id equals the active user's id.
            instance.viewer.Draw(bookmark, !bookmark.IsPublic || supportOptions, bookmark.Owner.id == activeUser.Value.id);
            instance.viewer.SetOnBookmarkOptionsButtonClicked(() => { OnBookmarkOptionsButtonClicked(bookmark); });
            instance.viewer.SetOnBookmarkButtonClicked(() => { OnBookmarkButtonClicked(bookmark); });
            instance.viewer.SetOnBookmarkFavoriteButtonClicked((val) => { OnBookmarkFavoriteButtonClicked(bookmark, val); });
            
            return instance;
		}

		/// <summary>
		/// Runs for new or recycled views. It redraws the view and sets all three callbacks to the
		/// bookmark now at this index, so a reused view is wired to its current item.
		/// </summary>
		protected override void UpdateViewsHolder(BookmarkItemViewerHolder newOrRecycled)
		{
            var bookmark = dataList[newOrRecycled.ItemIndex];

            newOrRecycled.viewer.Draw(bookmark, !bookmark.IsPublic || supportOptions, bookmark.Owner.id == activeUser.Value.id);
            newOrRecycled.viewer.SetOnBookmarkOptionsButtonClicked(() => { OnBookmarkOptionsButtonClicked(bookmark);});
            newOrRecycled.viewer.SetOnBookmarkButtonClicked(() => { OnBookmarkButtonClicked(bookmark);});
            newOrRecycled.viewer.SetOnBookmarkFavoriteButtonClicked((val) => { OnBookmarkFavoriteButtonClicked(bookmark, val);});
        }

        private void OnBookmarkOptionsButtonClicked(ShortBookmarkData bookmark) {
            onBookmarkOptionsClicked.Invoke(bookmark);
        }

        private void OnBookmarkButtonClicked(ShortBookmarkData bookmark) {
            // Only the identifier is sent; whoever listens fetches the full bookmark.
            getBookmarkByIdEvent.Invoke(bookmark.Identifier);
        }

        private void OnBookmarkFavoriteButtonClicked(ShortBookmarkData bookmark, bool val) {
            onBookmarkFavoriteClicked.Invoke(bookmark, val);
        }
    }
}
