/*
 * Builds and opens a context menu of bookmark actions each time the options-clicked event fires
 * for a bookmark. Awake subscribes the handler to the listener, and OnDestroy removes it. Every
 * click rebuilds the item array from the clicked bookmark's data and passes that array to the
 * context menu manager. Choosing an item raises one of the scriptable invoker events with the same
 * bookmark data. Each item's IsVisible closure reads that data and two scriptable bool flags: an
 * open immersive room blocks editing, and an open digital twin editor also hides the update item.
 */
using System.Collections.Generic;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.ContextMenu;
using UnityEngine;

namespace SELVEVIK.Modules.Bookmarks
{
    public class BookmarkItemOptionsController : MonoBehaviour
    {
        [Header("Scriptable Variables")]
        [SerializeField] Frontline.ScriptableData.Variables.ScriptableVariable<AppUser> activeUser = null;
        [SerializeField] Frontline.ScriptableData.Variables.ScriptableVariable<bool> isDigitalTwinEditorOpen = null;
        [SerializeField] Frontline.ScriptableData.Variables.ScriptableVariable<bool> isImmersiveRoomOpenVariable = null;

        [Header("Scriptable Events")]
        [SerializeField] Frontline.ScriptableData.Events.ScriptableEventListener<ShortBookmarkData> onBookmarkOptionsClicked = null;
        [SerializeField] Frontline.ScriptableData.Events.ScriptableEventInvoker<ShortBookmarkData> showBookmarkInfoEvent = null;
        [SerializeField] Frontline.ScriptableData.Events.ScriptableEventInvoker<ShortBookmarkData> openRenameBookmarkPanelEvent = null;
        [SerializeField] Frontline.ScriptableData.Events.ScriptableEventInvoker<ShortBookmarkData> openUpdateBookmarkPanelEvent = null;
        [SerializeField] Frontline.ScriptableData.Events.ScriptableEventInvoker<ShortBookmarkData> openRemoveBookmarkPanelEvent = null;
        [SerializeField] Frontline.ScriptableData.Events.ScriptableEventInvoker<ShortBookmarkData> openMakeBookmarkPublicPanelEvent = null;

        /// <summary>
        /// Holds only the items for the most recently clicked bookmark and is replaced on each
        /// click.
        /// </summary>
        ContextMenuItemData[] contextMenuItems = null;

        void Awake()
        {
            InitEvents();
        }

        void InitEvents()
        {
            // This is paired with the removal in OnDestroy, so the listener stops holding this
            // component's handler once the component is destroyed.
            onBookmarkOptionsClicked += OnBookmarkOptionsClicked;
        }

        void OnDestroy()
        {
            onBookmarkOptionsClicked -= OnBookmarkOptionsClicked;
        }

        void OnBookmarkOptionsClicked(ShortBookmarkData data)
        {
            // The array must be rebuilt before the menu opens, because the field is passed
            // straight to the manager.
            InitContextMenuItems(data);

            FrontlineContextMenuManager.OpenContextMenu((System.Action)null, true, (RectTransform)null, false, contextMenuItems);
        }

        void InitContextMenuItems(ShortBookmarkData data)
        {
            // Every lambda captures this call's data, so a callback acts on the bookmark that was
            // clicked, even after a later click rebuilds the field.
            var renameOption = new ContextMenuItemData()
            {
                Text = new System.Func<string>(() => { return "Rename"; }),
                Callback = new System.Action(() => { OnRenameBookmark(data); }),
                IsVisible = new System.Func<bool>(() => { return CanEditBookmark(data); }),

            };
            var updateOption = new ContextMenuItemData()
            {
                Text = new System.Func<string>(() => { return "Update to current view"; }),
                Callback = new System.Action(() => { OnUpdateBookmark(data); }),
                IsVisible = new System.Func<bool>(() => { return CanEditBookmark(data) && !isDigitalTwinEditorOpen.Value; }),
            };
            var makePublicOption = new ContextMenuItemData()
            {
                Text = new System.Func<string>(() => { return "Make public"; }),
                Callback = new System.Action(() => { OnMakeBookmarkPublic(data); }),
                IsVisible = new System.Func<bool>(() => { return CanMakeBookmarkPublic(data); }),
            };
            // Separators carry only empty text, with no callback or visibility predicate.
            var separator1 = new ContextMenuItemData()
            {
                Text = new System.Func<string>(() => { return ""; }),
            };
            var infoOption = new ContextMenuItemData()
            {
                Text = new System.Func<string>(() => { return "Bookmark info"; }),
                Callback = new System.Action(() => { ShowBookmarkInfo(data); }),
                IsVisible = new System.Func<bool>(() => { return data.IsPublic; }),
            };
            var separator2 = new ContextMenuItemData()
            {
                Text = new System.Func<string>(() => { return ""; }),
            };
            // The label is chosen when Text is called: "Remove from public" for a public bookmark,
            // otherwise "Delete". Both labels open the same remove panel.
            var deleteOption = new ContextMenuItemData()
            {
                Text = new System.Func<string>(() => { return data.IsPublic ? "Remove from public" : "Delete"; }),
                ContentColor = ContentColor.Danger,
                Icon = AppIcons.Type.Trash,
                IconColor = ContentColor.Danger,
                Callback = new System.Action(() => { OnRemoveBookmark(data); }),
                IsVisible = new System.Func<bool>(() => { return CanDeleteBookmark(data); }),
            };

            // The three editing items are always added, and their own predicates decide whether
            // they show.
            List<ContextMenuItemData> options = new List<ContextMenuItemData>()
            {
                renameOption,
                updateOption,
                makePublicOption
            };

            // The first separator is added only for a public bookmark when make-public or edit is
            // allowed at build time. For example, a public bookmark with CanEdit true but the
            // immersive room open and CanMakePublic false gets no separator.
            if (CanMakeBookmarkPublic(data) || CanEditBookmark(data))
            {
                if (data.IsPublic)
                {
                    options.Add(separator1);
                }
            }
            
            options.Add(infoOption);
            
            // The delete item is always added below, but its separator depends on CanDelete at
            // build time.
            if (CanDeleteBookmark(data))
            {
                options.Add(separator2);
            }
            
            options.Add(deleteOption);

            contextMenuItems = options.ToArray();
        }

        void ShowBookmarkInfo(ShortBookmarkData data) => showBookmarkInfoEvent.Invoke(data);

        void OnRenameBookmark(ShortBookmarkData data) => openRenameBookmarkPanelEvent.Invoke(data);

        void OnUpdateBookmark(ShortBookmarkData data) => openUpdateBookmarkPanelEvent.Invoke(data);

        void OnMakeBookmarkPublic(ShortBookmarkData data) => openMakeBookmarkPublicPanelEvent.Invoke(data);

        void OnRemoveBookmark(ShortBookmarkData data) => openRemoveBookmarkPanelEvent.Invoke(data);

        bool CanMakeBookmarkPublic(ShortBookmarkData data) => data.CanMakePublic;

        /// <summary>
        /// Edit rights come from the data and are withheld while the immersive room flag is true.
        /// </summary>
        bool CanEditBookmark(ShortBookmarkData data) => data.CanEdit && !isImmersiveRoomOpenVariable.Value;

        bool CanDeleteBookmark(ShortBookmarkData data) => data.CanDelete;
    }
}
