/*
 * Keeps the user's bookmarks for the active digital twin in step with a bookmark server and a
 * local cache. Each bookmark records the camera rig's pose plus the persistent scene-object sync
 * data collected from the sync event. Scriptable events trigger create, edit, rename, delete,
 * favorite and publish requests through the network service, and each response rebuilds the
 * private and public bookmark lists. Loading a bookmark resets the scene, waits two frames, moves
 * the camera and replays the stored sync data, and this is wrapped in an undoable command. In the
 * immersive room, loads are broadcast as sync messages; messages that arrive while the room is
 * still loading are buffered and replayed once all scene objects are synced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;


namespace SELVEVIK.Modules.Bookmarks
{
    /// <summary>
    /// MonoBehaviour that connects the scriptable variables and events to the two bookmark
    /// services; all of its behaviour is driven from event callbacks wired in Awake.
    /// </summary>
    public class BookmarksController : MonoBehaviour
    {
        #region -------------> Variables <-------------
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<AppUser>           activeUser                   = default;
        [SerializeField] private ScriptableVariable<bool>              isPublicBookmarksViewSelected= default;
        [SerializeField] private ScriptableVariable<List<ShortBookmarkData>> publicBookmarksList   = default;
        [SerializeField] private ScriptableVariable<List<ShortBookmarkData>> myBookmarksList       = default;
        [SerializeField] private ScriptableVariable<string>            activeDigitalTwinId          = default;
        [SerializeField] private ScriptableVariable<Transform>         cachedCameraTransform        = default;
        [SerializeField] private ScriptableVariable<Workspace>         activeWorkspace              = default;
        [SerializeField] private ScriptableVariable<bool>              isLoadingBookmarksVariable   = default;
        [SerializeField] private ScriptableVariable<bool>              isImmersiveRoomOpenVariable  = default;
        [SerializeField] private ScriptableVariable<bool>              canSyncLocalData             = default;
        [SerializeField] private ScriptableVariable<bool>              isHostInImmersiveRoom        = default;
        [SerializeField] private ScriptableVariable<bool>              isBookmarksPanelOpen         = default;
        [SerializeField] private ScriptableVariable<Vector3>           mainModelStartPosition       = default;
        [SerializeField] private ScriptableVariable<Transform>         mainModelTransform           = default;

        [Header("Scriptable Events Invokers")]
        [SerializeField] private ScriptableEventInvoker<ResetSceneConfig> requestResetSceneEvent   = default;

        [Header("Scriptable Events Listeners")]
        [SerializeField] private ScriptableEventListener<string>                  getBookmarkByIdEvent                = default;
        [SerializeField] private ScriptableEventListener<string>                  createNewBookmarkEvent              = default;
        [SerializeField] private ScriptableEventListener<ShortBookmarkData>        updateBookmarkEvent                 = default;
        [SerializeField] private ScriptableEventListener<ShortBookmarkData>        removeBookmarkEvent                 = default;
        [SerializeField] private ScriptableEventListener<ShortBookmarkData>        makeBookmarkPublicEvent             = default;
        [SerializeField] private ScriptableEventListener<ShortBookmarkData, bool>  bookmarkFavoriteEvent               = default;
        [SerializeField] private ScriptableEventListener<ShortBookmarkData>        renameBookmarkEvent                 = default;
        [SerializeField] private ScriptableEvent<ISyncData>                        syncLocalDataEvent                  = default;
        [SerializeField] private ScriptableEventListener                           exitDigitalTwinEvent                = default;
        [SerializeField] private ScriptableEventListener                           afterResetSceneEvent                = default;
        [SerializeField] private ScriptableEventListener                           requestBookmarkDataFromServerEvent  = default;
        [SerializeField] private ScriptableEventListener                           doneSyncAllSceneObjectsEvent        = default;

        [Header("Services")]
        [SerializeField]  private BookmarksNetworkService bookmarksNetworkService = default;
        [SerializeField]  private BookmarksLocalDataService bookmarksLocalDataService = default;

        /// <summary>
        /// Order stamp for recorded sync data; it increases by one per recorded entry and is reset
        /// to the list size when a bookmark's data is applied.
        /// </summary>
        private int actionsCounter;
        /// <summary>
        /// Latest sync data per scene object identifier, paired with the order stamp of its last
        /// change, so a bookmark stores each object once and in change order.
        /// </summary>
        private Dictionary<string, (int,IPersistentSyncData)>  currentSyncData = new Dictionary<string, (int,IPersistentSyncData)>();
        /// <summary>
        /// Built once in InitVariables and reused for every reset requested by bookmark loads.
        /// </summary>
        private ResetSceneConfig resetSceneConfig;
        private const string DEBUG_TAG = "---BookmarksController---";

        private const float LERP_TIME    = .5f;
        private const DG.Tweening.Ease EASE = DG.Tweening.Ease.InOutQuad;
        /// <summary>
        /// True from InitVariables until doneSyncAllSceneObjectsEvent fires; while it is set,
        /// incoming bookmark sync messages are buffered rather than applied.
        /// </summary>
        private bool isLoadingImmersiveRoom;

        /// <summary>
        /// Bookmarks store this parent's local position and rotation, while the camera's own local
        /// z is stored as the distance.
        /// </summary>
        private Transform CachedCameraTransformParent => cachedCameraTransform.Value.parent;

        /// <summary>
        /// Newest bookmark sync message received while the immersive room was still loading,
        /// replayed by OnDoneSyncAllSceneObjects.
        /// </summary>
        private BookmarkSyncMessage lastBookmarkSyncMessage;
        
        private bool canReceiveBookmarkSyncMessage => isImmersiveRoomOpenVariable.Value;
        /// <summary>
        /// Cleared only while RequestResetScene invokes the reset, so sync data produced during
        /// that call is not recorded.
        /// </summary>
        private bool shouldSyncData = true;
        #endregion

        #region -------------> MonoBehaviour Functions <-------------
        /// <summary>
        /// Bookmarks for the current twin are requested first; InitVariables then assigns fresh
        /// empty lists and sets the loading flag, and InitEvents hooks up the listeners.
        /// </summary>
        private void Awake()
        {
            LoadDigitalTwinBookmarks();
            InitVariables();
            InitEvents();
        }

        private void InitEvents()
        {
            createNewBookmarkEvent.Connect(this, OnCreateNewBookmark);
            removeBookmarkEvent.Connect(this, OnRemoveBookmark);
            getBookmarkByIdEvent.Connect(this, GetBookmarkFromServer);
            makeBookmarkPublicEvent.Connect(this, OnMakeBookmarkPublic);
            // The sync event is a plain ScriptableEvent, so a listener is wrapped around it here;
            // LoadBookmarkData invokes the same event to broadcast BookmarkSyncMessage, which
            // ValidatePersistence filters out again.
            new ScriptableEventListener<ISyncData>(syncLocalDataEvent).Connect(this, OnSyncLocalData);
            afterResetSceneEvent.Connect(this, OnResetScene);
            updateBookmarkEvent.Connect(this, OnEditBookmark);
            bookmarkFavoriteEvent.Connect(this, OnBookmarkFavorite);
            renameBookmarkEvent.Connect(this,OnBookmarkRename);
            // Leaving the digital twin clears the recorded sync data in the same way as a scene
            // reset.
            exitDigitalTwinEvent.Connect(this, OnResetScene);
            requestBookmarkDataFromServerEvent.Connect(this, LoadDigitalTwinBookmarks);
            BookmarkSyncMessage.Connect(this, OnBookmarkSyncMessageReceived);
            doneSyncAllSceneObjectsEvent.Connect(this, OnDoneSyncAllSceneObjects);
        }

        /// <summary>
        /// Ends buffering and applies the newest message that arrived during loading.
        /// </summary>
        private void OnDoneSyncAllSceneObjects()
        {
            isLoadingImmersiveRoom = false;
            if (lastBookmarkSyncMessage != null)
            {
                OnBookmarkSyncMessageReceived(lastBookmarkSyncMessage);
            }
        }

        /// <summary>
        /// Ignored outside the immersive room. While loading, only the message with the latest
        /// LastUpdate is kept; for example, if the buffered message is stamped T, an incoming one
        /// stamped earlier than T is dropped.
        /// </summary>
        private void OnBookmarkSyncMessageReceived(BookmarkSyncMessage data)
        {
            if (!canReceiveBookmarkSyncMessage)
            {
                return;
            }

            if (isLoadingImmersiveRoom)
            {
                if (lastBookmarkSyncMessage == null || data.LastUpdate > lastBookmarkSyncMessage.LastUpdate)
                {
                    lastBookmarkSyncMessage = data;
                }
                return;
            }
            
            LoadBookmarkFromSyncMessage(data);
        }
        
        /// <summary>
        /// A load message fetches the full bookmark by id and applies it with moveCamera false, so
        /// only scene objects change on the receiving side. An undo message carries the sender's
        /// previous sync data and restores it, also without moving the camera.
        /// </summary>
        private void LoadBookmarkFromSyncMessage(BookmarkSyncMessage data)
        {
            if (!data.UndoBookmark)
            {
                bookmarksNetworkService
                    .GetBookMark(data.BookMarkIdentifier)
                    .Then(res => DoLoadBookmark(res.BookmarkData,false))
                    .Fail(Debug.LogError);
            }
            else
            {
                UndoLoadBookmark(
                    data.originalParentPosition,
                    data.originalParentRotation,
                    data.originalPosition,
                    data.OriginalSyncDataList,
                    false);         
            }
        }
        
        /// <summary>
        /// The reset config resets AR and invokes reset callbacks but leaves the camera, the
        /// undo/redo history and open panels as they are.
        /// </summary>
        private void InitVariables()
        {
            isLoadingImmersiveRoom = true;
            myBookmarksList.Value         = new List<ShortBookmarkData>();
            publicBookmarksList.Value     = new List<ShortBookmarkData>();
            resetSceneConfig = new ResetSceneConfig
            {
                InvokeOnReset         = true,
                ResetCamera           = false,
                ResetAR               = true,
                ResetUndoRedo         = false,
                CloseAllPanels        = false
            };
        }

        private void ToggleLoadingCircle(bool state)
        {
            isLoadingBookmarksVariable.Value = state;
        }

        /// <summary>
        /// The flag chooses between adding and removing the favorite on the server.
        /// </summary>
        private void OnBookmarkFavorite(ShortBookmarkData bookmarkData, bool val)
        {
            if (val)
            {
                AddFavorite(bookmarkData);
            }
            else
            {
                RemoveFavorite(bookmarkData);
            }
        }

        /// <summary>
        /// On failure both lists are notified again with their unchanged contents, so bound views
        /// redraw from the data that is still held.
        /// </summary>
        private void AddFavorite(ShortBookmarkData bookmarkData)
        {
            bookmarksNetworkService.AddFavorite(bookmarkData.Identifier)
                .Then(SaveAndUpdateLists)
                .Fail(() =>
                {
                    myBookmarksList.Notify();
                    publicBookmarksList.Notify();
                    Debug.Log($"{DEBUG_TAG} Failed to add favorite");
                });
        }

        private void RemoveFavorite(ShortBookmarkData bookmarkData)
        {
            bookmarksNetworkService.RemoveFavorite(bookmarkData.Identifier)
                .Then(SaveAndUpdateLists)
                .Fail(() =>
                {
                    myBookmarksList.Notify();
                    publicBookmarksList.Notify();
                    Debug.Log($"{DEBUG_TAG} Failed to remove favorite");
                });
        }

        /// <summary>
        /// The response carries the full bookmark, which is cached locally, and the short list,
        /// which rebuilds both bookmark lists.
        /// </summary>
        private void SaveAndUpdateLists(BookmarksNetworkService.ResponseBookmarkData data)
        {
            SaveBookmarkToLocalStorage(data.BookmarkData);
            UpdateLists(data);
        }

        /// <summary>
        /// A rename goes through the edit path with name updating enabled.
        /// </summary>
        private void OnBookmarkRename(ShortBookmarkData bookmarkData)
        {
            OnEditBookmark(bookmarkData, true);
        }

        /// <summary>
        /// Only persistent sync data that is not a bookmark message gets recorded.
        /// </summary>
        private void OnSyncLocalData(ISyncData data)
        {
            ValidatePersistence(data).Then(AddSyncData);
        }

        /// <summary>
        /// Data with an empty identifier, or data arriving during a reset request, is dropped. A
        /// repeated identifier overwrites its entry with a new stamp: A(0), B(1), then A again
        /// gives A(2), B(1), so A now comes after B.
        /// </summary>
        private void AddSyncData(IPersistentSyncData persistentSyncData)
        {
            if (!shouldSyncData 
                || string.IsNullOrEmpty(persistentSyncData.SceneObjectIdentifier))
            {
                return;
            }
            currentSyncData[persistentSyncData.SceneObjectIdentifier] = (actionsCounter++, persistentSyncData);
        }
        
        /// <summary>
        /// The clear is deferred two frames, so entries recorded within those frames are dropped as
        /// well.
        /// </summary>
        private void OnResetScene()
        {
            this.In(2f).Frames().Call(()
                =>
            {
                actionsCounter = 0;
                currentSyncData.Clear();
            });
        }

        /// <summary>
        /// The loading circle stays on until the server call finishes, whether or not it succeeds.
        /// </summary>
        private void OnCreateNewBookmark(string bookmarkName)
        {
            ToggleLoadingCircle(true);
            bookmarksNetworkService.UpdateBookmark(CreateBookmark(bookmarkName))
                .Then(SaveAndUpdateLists)
                .Fail(() => Debug.Log($"{DEBUG_TAG} Failed to update bookmark"))
                .Finally(()=> ToggleLoadingCircle(false));
        }

        /// <summary>
        /// Snapshots the current view: a new GUID, the camera parent's local pose, the camera's
        /// local z as distance, and the ordered sync data. It becomes public when the public view
        /// is selected.
        /// </summary>
        private BookmarkData CreateBookmark(string bookmarkName)
        {
            return new BookmarkData
            {
                BookmarkName             = bookmarkName,
                Identifier               = Guid.NewGuid().ToString(),
                Owner                    = (AppUserShort)activeUser.Value,
                CameraPosition           = CachedCameraTransformParent.localPosition,
                CameraRotation           = CachedCameraTransformParent.localEulerAngles,
                CameraDistance           = cachedCameraTransform.Value.localPosition.z,
                LastUpdate               = DateTime.UtcNow,
                IsFavorite               = false,
                IsPublic                 = isPublicBookmarksViewSelected.Value,
                SyncDataList             = GetCurrentSyncDataList(),
                DigitalTwinId            = activeDigitalTwinId.Value,
            };
        }

        private void OnEditBookmark(ShortBookmarkData bookmarkData)
        {
            OnEditBookmark(bookmarkData, false);
        }

        /// <summary>
        /// The event carries only short data, so the full bookmark is fetched first and then edited
        /// and saved back.
        /// </summary>
        private void OnEditBookmark(ShortBookmarkData bookmarkData, bool shouldUpdateName)
        {
            ToggleLoadingCircle(true);
            bookmarksNetworkService.GetBookMark(bookmarkData.Identifier)
                .Then(res=> OnEditBookmarkSuccess(res, bookmarkData, shouldUpdateName))
                .Fail(() => Debug.LogError($"{DEBUG_TAG} Failed to edit bookmark"))
                .Finally(()=>ToggleLoadingCircle(false));
        }


        /// <summary>
        /// When no rename is wanted, the name is set to empty, which makes EditBookmark take the
        /// view-refresh path. This overwrites the name on the caller's ShortBookmarkData instance.
        /// </summary>
        private void OnEditBookmarkSuccess(BookmarksNetworkService.ResponseBookmarkData response, ShortBookmarkData bookmarkData, bool shouldUpdateName)
        {
            bookmarkData.BookmarkName = shouldUpdateName ? bookmarkData.BookmarkName : string.Empty;
            BookmarkData editedBookmark = EditBookmark(response.BookmarkData, bookmarkData.BookmarkName);
            bookmarksNetworkService.UpdateBookmark(editedBookmark)
                .Then(SaveAndUpdateLists)
                .Fail(() => Debug.Log($"{DEBUG_TAG} Failed to update bookmark"));
        }

        /// <summary>
        /// After the server deletes the bookmark, the cached copy is removed under the bookmark's
        /// own public flag, and the lists are rebuilt from the response.
        /// </summary>
        private void OnRemoveBookmark(ShortBookmarkData bookmarkData)
        {
            ToggleLoadingCircle(true);
            bookmarksNetworkService.DeleteBookmark(bookmarkData.Identifier)
                .Then(data =>
                {
                    bookmarksLocalDataService.TryDeleteLocalBookmark(bookmarkData.Identifier, bookmarkData.IsPublic);
                    UpdateLists(data);
                })
                .Fail(()=> Debug.Log($"{DEBUG_TAG} Failed to delete bookmark"))
                .Finally(()=>ToggleLoadingCircle(false));
        }

        /// <summary>
        /// Publishing saves a public copy with a new identifier; nothing here removes or changes
        /// the private original.
        /// </summary>
        private void OnMakeBookmarkPublic(ShortBookmarkData bookmarkData)
        {
            ToggleLoadingCircle(true);
            bookmarksNetworkService.GetBookMark(bookmarkData.Identifier)
                .Then(res =>
                {
                    BookmarkData makeBookmarkCopy = CreateBookmarkPublic(res.BookmarkData);
                    bookmarksNetworkService.UpdateBookmark(makeBookmarkCopy)
                        .Then(SaveAndUpdateLists)
                        .Fail(()=> Debug.LogError("Failed to update bookmark"));
                })
                .Fail(()=> Debug.LogError("Failed to get bookmark"))
                .Finally(()=> ToggleLoadingCircle(false));
        }

        /// <summary>
        /// A rename changes only the name and timestamp. Otherwise the bookmark takes the current
        /// camera pose and sync data. Renaming "A" to "A" therefore refreshes the view instead.
        /// </summary>
        private BookmarkData EditBookmark(BookmarkData bookmarkData, string updatedName)
        {
            if (ShouldUpdateBookmarkName(bookmarkData.BookmarkName, updatedName))
            {
                return UpdateBookmarkName(bookmarkData, updatedName);
            }

            return UpdateCurrentBookmarkView(bookmarkData);
        }

        /// <summary>
        /// Renames only when the new name is non-empty and differs from the stored one.
        /// </summary>
        private bool ShouldUpdateBookmarkName(string originalName, string updatedName)
        {
            return !string.IsNullOrEmpty(updatedName) && originalName != updatedName;
        }

        /// <summary>
        /// Keeps the name and ownership, and replaces the view, timestamp and sync data with the
        /// current state.
        /// </summary>
        private BookmarkData UpdateCurrentBookmarkView(BookmarkData bookmarkData)
        {
            bookmarkData.CameraPosition  = CachedCameraTransformParent.localPosition;
            bookmarkData.CameraRotation  = CachedCameraTransformParent.localEulerAngles;
            bookmarkData.CameraDistance  = cachedCameraTransform.Value.localPosition.z;
            bookmarkData.LastUpdate      = DateTime.UtcNow;
            bookmarkData.SyncDataList    = GetCurrentSyncDataList();
            return bookmarkData;
        }

        private BookmarkData UpdateBookmarkName(BookmarkData bookmarkData, string updatedName)
        {
            bookmarkData.LastUpdate    = DateTime.UtcNow;
            bookmarkData.BookmarkName  = updatedName;
            return bookmarkData;
        }

        /// <summary>
        /// Copies the source bookmark, then gives it a fresh identifier, makes it public and clears
        /// the favorite flag.
        /// </summary>
        private BookmarkData CreateBookmarkPublic(BookmarkData bookmarkData)
        {
            return new BookmarkData(bookmarkData)
            {
                Identifier = Guid.NewGuid().ToString(),
                IsPublic = true,
                IsFavorite = false,
            };
        }

        /// <summary>
        /// The server list is preferred. On failure the local cache is used, and if the cache has
        /// nothing, the lists are still notified so views stop waiting.
        /// </summary>
        private void GetAllBookmarksFromServer()
        {
            ToggleLoadingCircle(true);
            bookmarksNetworkService.GetAllBookmarks()
                .Then(UpdateLists)
                .Fail(() =>
                {                
                    Debug.Log($"{DEBUG_TAG} Failed to get bookmarks from server");
                    TryGetAllBookmarksFromLocal().Match(UpdateLists, () =>
                    {
                        myBookmarksList.Notify();
                        publicBookmarksList.Notify();
                        Debug.Log($"{DEBUG_TAG} Failed to get bookmarks or no bookmarks found in local storage");
                    });
                    
                })
                .Finally(()=>ToggleLoadingCircle(false));
        }

        /// <summary>
        /// A bookmark fetched from the server is applied and then cached. If the server fails, the
        /// cached copy is looked up using the currently selected view's public flag.
        /// </summary>
        private void GetBookmarkFromServer(string bookmarkId)
        {
            ToggleLoadingCircle(true);
            bookmarksNetworkService.GetBookMark(bookmarkId)
                .Then(res =>
                {
                    LoadBookmarkData(res.BookmarkData);
                    SaveBookmarkToLocalStorage(res.BookmarkData);
                })
                .Fail(() =>
                {
                    LoadBookmarkFromLocalStorage(bookmarkId).Match(LoadBookmarkData,
                        () => Debug.Log($"{DEBUG_TAG} No bookmark found locally or in server")
                    );
                })
                .Finally(()=>ToggleLoadingCircle(false));
        }

        private void SaveBookmarkToLocalStorage(BookmarkData bookmark)
        {
            bookmarksLocalDataService.TrySaveLocalBookmark(bookmark);
        }
        
        private Option<BookmarkData> LoadBookmarkFromLocalStorage(string bookmarkId)
        {
            return bookmarksLocalDataService.TryLoadLocalBookmark(bookmarkId, isPublicBookmarksViewSelected.Value);
        }

        private void LoadDigitalTwinBookmarks()
        {
            LoadDigitalTwinBookmarks(activeDigitalTwinId.Value);
        }

        /// <summary>
        /// Does nothing without a twin id; otherwise both lists are emptied before the server
        /// request.
        /// </summary>
        private void LoadDigitalTwinBookmarks(string digitalTwinId)
        {
            if (string.IsNullOrEmpty(digitalTwinId))
            {
                return;
            }
            
            myBookmarksList.Value.Clear();
            publicBookmarksList.Value.Clear();
            GetAllBookmarksFromServer();
        }

        private Option<List<ShortBookmarkData>> TryGetAllBookmarksFromLocal()
        {
            return bookmarksLocalDataService.TryLoadAllBookmarks();
        }

        /// <summary>
        /// Wraps a plain list, such as one from the local cache, so it goes through the same
        /// rebuild path as a server response.
        /// </summary>
        private void UpdateLists(List<ShortBookmarkData> data)
        {
            UpdateLists(new BookmarksNetworkService.ResponseBookmarkData{ ShortBookmarkData = data});
        }

        /// <summary>
        /// A null response leaves the lists untouched. Otherwise both lists are refilled, with each
        /// entry routed by its IsPublic flag, and both are notified once at the end.
        /// </summary>
        private void UpdateLists(BookmarksNetworkService.ResponseBookmarkData data)
        {
            if (data == null)
            {
                return;
            }
            
            myBookmarksList.Value.Clear();
            publicBookmarksList.Value.Clear();
            
            foreach (ShortBookmarkData shortBookmarkData in data.ShortBookmarkData)
            {
                GetRelevantBookmarksList(shortBookmarkData.IsPublic).Value.Add(shortBookmarkData);
            }
            myBookmarksList.Notify();
            publicBookmarksList.Notify();
            
            Debug.Log("Bookmark updated successfully");
        }

        /// <summary>
        /// Captures the current camera pose and sync data before loading, so the undo action can
        /// restore them. The same message object is broadcast on load and, with UndoBookmark set,
        /// on undo, so peers get the original state from it.
        /// </summary>
        private void LoadBookmarkData(BookmarkData bookmark)
        {
            Vector3 originalParentPosition = CachedCameraTransformParent.localPosition;
            Vector3 originalParentRotation = CachedCameraTransformParent.localEulerAngles;
            Vector3 originalPosition       = cachedCameraTransform.Value.localPosition;
            var originalSyncData    = GetCurrentSyncDataList();

            var syncData = new BookmarkSyncMessage(bookmark.Identifier)
            {
                UndoBookmark = false,
                originalParentPosition = originalParentPosition,
                originalParentRotation = originalParentRotation,
                originalPosition = originalPosition,
                OriginalSyncDataList = originalSyncData
            };
            
            // The load and its reversal are packaged as a command's do and undo actions; each
            // broadcasts only while local sync is enabled.
            new GenericActionCommand().OnDo(() =>
            {
                if (canSyncLocalData)
                {
                    syncLocalDataEvent.Event.Invoke(syncData);
                }
                
                DoLoadBookmark(bookmark);
            }).OnUndo(() =>
            {
                if (canSyncLocalData)
                {
                    syncData.UndoBookmark = true;
                    syncLocalDataEvent.Event.Invoke(syncData);
                }
                
                UndoLoadBookmark(originalParentPosition, originalParentRotation, originalPosition, originalSyncData);
            }).Execute();
        }

        /// <summary>
        /// Local sync stays disabled from the reset until the restore runs; remote peers pass
        /// moveCamera false so only scene objects are restored.
        /// </summary>
        private void UndoLoadBookmark(Vector3 originalParentPosition, Vector3 originalParentRotation, Vector3 originalPosition, List<IPersistentSyncData> originalSyncData, bool moveCamera = true)
        {
            canSyncLocalData.Value = false;
            RequestResetScene();
            // Waits two frames after the reset request before moving the camera and reapplying
            // sync data, so the restored state is applied after the reset rather than overwritten
            // by it. canSyncLocalData stays false until then, so the restored objects are not
            // broadcast again as new changes.
            this.In(2f).Frames().Call(() =>
            {
                if (moveCamera)
                {
                    MoveCameraToOriginalPosition(originalParentPosition, originalParentRotation, originalPosition);
                }
                UpdateCurrentSyncData(originalSyncData);
                canSyncLocalData.Value = true;
            });
            
        }
        /// <summary>
        /// Same reset-then-wait pattern as UndoLoadBookmark, but it applies the bookmark's pose and
        /// stored sync data.
        /// </summary>
        private void DoLoadBookmark(BookmarkData bookmark, bool moveCamera = true)
        {
            canSyncLocalData.Value = false;
            RequestResetScene();
            this.In(2f).Frames().Call(() =>
            {
                if (moveCamera)
                {
                    MoveCamera(bookmark, CachedCameraTransformParent);
                }

                UpdateCurrentSyncData(bookmark.SyncDataList);
                Debug.Log($"{DEBUG_TAG} Bookmark updated successfully");
                canSyncLocalData.Value = true;
            });
        }
        
        /// <summary>
        /// Returns the recorded data ordered by stamp, oldest change first.
        /// </summary>
        private List<IPersistentSyncData> GetCurrentSyncDataList()
        {
            return currentSyncData.Keys.OrderBy(key => currentSyncData[key].Item1).Select(key => currentSyncData[key].Item2).ToList();
        }
        
        /// <summary>
        /// Both flags are held only for the duration of the reset invoke: undo/redo clearing is
        /// prevented and AddSyncData ignores data arriving during the call.
        /// </summary>
        private void RequestResetScene()
        {
            UndoRedoManager.PreventClear = true;
            shouldSyncData = false;
            requestResetSceneEvent.Invoke(resetSceneConfig);
            UndoRedoManager.PreventClear = false;
            shouldSyncData = true;
        }
        
        /// <summary>
        /// A null or empty list leaves the recorded data as it is. Otherwise each item applies
        /// itself, and the dictionary is rebuilt with list positions as stamps; three items give
        /// stamps 0, 1 and 2 and a counter of 3. ToDictionary throws if two items share an
        /// identifier.
        /// </summary>
        private void UpdateCurrentSyncData(List<IPersistentSyncData> syncDataList)
        {
            if (!ShouldUpdateSyncData(syncDataList))
            {
                return;
            }

            foreach (var value in syncDataList)
            {
                value.OnDataReceived();
            }
            
            currentSyncData = syncDataList.Select((value, i) => (value, i)).ToDictionary(
                valueTuple => valueTuple.value.SceneObjectIdentifier, 
                valueTuple => (valueTuple.Item2, valueTuple.value));
            
            actionsCounter = syncDataList.Count;
        }

        private bool ShouldUpdateSyncData(List<IPersistentSyncData> syncDataList)
        {
            return syncDataList != null && syncDataList.Count > 0;
        }
        
        /// <summary>
        /// In the immersive room, the model's displacement from its start is added: with the start
        /// at (0,0,0), the model at (2,0,0) and a stored (1,1,1), the target is (3,1,1). The camera
        /// keeps its local x and y, and only z tweens to the stored distance, all over 0.5s with
        /// InOutQuad easing.
        /// </summary>
        private void MoveCamera(BookmarkData bookmark, Transform parent)
        {
            Vector3 position = bookmark.CameraPosition;

            if (isImmersiveRoomOpenVariable.Value)
            {
                position += mainModelTransform.Value.localPosition - mainModelStartPosition.Value;
            }
            
            parent.DOLocalMove(position, LERP_TIME).SetEase(EASE);
            parent.DOLocalRotate(bookmark.CameraRotation, LERP_TIME).SetEase(EASE);

            var localPosition = cachedCameraTransform.Value.localPosition;
            var targetPosition = new Vector3(localPosition.x, localPosition.y, bookmark.CameraDistance);
            cachedCameraTransform.Value.DOLocalMove(targetPosition, LERP_TIME).SetEase(EASE);
        }
        
        /// <summary>
        /// Tweens back to the exact pose captured before the load, using the same duration and
        /// easing as MoveCamera.
        /// </summary>
        private void MoveCameraToOriginalPosition(
            Vector3 originalParentPosition, 
            Vector3 originalParentRotation, 
            Vector3 originalPosition)
        {
            CachedCameraTransformParent.DOLocalMove(originalParentPosition, LERP_TIME).SetEase(EASE);
            CachedCameraTransformParent.DOLocalRotate(originalParentRotation, LERP_TIME).SetEase(EASE);
            cachedCameraTransform.Value.DOLocalMove(originalPosition, LERP_TIME).SetEase(EASE);
        }
    
        private ScriptableVariable<List<ShortBookmarkData>> GetRelevantBookmarksList(bool isPublic)
        {
            return isPublic ? publicBookmarksList : myBookmarksList;
        }

        /// <summary>
        /// Yields None for bookmark sync messages and for data that is not IPersistentSyncData, so
        /// broadcasts of bookmark loads are never stored in a bookmark.
        /// </summary>
        private Option<IPersistentSyncData> ValidatePersistence(ISyncData data)
        {
            return Option.Some(data)
                .Where(d => !(d is BookmarkSyncMessage))
                .Where(d=> d is IPersistentSyncData)
                .Select(d => d as IPersistentSyncData);
        }
        #endregion
    }
}
