/*
 * Shows the current knowledge-base folder as a recycled scrolling list, subfolders first and then
 * procedures. Shared scriptable variables supply the project's folders, its procedures and the
 * current folder. A change to any of them, or a filter event, rebuilds foldersList and
 * filteredList from entries whose parent matches the current folder id, then resets the row count.
 * Rows are drawn on demand by index, and procedure rows fetch cover thumbnails into a cache that
 * is emptied when the active project changes. Clicking a folder sets the current folder, which
 * rebuilds both lists.
 */
using System.Collections.Generic;
using System.IO;
using Cysharp.Threading.Tasks;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using Frontline.Utils;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using Cysharp.Threading.Tasks;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Frontline.Utils;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.CustomParams;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using System.Linq;
using System.IO;
using UnityEngine.Networking;

namespace Frontline.Modules.XR
{
    public class XRKnowledgeBaseItemsListViewer : OSA<BaseParamsWithPrefab, XRKnowledgeBaseItemViewerHolder>
    {
        [Header("Scriptable Variables")]

        [SerializeField] private ScriptableVariable<Project> activeProject;
        [SerializeField] private ScriptableVariable<Dictionary<string, Folder>> activeProjectFolders;
        [SerializeField] private ScriptableVariable<Dictionary<string, Procedure>> activeProjectItems;
        [SerializeField] private ScriptableVariable<Folder> currentFolder;

        [Header("Scriptable Events")]

        [SerializeField] private ScriptableEventInvoker<Procedure> openKnowledgeBaseItemEvent;
        /// <summary>
        /// Each of the three filter events maps to one ProcedureTypeEnum value, and the show-all
        /// event turns filtering off.
        /// </summary>
        [SerializeField] private ScriptableEventListener filterKnowledgeBaseByProceduresEvent;
        [SerializeField] private ScriptableEventListener filterKnowledgeBaseByDigitalTwinsEvent;
        [SerializeField] private ScriptableEventListener filterKnowledgeBaseByMediaEvent;
        [SerializeField] private ScriptableEventListener showAllKnowledgeBaseItemsEvent;


        /// <summary>
        /// Subfolders of the current folder; they take the first list indices.
        /// </summary>
        private List<Folder> foldersList = new List<Folder>();
        /// <summary>
        /// Procedures of the current folder after the active filter; they follow the folders in
        /// index order.
        /// </summary>
        private List<Procedure> filteredList = new List<Procedure>();

        /// <summary>
        /// Remembered so that new procedure data reapplies the same filter instead of falling back
        /// to showing everything.
        /// </summary>
        private ProcedureTypeEnum currentFilterType;
        private bool isFiltering;
        
        /// <summary>
        /// Maps a list index to a folder or a procedure, with the other half of the pair null. With
        /// 3 folders and 5 procedures, index 2 is the third folder, index 3 the first procedure and
        /// index 7 the last. Index 8 or a negative index throws.
        /// </summary>
        private (Folder,Procedure) GetFolderOrItem(int i)
        {
            if (i<0 || i >= foldersList.Count + filteredList.Count)
                throw new System.ArgumentOutOfRangeException();
            
            if(i < foldersList.Count)
                return (foldersList[i], null);

            return (null, filteredList[i - foldersList.Count]);
        }

        /// <summary>
        /// Any values already present are turned into lists before base.Start, so the counts are
        /// ready. RefreshList skips until OnInitialized, which refreshes again. Listeners are
        /// connected only after this first build.
        /// </summary>
        protected override void Start()
        {
            if (activeProjectFolders.Value != null)
            {
                OnActiveProjectFoldersChanged(activeProjectFolders.Value);
            }
            if (activeProjectItems.Value != null)
            {
                OnActiveProjectItemsChanged(activeProjectItems.Value);
            }

            base.Start();

            // Forces the unfiltered view of the current folder as the starting state.
            ShowAllKnowledgeBaseItems();
            InitEvents();
        }

        private void InitEvents()
        {
            activeProject.Connect(this, OnActiveProjectChanged);
            currentFolder.Connect(this, OnCurrentFolderChanged);
            activeProjectFolders.Connect(this, OnActiveProjectFoldersChanged);
            activeProjectItems.Connect(this, OnActiveProjectItemsChanged);
            
            filterKnowledgeBaseByProceduresEvent.Connect(this, OnFilterKnowledgeBaseByProcedures);
            filterKnowledgeBaseByDigitalTwinsEvent.Connect(this, OnFilterKnowledgeBaseByDigitalTwins);
            filterKnowledgeBaseByMediaEvent.Connect(this, OnFilterKnowledgeBaseByMedia);
            showAllKnowledgeBaseItemsEvent.Connect(this, ShowAllKnowledgeBaseItems);
        }

