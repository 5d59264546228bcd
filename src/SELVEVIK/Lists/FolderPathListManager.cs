/*
 * Rebuilds the breadcrumb path for the active folder by walking up the ParentFolder links until it
 * reaches a folder whose parent is "root", cloning the template item at each step. Folders are
 * looked up in ProjectFileManager.AllFolders, and FolderPathGameObjects tracks the clones so
 * ResetList can destroy them.
 */
using System.Collections.Generic;
using SELVEVIK.Static;
using UnityEngine;

namespace SELVEVIK.Lists
{
    public class FolderPathListManager : MonoBehaviour
    {
        public List<GameObject> FolderPathGameObjects;
        public FolderPathListItem FolderPathListItem;
        public ProjectFileManager ProjectFileManagerRef;

        public void Start()
        {
            if (!ProjectFileManagerRef)
                ProjectFileManagerRef = transform.GetComponentInParent<ProjectFileManager>();
        }

        public void OnFolderChange()
        {
            ResetList();

            // An empty id means no folder is open, so only the reset happens.
            if (ApplicationConfig.ActiveFolder != "")
                AddFolderItem(ApplicationConfig.ActiveFolder);
        }

        public void AddFolderItem(string folderId)
        {
            SELVEVIK.Data.Folder foundFolder = ProjectFileManagerRef.AllFolders.Find(folder =>
            {
                return folder.FolderIdentifier == folderId;
            });

            // An id missing from AllFolders ends the walk, so the path stops at the last folder
            // found.
            if (foundFolder != null)
                AddFolderItem(foundFolder);
        }

        private void AddFolderItem(SELVEVIK.Data.Folder foundFolder)
        {
            GameObject newItem = Instantiate(FolderPathListItem.gameObject);

            newItem.transform.parent           = FolderPathListItem.transform.parent;
            newItem.transform.localPosition    = Vector3.zero;
            newItem.transform.localScale       = Vector3.one;
            newItem.transform.localEulerAngles = Vector3.zero;
            // Each clone goes to sibling index 1 before its parent is added, so the parent lands
            // in front of it. For active folder C inside B inside A, this gives A, B, C after the
            // first child.
            newItem.transform.SetSiblingIndex(1);

            newItem.SetActive(true);

            FolderPathListItem item = newItem.GetComponent<FolderPathListItem>();
            item.FolderRef      = foundFolder;
            item.FolderName.text = foundFolder.FolderName;

            if (foundFolder.ParentFolder != "root")
                AddFolderItem(foundFolder.ParentFolder);

            FolderPathGameObjects.Add(newItem);
        }

        public void ResetList()
        {
            foreach (GameObject o in FolderPathGameObjects) Destroy(o);

            FolderPathGameObjects.Clear();
        }
    }
}
