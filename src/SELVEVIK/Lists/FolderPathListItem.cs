/*
 * One breadcrumb entry in the folder path bar. Clicking it opens its folder, and hovering over it
 * while a list item is being dragged sets the shared target folder in ApplicationConfig.
 */
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELVEVIK.Lists
{
    public class FolderPathListItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Text FolderName;
        public SELVEVIK.Data.Folder FolderRef;
        public bool IsRoot;
        public ProjectFileManager ProjectFileManagerRef;

        void Start()
        {
            if (!ProjectFileManagerRef)
                ProjectFileManagerRef = transform.GetComponentInParent<ProjectFileManager>();
        }

        void Update()
        {
            // The root entry copies the active project's name every frame instead of showing a
            // folder name.
            if (IsRoot && FolderName.text != ApplicationConfig.ActiveProject.ProjectName)
                FolderName.text = ApplicationConfig.ActiveProject.ProjectName;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (ProjectFileManagerRef.IsDraggingListItem)
                ApplicationConfig.NewFolderTarget = FolderRef.FolderIdentifier;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (ProjectFileManagerRef.IsDraggingListItem)
            {
                Debug.Log("OnPointerExit " + name);
                // Leaving resets the target to an empty string, so it no longer points at this
                // folder.
                ApplicationConfig.NewFolderTarget = "";
            }
        }

        public void OnClick() { ProjectFileManagerRef.OpenFolder(FolderRef.FolderIdentifier); }
    }
}