        // Cache for preloaded thumbnail images
        private readonly Dictionary<string, Texture2D> thumbnailCache = new Dictionary<string, Texture2D>();

        #region Scriptable Events

        /// <summary>
        /// Destroys each cached texture, not just the dictionary entries, so thumbnails from the
        /// previous project do not stay in memory.
        /// </summary>
        private void OnActiveProjectChanged(Project obj)
        {
            foreach (Texture2D perConnectionValue in thumbnailCache.Values)
            {
                Destroy(perConnectionValue);
            }

            thumbnailCache.Clear();
        }

        /// <summary>
        /// Rebuilds both lists for the new folder; the procedure rebuild keeps whichever filter was
        /// active.
        /// </summary>
        private void OnCurrentFolderChanged(Folder folder)
        {
            OnActiveProjectFoldersChanged(activeProjectFolders.Value);
            OnActiveProjectItemsChanged(activeProjectItems.Value);
        }

        /// <summary>
        /// This rebuilds the folder list and refreshes the view so the row count matches it.
        /// </summary>
        private void OnActiveProjectFoldersChanged(Dictionary<string, Folder> folders)
        {
            var currentFolderId = GetCurrentFolderIdentifier();
            // Keeps only folders whose ParentFolder equals the current folder id, so nested
            // folders appear only when their parent is open.
            foldersList = folders.Values.Where(f => f.ParentFolder == currentFolderId).ToList();
            RefreshList(null);
        }

        private void ShowAllKnowledgeBaseItems()
        {
            // With no procedures loaded, the previous list and filter state stay unchanged.
            if (activeProjectItems.Value == null)
                return;

            var currentFolderId = GetCurrentFolderIdentifier();
            isFiltering = false;
            filteredList = activeProjectItems.Value.Values.Where(item => item.ParentFolder == currentFolderId).ToList();
            RefreshList(null);
        }

        private void OnFilterKnowledgeBaseByProcedures()
        {
            FilterKnowledgeBaseItems(ProcedureTypeEnum.REGULAR);
        }

        private void OnFilterKnowledgeBaseByDigitalTwins()
        {
            FilterKnowledgeBaseItems(ProcedureTypeEnum.Fusion);
        }

        private void OnFilterKnowledgeBaseByMedia()
        {
            FilterKnowledgeBaseItems(ProcedureTypeEnum.MEDIA);
        }

        private void FilterKnowledgeBaseItems(ProcedureTypeEnum filterType)
        {
            var currentFolderId = GetCurrentFolderIdentifier();
            isFiltering = true;
            currentFilterType = filterType;
            // Both conditions must hold: an item in the current folder but of another type is left
            // out.
            filteredList = activeProjectItems.Value.Values.Where(item => item.ParentFolder == currentFolderId)
                .Where(item => item.ProcedureType == filterType).ToList();
            RefreshList(null);
        }

        private void OnActiveProjectItemsChanged(Dictionary<string, Procedure> knowledgeBaseItems)
        {
            // Reapplies whichever view was last chosen, so incoming data does not drop an active
            // filter.
            if (isFiltering)
            {
                FilterKnowledgeBaseItems(currentFilterType);
            }
            else
            {
                ShowAllKnowledgeBaseItems();
            }
        }

        #endregion

        #region OSA implementation

        /// <summary>
        /// Sets the row count to folders plus procedures (2 folders and 4 procedures give 6 rows),
        /// then redraws the visible rows. Before initialisation it returns early.
        /// </summary>
        private void RefreshList(List<Procedure> a = null)
        {
            if (!IsInitialized)
                return;

            ResetItems(filteredList.Count + foldersList.Count);
            Refresh();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            RefreshList();
        }

        /// <summary>
        /// Creates a row from the prefab and draws the entry at its index straight away.
        /// </summary>
        protected override XRKnowledgeBaseItemViewerHolder CreateViewsHolder(int itemIndex)
        {
            var instance = new XRKnowledgeBaseItemViewerHolder();
            instance.Init(_Params.ItemPrefab, _Params.Content, itemIndex);
            DrawViewer(instance, GetFolderOrItem(itemIndex));
            return instance;
        }

