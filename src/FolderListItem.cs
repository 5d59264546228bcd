/*
 * A folder entry in the project browser that adds server-backed rename, delete and move to
 * ListItemBase. Each operation calls ProjectNetworkManager and changes local state only in the
 * Then callback, so the UI changes after the request returns. While a list item is being dragged,
 * hovering an interactible folder makes it the drop target in ApplicationConfig.NewFolderTarget,
 * and leaving clears it. Pointer ids below -1 go to right-click handling. A click whose count
 * equals RequiredClicks opens the folder.
 */
using SELVEVIK;
using SELVEVIK.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SELVEVIK.Static;
using MaterialUI;


public class FolderListItem : ListItemBase
{
    public int ID;
    public Folder ThisFolder;
    public UnityEvent OnPressedEvent;

    [SerializeField] private Outline outline;

    public void Rename()
    {
        // The prompt is prefilled with the current name, and an unchanged name sends no request.
        DialogManager.ShowPrompt("Rename Folder", inputFieldValue =>
        {
            if (ThisFolder.FolderName != inputFieldValue)
            {
                ProjectNetworkManager.RenameFolder(ThisFolder, inputFieldValue)
                    .Then(folder =>
                    {
                        // The label and the local model both take the name the server returned.
                        Filename.text = folder.FolderName;
                        ThisFolder.FolderName = folder.FolderName;
                    });
            }
        }, "Create", "Rename Folder", MaterialIconHelper.GetIcon("Folder"), () => {},
            "CANCEL", ThisFolder.FolderName);
    }

    public override void OnDelete()
    {
        ProjectNetworkManager.DeleteFolder(ThisFolder.FolderIdentifier)
            .Then(() =>
            {
                // The folder is removed from both manager collections before the object is
                // destroyed, so neither keeps a destroyed entry.
                ProjectFileManagerRef.AllFolders.Remove(ThisFolder);
                ProjectFileManagerRef.FolderList.Remove(this);
                Destroy(gameObject);
            });
    }

    public override void OnRightClick()
    {
        base.OnRightClick();
    }

    public override void OnChangeFolder(string newFolder)
    {
        ProjectNetworkManager.changeFolderParent(ThisFolder, newFolder)
            .Then((folder) =>
            {
                ThisFolder.ParentFolder = newFolder;
                // After the move, this item is kept only when ApplicationConfig.ActiveFolder
                // equals the returned folder's own identifier.
                if (ApplicationConfig.ActiveFolder != folder.FolderIdentifier)
                {
                    Destroy(gameObject);
                }
            });
    }

    public void OnMouseD()
    {
        OnPressedEvent.Invoke();
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (ProjectFileManagerRef.IsDraggingListItem)
        {
            if (Interactible)
            {
                ApplicationConfig.NewFolderTarget = ThisFolder.FolderIdentifier;
            }
        }
        IsMouseOver = true;

        if (outline)
        {
            outline.enabled = true;
        }
    }


    public override void OnPointerExit(PointerEventData eventData)
    {
        if (ProjectFileManagerRef.IsDraggingListItem)
        {
            if (Interactible)
            {
                Debug.Log("Drop target Is Null");
                ApplicationConfig.NewFolderTarget = "";
            }
        }
        IsMouseOver = false;

        if (outline)
        {
            outline.enabled = false;
        }
    }

    public override void OnPointerClick(PointerEventData data)
    {
        // Unity's input module gives the left mouse pointer id -1, the right -2 and the middle -3,
        // so this catches right and middle clicks.
        if (data.pointerId < -1)
        {
            OnRightClick();
            return;
        }

        // The count must match exactly. With RequiredClicks 2, the first click goes to base
        // selection and the second opens the folder.
        if (data.clickCount == RequiredClicks)
        {
            OnOpenFolder();
            return;
        }

        base.OnPointerClick(data);
    }

    public void OnOpenFolder()
    {
        ProjectFileManagerRef.OpenFolder(ThisFolder);
        OnPressedEvent.Invoke();
        GlobalAudioPlayer.Instance.PlaySound("click", this.gameObject);
    }
}
