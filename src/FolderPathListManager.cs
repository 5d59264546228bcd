/*
 * Rebuilds the breadcrumb bar when the active folder changes. OnFolderChange destroys the old
 * crumbs, then starts at ApplicationConfig.ActiveFolder and follows ParentFolder links, cloning
 * the template crumb for each folder. Folders are looked up by identifier in
 * ProjectFileManager.AllFolders. The walk stops at a folder whose parent is "root", or at an id
 * that is not found.
 */
using SELVEVIK.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Static;

public class FolderPathListManager : MonoBehaviour
{
    public List<GameObject> FolderPathGameObjects;
    public FolderPathListItem FolderPathListItem;
    public ProjectFileManager ProjectFileManagerRef;

    public void Start()
    {
        if (!ProjectFileManagerRef)
        {
            ProjectFileManagerRef = transform.GetComponentInParent<ProjectFileManager>();
        }
    }

    public void OnFolderChange()
    {
        ResetList();
        // With an empty active folder, the bar keeps only objects that are not in
        // FolderPathGameObjects.
        if (ApplicationConfig.ActiveFolder != "")
        {
            AddFolderItem(ApplicationConfig.ActiveFolder);
        }
    }

    public void AddFolderItem(string folderId)
    {
        Folder foundFolder = ProjectFileManagerRef.AllFolders.Find(folder => folder.FolderIdentifier == folderId);
        if (foundFolder != null)
        {
            AddFolderItem(foundFolder);
        }
    }


    /// <summary>
    /// add a folder to the ui
    ///
    /// clone the folder path item
    /// set the folder and its name
    /// put it at the front of the path
    /// add its parent folders the same way
    /// add it to the list
    /// </summary>
    private void AddFolderItem(Folder foundFolder)
    {

        
        GameObject go = Instantiate(FolderPathListItem.gameObject);
        // Setting parent this way keeps the world position, so the local transform is reset
        // afterwards.
        go.transform.parent = FolderPathListItem.transform.parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localEulerAngles = Vector3.zero;
        // Each clone goes to index 1 before its ancestors do. For C inside B inside A: C lands at
        // 1, then B takes 1, then A takes 1, giving A, B, C after whatever sits at index 0.
        go.transform.SetSiblingIndex(1);
        go.SetActive(true);

        FolderPathListItem folderPathListItem = go.GetComponent<FolderPathListItem>();
        folderPathListItem.FolderRef = foundFolder;
        folderPathListItem.FolderName.text = foundFolder.FolderName;

        if (foundFolder.ParentFolder != "root")
        {
            AddFolderItem(foundFolder.ParentFolder);
        }

        // Ancestors are added before this folder, so the list runs from outermost to innermost.
        FolderPathGameObjects.Add(go);
    }

    public void ResetList()
    {
        foreach (var item in FolderPathGameObjects)
        {
            Destroy(item);
        }
        FolderPathGameObjects.Clear();
    }
}
