/*
 * Shows one bookmark as a row in a scrolling list and turns its three buttons into events. Awake
 * connects the buttons to the events and hides the favorite toggle for guests. Draw then fills in
 * the name, the favorite state and the colors each time the row is used for a bookmark.
 * BookmarkItemViewerHolder lets the OSA scroll view find the viewer on each row's root object.
 */
using System;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using UnityEngine;

namespace SELVEVIK.Modules.Bookmarks
{
    public class BookmarkItemViewer : MonoBehaviour
    {
        [Header("UI")]
        [SerializeField] private FrontlineButton bookmarkFavoriteButton;
        [SerializeField] private FrontlineButton bookmarkButton;
        [SerializeField] private FrontlineButton bookmarkOptionsButton;
        [SerializeField] private FrontlineText bookmarkNameText;

        [SerializeField] private ScriptableVariable<AppUser> activeUser;

        /// <summary>
        /// Owners may subscribe with += or replace every handler through the Set methods below. The
        /// button lambdas read these fields at click time, so a replaced handler takes effect
        /// without rewiring the buttons.
        /// </summary>
        public event Action OnBookmarkOptionsButtonClicked;
        public event Action OnBookmarkButtonClicked;
        public event Action<bool> OnBookmarkFavoriteButtonClicked;

        private void Awake()
        {
            bookmarkButton.clicked += () => {
                OnBookmarkButtonClicked?.Invoke();
            };
            bookmarkOptionsButton.clicked += () => {
                OnBookmarkOptionsButtonClicked?.Invoke();
            };
            bookmarkFavoriteButton.onValueChanged += (val) => {
                OnBookmarkFavoriteButtonClicked?.Invoke(val);
            };
            // Guest status is read only once here, so if the user changes after Awake, the toggle
            // is not shown or hidden again.
            SetGuestView();
        }

        private void SetGuestView()
        {
              bookmarkFavoriteButton.gameObject.SetActive(activeUser.Value.IsGuest == false);
        }

        public void Draw(ShortBookmarkData bookmarkData, bool canShowOptions, bool madeByCurrentUser) {
            
            // Sets the toggle without raising onValueChanged, so drawing a row never fires
            // OnBookmarkFavoriteButtonClicked.
            bookmarkFavoriteButton.SetIsOnWithoutNotify(bookmarkData.IsFavorite);
            bookmarkNameText.text = bookmarkData.BookmarkName;
            
            // Public bookmarks made by the current user get the Link color on both toggle icons
            // and on the name; all others get Bright. & evaluates both operands but gives the same
            // result as && here.
            bookmarkFavoriteButton.onStyle.IconColor =
                bookmarkData.IsPublic & madeByCurrentUser ? ContentColor.Link : ContentColor.Bright;
            bookmarkFavoriteButton.offStyle.IconColor =
                bookmarkData.IsPublic & madeByCurrentUser ? ContentColor.Link : ContentColor.Bright;
            bookmarkNameText.FontColor =
                bookmarkData.IsPublic & madeByCurrentUser ? ContentColor.Link : ContentColor.Bright;

            // The new colors appear only once ApplyStyle runs on the text and on the toggle's
            // icon.
            bookmarkNameText.ApplyStyle();

            bookmarkFavoriteButton.iconRef.ApplyStyle();

            
            
            bookmarkOptionsButton.gameObject.SetActive(canShowOptions);
        }

        public void SetOnBookmarkOptionsButtonClicked(Action action) {
            OnBookmarkOptionsButtonClicked = action;
        }
        public void SetOnBookmarkButtonClicked(Action action) {
            OnBookmarkButtonClicked = action;
        }
        public void SetOnBookmarkFavoriteButtonClicked(Action<bool> action) {
            OnBookmarkFavoriteButtonClicked = action;
        }
    }

    public class BookmarkItemViewerHolder : Com.TheFallenGames.OSA.Core.BaseItemViewsHolder
    {
        public BookmarkItemViewer viewer;

        public override void CollectViews()
        {
            base.CollectViews();
            // Leaves viewer null if the root has no BookmarkItemViewer.
            root.TryGetComponent(out viewer);
        }
    }
}
