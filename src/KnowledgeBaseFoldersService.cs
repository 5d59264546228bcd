/*
 * Builds the folder tree for the active project and gives each folder the count of items in it and
 * in all its subfolders, then drops folders whose count is zero. InitFolders runs the steps in a
 * fixed order. It resets counts and gives parentless folders the "root" parent, groups folders by
 * parent, counts direct items, adds subtree totals walking down from "root", and removes empty
 * entries. Every step works in place on the Folder objects inside activeProjectFolders. The
 * service also subscribes GoToParentFolder to goToParentFolderEvent while it is enabled.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;
using System.Collections.Generic;
using System;

[CreateAssetMenu(menuName = "Scriptable Services/Knowledge Base Folders Service")]
public partial class KnowledgeBaseFoldersService : ScriptableObject
{
    [SerializeField] private ScriptableVariable<Dictionary<string, Folder>> activeProjectFolders;
    [SerializeField] private ScriptableVariable<Dictionary<string, Procedure>> activeProjectItems;
    [SerializeField] private ScriptableVariable<Folder> currentFolder;
    
    [SerializeField] private ScriptableEventListener goToParentFolderEvent;

    public void InitFolders()
    {
        // Counts are reset first so a repeated call does not add to old totals. Parents are filled
        // in before GetHierarchy uses them as dictionary keys.
        IterateFolders(ResetFolderCount,
                ValidateFolderParent);

            CalculateNumberOfChildren(GetHierarchy());

            // Removal comes last, so a folder whose items all sit in subfolders keeps its summed,
            // non-zero count.
            RemoveEmptyFolders();
    }
    
    private void RemoveEmptyFolders()
    {
        // Keys are collected first because removing from a Dictionary while enumerating it throws.
        var keysToRemove = new List<string>();

        foreach (var (key, value) in activeProjectFolders.Value)
        {
            if (value.NumberOfItems == 0)
            {
                keysToRemove.Add(key);
            }
        }

        foreach (string key in keysToRemove)
        {
            activeProjectFolders.Value.Remove(key);
        }
    }
    
    private Dictionary<string, List<Folder>> GetHierarchy()
    {
        var hierarchy = new Dictionary<string, List<Folder>>();

        foreach (var folder in activeProjectFolders.Value.Values)
        {
            // Folders are grouped by parent identifier. Leaf folders never become keys, so every
            // list stored here has at least one entry.
            if (!hierarchy.ContainsKey(folder.ParentFolder))
            {
                hierarchy[folder.ParentFolder] = new List<Folder>();
            }

            hierarchy[folder.ParentFolder].Add(folder);
        }

        return hierarchy;
    }
    
    private void CalculateNumberOfChildren(Dictionary<string, List<Folder>> hierarchy)
    {
        foreach (var item in activeProjectItems.Value.Values)
        {
            // Each item adds one to the folder found through LookUp under the item's ParentFolder
            // key.
            CollectionsOperations.LookUp(activeProjectFolders.Value, item.ParentFolder)
                .Do(IncrementFolderItemsCount);
        }

        CalculateNumberOfChildrenRecursive("root", hierarchy);
    }
    
    /// <summary>
    /// Adds the subtree totals to each folder and returns the child total. Example: A has 2 items
    /// and child B has 3; B keeps 3, so A becomes 5.
    /// </summary>
    private int CalculateNumberOfChildrenRecursive(string currentFolder, Dictionary<string, List<Folder>> hierarchy)
    {
        // Leaf folders are not keys in hierarchy, so they return 0 here. Callers read the child's
        // NumberOfItems instead of this return value.
        if (!hierarchy.TryGetValue(currentFolder, out var childFolders))
        {
            return 0;
        }

        if (childFolders.Count == 0)
        {
            return activeProjectFolders.Value[currentFolder].NumberOfItems;
        }

        var totalChildCount = 0;

        foreach (var childFolder in childFolders)
        {
            // The child is finished first, so its NumberOfItems already holds its own subtree.
            // Example: C has 1 item and sits under B, which has 2 and sits under A, which has 2. C
            // stays 1, B becomes 3 and A becomes 5.
            CalculateNumberOfChildrenRecursive(childFolder.FolderIdentifier, hierarchy);
            totalChildCount += childFolder.NumberOfItems;
        }

        // The top call passes "root", which gets totals added only if a folder with that key
        // exists.
        if (activeProjectFolders.Value.TryGetValue(currentFolder, out var folder))
        {
            folder.NumberOfItems += totalChildCount;
        }

        return totalChildCount;
    }

    private void IncrementFolderItemsCount(Folder folder)
    {
        folder.NumberOfItems++;
    }

    private Action<Folder> IncrementParentFolderItemsCount(Folder folder)
    {
        return (parent) =>
        {
            parent.NumberOfItems += folder.NumberOfItems;
        };
    }

    private void IterateFolders(params Action<Folder>[] actions)
    {
        Action<Folder> combinedAction = null;
        
        foreach (var action in actions)
        {
            // Combining multicast delegates keeps their order, so each folder gets
            // ResetFolderCount before ValidateFolderParent.
            combinedAction += action;
        }
        
        if (combinedAction == null) return;
        
        foreach (var folder in activeProjectFolders.Value.Values)
        {
            combinedAction(folder);
        }
    }
    
    private void ResetFolderCount(Folder folder)
    {
        folder.NumberOfItems = 0;
    }
    
    private void ValidateFolderParent(Folder folder)
    {
        if (string.IsNullOrEmpty(folder.ParentFolder))
        {
            folder.ParentFolder = "root";
        }
    }

    private void OnEnable()
    {
        goToParentFolderEvent += GoToParentFolder;
    }
    
    private void OnDisable()
    {
        goToParentFolderEvent -= GoToParentFolder;
    }
}
