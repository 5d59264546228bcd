/*
 * One breadcrumb in the folder path bar. Clicking it opens its folder through ProjectFileManager.
 * While a list item is being dragged, hovering it sets ApplicationConfig.NewFolderTarget to its
 * folder, and leaving clears it. The root crumb checks every frame and copies the active project's
 * name into its label when the two differ.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SELVEVIK.Data;
using SELVEVIK.Static;

public class FolderPathListItem : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
{
    public Text FolderName;
    public Folder FolderRef;
    public bool IsRoot;

    public ProjectFileManager ProjectFileManagerRef;

    private void Start()
    {
        if (!ProjectFileManagerRef)
        {
            // If no manager is assigned in the inspector, the nearest ProjectFileManager in the
            // parents is used.
            ProjectFileManagerRef = transform.GetComponentInParent<ProjectFileManager>();
        }
    }

    private void Update()
    {
        if (IsRoot && FolderName.text != ApplicationConfig.ActiveProject.ProjectName)
        {
            FolderName.text = ApplicationConfig.ActiveProject.ProjectName;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (ProjectFileManagerRef.IsDraggingListItem)
        {
            ApplicationConfig.NewFolderTarget = FolderRef.FolderIdentifier;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (ProjectFileManagerRef.IsDraggingListItem)
        {
            Debug.Log("OnPointerExit "+name);
            ApplicationConfig.NewFolderTarget = "";
        }
    }

    public void OnClick()
    {
        ProjectFileManagerRef.OpenFolder(FolderRef);
    }
}