        /// <summary>
        /// Called for rows reused while scrolling. It redraws the row and sets its click handler
        /// again for the entry now at that index.
        /// </summary>
        protected override void UpdateViewsHolder(XRKnowledgeBaseItemViewerHolder newOrRecycled)
        { 
            DrawViewer(newOrRecycled, GetFolderOrItem(newOrRecycled.ItemIndex));
        }

        #endregion

        #region OSA implementation

        private void DrawViewer(XRKnowledgeBaseItemViewerHolder newOrRecycled, (Folder,Procedure) pair)
        {
            // A non-null procedure means the index lies past the folders.
            if (pair.Item2 != null)
            {
                newOrRecycled.viewer.DrawItem(pair.Item2);
                // Not awaited: the row can be drawn and scrolled while the thumbnail is looked up
                // or downloaded.
                HandleThumbnailImage(pair.Item2, newOrRecycled.viewer).Forget();
                newOrRecycled.viewer.SetOnOpenButtonClicked(() => OnOpenItemClicked(pair.Item2));
            }
            else
            {
                newOrRecycled.viewer.DrawFolder(pair.Item1);
                newOrRecycled.viewer.SetOnOpenButtonClicked(() => OnOpenFolderClicked(pair.Item1));
            }
        }

        private void OnOpenFolderClicked(Folder folder)
        {
            // Setting the shared variable reaches OnCurrentFolderChanged, which rebuilds the list
            // for the opened folder.
            currentFolder.Value = folder;
        }

        private void OnOpenItemClicked(Procedure procedure)
        {
            openKnowledgeBaseItemEvent.Invoke(procedure);
        }

        #endregion

        #region Private logic

        private string GetCurrentFolderIdentifier()
        {
            // Reads the current folder's FolderIdentifier through the Option helpers, with Reduce
            // supplying "root" as the fallback.
            return  Option.Select(Option.Some(currentFolder.Value), folder => folder.FolderIdentifier).Reduce(() => "root");
        }

        /// <summary>
        /// Draws a procedure's cover. It shows the default thumbnail when there is no cover and the
        /// cached texture when the file name is known. Otherwise it shows the default while the
        /// image downloads.
        /// </summary>
        private async UniTaskVoid HandleThumbnailImage( Procedure model, XRKnowledgeBaseItemViewer thumbnailViewer)
        {
            if (string.IsNullOrEmpty(model.coverImg))
            {
                thumbnailViewer.DrawDefaultThumbnail();
                return;
            }

            // The cache key is only the file name, so covers at different paths with the same name
            // share one entry.
            var fileName = Path.GetFileName(model.coverImg);
            if (thumbnailCache.TryGetValue(fileName, out var cacheImage))
            {
                thumbnailViewer.DrawThumbnail(cacheImage);
            }
            else
            {
                thumbnailViewer.DrawDefaultThumbnail();
                // The using declaration disposes the request when the method returns, after the
                // texture has been read from it.
                using var request = UnityWebRequestTexture.GetTexture(model.coverImg);
                await request.SendWebRequest();
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogError($"Failed to load thumbnail image from {model.coverImg}: {request.error}");
                    // On failure the default thumbnail stays and nothing is cached, so a later
                    // redraw of the row tries again.
                    return;
                }
            
                // The downloaded texture goes through LimitTextureSize with 512 before it is
                // cached.
                var thumbnail = TextureExtensions.LimitTextureSize(DownloadHandlerTexture.GetContent(request), 512);

                // The texture is not drawn on thumbnailViewer here; OnImageLoaded caches it and
                // passes it on by file name.
                OnImageLoaded(thumbnail, Path.GetFileName(model.coverImg));
            }
            
        }

        private void OnImageLoaded(Texture2D texture, string url)
        {
            // Stores under the file name and overwrites any entry made for the same name.
            thumbnailCache[url] = texture;
            // Hands the file name and texture to the viewer type's static InvokeOnImageLoaded.
            XRKnowledgeBaseItemViewer.InvokeOnImageLoaded(url, texture);
        }
        #endregion
    }

    /// <summary>
    /// Row holder for the knowledge-base list; CollectViews takes the viewer component from the
    /// row's root object.
    /// </summary>
    public class XRKnowledgeBaseItemViewerHolder : BaseItemViewsHolder
    {
        public XRKnowledgeBaseItemViewer viewer;

        public override void CollectViews()
        {
            base.CollectViews();
            // TryGetComponent leaves viewer null when the prefab root has no such component.
            root.TryGetComponent(out viewer);
        }
    }
}
