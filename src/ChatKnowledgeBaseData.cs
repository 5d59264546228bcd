/*
 * Holds the state ChatKnowledgeBaseController passes to its viewer and the callbacks the viewer
 * raises back; the Draw flags, KeepScrollbarValue and CancelSearch each last for a single draw and
 * are reset right after.
 */
using SELVEVIK.Data;
using Microsoft.MixedReality.Toolkit.UI;
using System;
using System.Collections.Generic;
using Frontline.Utils.KnowledgeBase;
using UnityEngine;
using InnovationJam.UI.ScriptableData;

public class ChatKnowledgeBaseData
{
    public bool IsPanelOpen;
    public bool DrawProjectData;
    public bool DrawFavorites;
    public bool DrawProjects;
    public List<Folder> Folders;
    public List<Procedure> Items;
    public List<Project> Projects;
    public List<QuickAccessPanelItemData> Favorites;

    public bool KeepScrollbarValue;
    public bool CancelSearch;
    public string ProjectName;
}

public class ChatKnowledgeBaseEvents
{
    public Action OnFavoritesClicked;
    public Action<Project> OnProjectClicked;
    public Action<ChatProjectItemData> OnSendData;

    /// <summary>
    /// The controller binds this to ClosePanel.
    /// </summary>
    public Action OnClickOutsideOfPanel;
}
