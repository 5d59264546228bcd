/*
 * Fetches the knowledge-base folder list from the server and falls back to a per-user JSON cache
 * on disk. It also works out how many items each folder holds, including items in nested
 * subfolders. GetAllFolders parses the server reply and caches its raw text. Its Finally step
 * loads the cache only when no server list was parsed, then fires the callback. InitFoldersList
 * first resets the counts and counts direct items. It then gives each folder a depth by walking
 * its parent chain, and finally adds child totals into parents, deepest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using UnityEngine;

public class KnowledgeBaseFoldersController : FrontlineUIController
{
    [SerializeField] private ScriptableVariable<Project> activeProject;
    [SerializeField] private ScriptableVariable<AppUser> activeUser;
    
    //-------------------------------------------------------------------------------//
    private string LocalFoldersPath => activeProject.Value.ProjectIdentifier + activeUser.Value.id + "Folders";

    public void GetAllLocalFolders(Action<List<Folder>> callback)
    {
        List<Folder> allFolders = null;
        string localFoldersPath = LocalFoldersPath;
        // Passing a null list makes the helper read the cache if it exists, and the helper returns
        // an empty list otherwise.
        allFolders = TryLoadLocalFolders(allFolders, localFoldersPath);
        callback?.Invoke(allFolders);
    }

    public void GetAllFolders(Action<List<Folder>> callback)
    {
        List<Folder> allFolders = null;
        string localFoldersPath = LocalFoldersPath;
        
        // Then stores the parsed list, or null if the server JSON could not be parsed. Finally
        // runs after either Then or Fail, so the callback is always invoked from there.
        ProjectNetworkManager.GetAllFolders()
            .Then(serverFolders =>
            {
                allFolders = OnGetFoldersSuccess(serverFolders, localFoldersPath);
            })
            .Fail(() =>
            {
                Debug.LogError("Failed to get folders from the server.");
            })
            .Finally(() =>
                     {
                         // Guests skip the cache, so a failed request or unparseable server reply
                         // reaches a guest's callback as null.
                         if (!ApplicationConfig.IsLoggedAsGuest)
                         {
                             allFolders = TryLoadLocalFolders(allFolders, localFoldersPath);
                         }
                        
                         callback?.Invoke(allFolders);
                     });
        

    }

    private static List<Folder> TryLoadLocalFolders(List<Folder> allFolders, string localFoldersPath)
    {
        // The cache is read only when no list was passed in, so a parsed server list is never
        // replaced by cached data.
        if (allFolders == null && UnifiedIO.File.Exists(localFoldersPath))
        {
            string serializedString = UnifiedIO.File.ReadText(localFoldersPath);
            UnifiedIO.File.ReadAllText(localFoldersPath);

            try
            {
                allFolders = JsonConvert.DeserializeObject<List<Folder>>(serializedString);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to deserialize local folders json.\nError: {e}\nJson: {serializedString}");
            }
        }

        // A missing file, bad JSON or a JSON null all end here as an empty list rather than null.
        allFolders ??= new List<Folder>();
        return allFolders;
    }

    /// <summary>
    /// Returning null on bad JSON is what makes the caller fall back to the cache. The cache is
    /// written only after a successful parse, so invalid server text never overwrites it. Write
    /// errors are logged, and the parsed list is still returned.
    /// </summary>
    private static List<Folder> OnGetFoldersSuccess(string serverFolders, string localFoldersPath)
    {
        List<Folder> allFolders = new List<Folder>();

        try
        {
            allFolders = JsonConvert.DeserializeObject<List<Folder>>(serverFolders);
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to deserialize remote folders json.\nError: {e}\nJson: {serverFolders}");
            return null;
        }

        try
        {
            if (ApplicationConfig.IsLoggedAsGuest == false)
            {
                UnifiedIO.File.WriteText(localFoldersPath, serverFolders);
            }
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to save folders data to local cache.\nError: {e}");
        }

        return allFolders;
    }

    public void InitFoldersList(List<Folder> allFolders, List<Procedure> allItems)
    {
        // A null or empty list returns at once and leaves every count untouched.
        if (allFolders == null || allFolders.Count == 0) return;
        
        foreach (Folder folder in allFolders)
        {
            // The counts are reset so that calling this again recomputes them instead of adding to
            // the previous totals.
            folder.NumberOfItems = 0;
        }

        

            var folderLevels = CreateFolderLevels(allFolders, allItems);

            foreach (KeyValuePair<string, FolderLevel> pair in folderLevels)
            {
            
                // Only levels still at depth -1 are resolved. Levels that got a depth while an
                // earlier folder's parent chain was walked are skipped.
                if (pair.Value.Depth == -1)
                {
                    FolderLevel curFolderLevel = pair.Value;

                    int parentDepth = 0;

                    List<FolderLevel> levelsWihtOutDepth = new List<FolderLevel>();

                    if (IsRootFolder(pair.Value.FOlderRef.ParentFolder))
                    {
                        pair.Value.Depth = 0;
                    }
                    else
                    {
                        // try set direct parent
                        if (folderLevels.TryGetValue(pair.Value.FOlderRef.ParentFolder, out FolderLevel directParentLevel))
                        {
                            pair.Value.ParentLevel = directParentLevel;
                            levelsWihtOutDepth.Add(pair.Value);
                            // The walk collects each ancestor that has no depth yet. It stops at
                            // an ancestor that already has one, at a top-level ancestor (given
                            // depth 0), or at a parent id that is not in the dictionary.
                            while (directParentLevel.Depth == -1)
                            {
                                string parentId = directParentLevel.FOlderRef.ParentFolder;
                                if (IsRootFolder(parentId))
                                {
                                    directParentLevel.Depth = 0;
                                    directParentLevel.FOlderRef.LastUpdate = "0";
                                    break;
                                }
                                levelsWihtOutDepth.Add(directParentLevel);
                                if (!folderLevels.ContainsKey(parentId)) break;
                                directParentLevel.ParentLevel = folderLevels[parentId];
                                directParentLevel = folderLevels[parentId];
                            }
                            parentDepth = directParentLevel.Depth;
                            for (int i = levelsWihtOutDepth.Count - 1; i >= 0; i--)
                            {
                                // Example: C's parent is B, B's parent is A, and A has depth 0, so
                                // the list is [C, B] and has a count of 2. For i=1, B gets
                                // 0+2-1=1, and for i=0, C gets 0+2-0=2.
                                levelsWihtOutDepth[i].Depth = parentDepth + levelsWihtOutDepth.Count - i;
                            }
                        }
                    }
                }
            }

        // Going deepest first means each folder's count already includes all its descendants
        // before it is added to its own parent. ToList takes a snapshot of that order.
        foreach (var pair in folderLevels.OrderByDescending(pair => pair.Value.Depth).ToList())
        {
            if (pair.Value.Depth != 0 && pair.Value.ParentLevel != null)
            {
                pair.Value.ParentLevel.FOlderRef.NumberOfItems +=
                    pair.Value.FOlderRef.NumberOfItems;
            }
        }
    }

    private static Dictionary<string, FolderLevel> CreateFolderLevels(List<Folder> allFolders, List<Procedure> allItems)
    {
        Dictionary<string, FolderLevel> folderLevels = new Dictionary<string, FolderLevel>();
        foreach (var folder in allFolders)
        {
            // If two folders share an identifier, the later one replaces the earlier in the
            // dictionary, so only the later folder receives counts.
            folderLevels[folder.FolderIdentifier] = new FolderLevel
            {
                FOlderRef = folder,
            };
        }

        InitFolderLevels(allItems, folderLevels);

        return folderLevels;
    }

    private static void InitFolderLevels(List<Procedure> allItems, Dictionary<string, FolderLevel> folderLevels)
    {
        // Counts only direct children. Digital twins, items at root, and items whose parent
        // folder is unknown are not counted.
        foreach (Procedure item in allItems)
        {
            if (item.ProcedureType == ProcedureTypeEnum.Fusion) continue;
            if (IsRootFolder(item.ParentFolder)) continue;
            if (folderLevels.ContainsKey(item.ParentFolder) == false) continue;
            folderLevels[item.ParentFolder].FOlderRef.NumberOfItems++;
        }
    }

    private static bool IsRootFolder(string identifier)
    {
        // A null id, an empty id and the literal "root" all mean the top level.
        return string.IsNullOrEmpty(identifier) ||
               identifier == "root";
    }
}
