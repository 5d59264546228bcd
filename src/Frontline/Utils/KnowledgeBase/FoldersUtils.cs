/*
 * Loads a project's folder list from a per-user local cache and from the network through the
 * shared PatternsUtils helpers, and works out how many items each folder holds, including items in
 * its subfolders. InitFoldersCount wraps each folder in a FolderLevel keyed by its identifier and
 * counts the items placed directly in it. It then gives each folder a depth by walking up its
 * parent links. Finally it adds each child's total into its parent, starting from the deepest
 * level, and writes the results into NumberOfItems on the passed Folder objects.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SELVEVIK.Data;
using SELVEVIK.Lists;
using SELVEVIK.Static;
using static Frontline.Utils.KnowledgeBase.PatternsUtils;

namespace Frontline.Utils.KnowledgeBase
{
    internal static class FoldersUtils
    {
        /// <summary>
        /// The cache key joins the project identifier, the active user's id and a fixed suffix, so
        /// each user and project pair reads its own cached folder list.
        /// </summary>
        internal static string LocalFoldersPath(string projectIdentifier)
            => projectIdentifier + ApplicationConfig.ActiveUser.id + "Folders";

        /// <summary>
        /// The cached copy is requested before the network copy. finalCallback and
        /// remoteFailedCallback are handed only to the remote load.
        /// </summary>
        internal static void LoadAllFolders(
            string projectIdentifier,
            System.Action<List<Folder>> localLoadCallback,
            System.Action<List<Folder>> remoteLoadCallback,
            System.Action finalCallback,
            System.Action localFailedCallback = null,
            System.Action remoteFailedCallback = null)
        {
            LoadAllFoldersLocally(projectIdentifier, localLoadCallback, localFailedCallback);
            LoadAllFoldersRemotely(projectIdentifier, remoteLoadCallback, finalCallback, remoteFailedCallback);
        }

        internal static void LoadAllFoldersLocally(
            string projectIdentifier,
            System.Action<List<Folder>> localLoadCallback,
            System.Action failedCallback = null)
        {
            LoadLocallyPattern(
                () => FoldersUtils.LocalFoldersPath(projectIdentifier),
                (json) => JsonConvert.DeserializeObject<List<Folder>>(json),
                localLoadCallback,
                failedCallback);
        }

        internal static void LoadAllFoldersRemotely(
            string projectIdentifier,
            System.Action<List<Folder>> remoteLoadCallback,
            System.Action finalCallback,
            System.Action failedCallback = null)
        {
            // The fetched folder list is already typed, so the conversion step passes it through
            // unchanged.
            RemoteLoadPattern(
                () => SELVEVIK.NetworkManager.ProjectNetworkManager.GetAllFolders(projectIdentifier),
                (val) => val,
                remoteLoadCallback,
                finalCallback,
                failedCallback);
        }

        internal static void InitFoldersCount(List<Folder> folders, List<SELVEVIK.Data.Procedure> items)
        {
            if (folders == null || folders.Count == 0) return;

            // Counts are reset first because the rest of the method only adds to them.
            foreach (var f in folders)
                f.NumberOfItems = 0;

            var allFolders = CreateFolderLevels(folders, items);

            // Calculate depths for all folders
            foreach (var kvp in allFolders)
            {
                var folderLevel = kvp.Value;
                var currentLevel = 0;
                var levelsToUpdate = new List<FolderLevel>();

                // A Depth of -1 marks a folder not yet placed. Folders already placed while
                // walking up from a descendant are skipped here.
                if (folderLevel.Depth == -1)
                {
                    if (IsRootFolder(folderLevel.FOlderRef.ParentFolder))
                    {
                        folderLevel.Depth = 0;
                        continue;
                    }

                    // With an unknown parent, the folder keeps Depth -1 and no ParentLevel, so it
                    // neither receives nor passes on counts in the summing pass.
                    if (!allFolders.TryGetValue(folderLevel.FOlderRef.ParentFolder, out FolderLevel parentLevel))
                        continue;

                    folderLevel.ParentLevel = parentLevel;
                    levelsToUpdate.Add(folderLevel);

                    // Walks upward, collecting each unplaced ancestor, until it reaches one that
                    // already has a depth or whose parent is root.
                    while (parentLevel.Depth == -1)
                    {
                        var parentFolderIdentifier = parentLevel.FOlderRef.ParentFolder;

                        if (IsRootFolder(parentFolderIdentifier))
                        {
                            parentLevel.Depth = 0;
                            parentLevel.FOlderRef.LastUpdate = "0";
                            break;
                        }

                        levelsToUpdate.Add(parentLevel);

                        // If an ancestor's parent is missing, the walk stops with that ancestor
                        // still at -1. Since it is already in levelsToUpdate, the loop below gives
                        // it depth 0, making it the top of the chain.
                        if (!allFolders.ContainsKey(parentFolderIdentifier))
                        {
                            break;
                        }

                        parentLevel.ParentLevel = allFolders[parentFolderIdentifier];
                        parentLevel = allFolders[parentFolderIdentifier];
                    }

                    currentLevel = parentLevel.Depth;
                    // Depths are assigned from the top of the collected chain downward. For C
                    // (parent B, whose parent is A, whose parent is root), levelsToUpdate is [C,
                    // B] and A is set to 0, so B gets 1 and C gets 2.
                    for (int i = levelsToUpdate.Count - 1; i >= 0; i--)
                    {
                        var fLevel = levelsToUpdate[i];
                        ++currentLevel;
                        fLevel.Depth = currentLevel;
                    }
                }
            }

            // Start calculating from the bottom layer
            foreach (var kvp in allFolders.OrderByDescending(pair => pair.Value.Depth).ToList())
            {
                var folderLevel = kvp.Value;
                if (folderLevel.Depth == 0 || folderLevel.ParentLevel == null) continue;
                folderLevel.ParentLevel.FOlderRef.NumberOfItems += folderLevel.FOlderRef.NumberOfItems;
            }
        }

        /// <summary>
        /// Builds one FolderLevel per identifier. With a duplicate identifier, only the last folder
        /// in the list is kept.
        /// </summary>
        private static Dictionary<string, FolderLevel> CreateFolderLevels(List<Folder> allFolders, List<SELVEVIK.Data.Procedure> allItems)
        {
            var folderLevels = new Dictionary<string, FolderLevel>();

            foreach (var folder in allFolders)
            {
                folderLevels[folder.FolderIdentifier] = new FolderLevel
                {
                    FOlderRef = folder,
                };
            }

            InitFolderLevels(allItems, folderLevels);

            return folderLevels;
        }

        private static void InitFolderLevels(List<SELVEVIK.Data.Procedure> allItems, Dictionary<string, FolderLevel> folderLevels)
        {
            foreach (var item in allItems)
            {
                // Fusion items, items at root, and items whose folder is not in the list are left
                // out of every count.
                if (item.ProcedureType == ProcedureTypeEnum.Fusion) continue;
                if (IsRootFolder(item.ParentFolder)) continue;
                if (!folderLevels.ContainsKey(item.ParentFolder)) continue;

                folderLevels[item.ParentFolder].FOlderRef.NumberOfItems += 1;
            }
        }

        /// <summary>
        /// An empty identifier and the literal "root" both mean the top level.
        /// </summary>
        private static bool IsRootFolder(string identifier)
            => string.IsNullOrEmpty(identifier) || identifier == "root";
    }
}
