/*
 * Carries one knowledge base entry's data and the callbacks that a list item raises.
 */
using System;
using SELVEVIK.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class KnowledgeBaseItemData
{
    public Project Project;
    public Procedure Procedure;
    public Folder Folder;
    public AppIcons.Type ItemTypeIcon;
    public bool IsFavorite;
    /// <summary>
    /// IsLoading is called with the item itself to decide whether the item shows as loading.
    /// </summary>
    public Func<KnowledgeBaseItemData, bool> IsLoading;
}

public class KnowledgeBaseItemEvents
{
    public OnItemChosenEvent OnItemChosen;
    public OnContextMenuEvent OnContextMenu;
    public Action OnPreviousFolderClicked;
    public Action OnReturnToProjectsClicked;
    public Action<string> OnSearch;
    
    
    /// <summary>
    /// Reports the chosen item's identifier, with flags telling whether it is a folder or a
    /// project.
    /// </summary>
    public delegate void OnItemChosenEvent(string identifier, bool isFolder, bool isProject);
    
    public delegate void OnContextMenuEvent(string identifier);
}
