/*
 * Represents one folder row in the project file list and connects its actions to
 * ProjectNetworkManager requests. Rename, delete and move each send a request and change local
 * state only inside the promise's Then callback. Clicks go to right-click handling, to opening on
 * the required click count, or to the base selection handling, and a click sound plays in each
 * case.
 */
using System.Collections.Generic;
using SELVEVIK.NetworkManager;
using UnityEngine;
using UnityEngine.Events;
using SELVEVIK.Static;
using MaterialUI;
using uPromise;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace SELVEVIK.Lists
{
    public class FolderListItem : ListItemBase
    {
        public int ID;
        public SELVEVIK.Data.Folder ThisFolder;
        public UnityEvent OnPressedEvent;


        public void Rename()
        {
            // The prompt is prefilled with the current name. The server is called only when the
            // entered name differs, and the label and model then take the name the server returns.
            DialogManager.ShowPrompt("Rename Folder", inputFieldValue =>
            {
                if (ThisFolder.FolderName != inputFieldValue)
                {
                    ProjectNetworkManager.RenameFolder(ThisFolder, inputFieldValue)
                        .Then(folder =>
                        {
                            Filename.text = folder.FolderName;
                            ThisFolder.FolderName = folder.FolderName;
                        });
                }
            }, "Create", "Rename Folder", MaterialIconHelper.GetIcon("Folder"), () => {},
                "CANCEL", ThisFolder.FolderName);
        }

        public override void OnDelete()
        {
            // On success the folder is removed from both the manager's folder data and its row
            // list before the row is destroyed.
            ProjectNetworkManager.DeleteFolder(ThisFolder.FolderIdentifier).Then(() =>
            {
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
            ProjectNetworkManager.changeFolderParentFolder(ThisFolder.FolderIdentifier, newFolder)
                .Then(folder =>
                {
                    ThisFolder.ParentFolder = newFolder;

                    // The row is kept only when the active folder is the moved folder itself; in
                    // any other case it is destroyed.
                    if (ApplicationConfig.ActiveFolder != folder.FolderIdentifier)
                    {
                        Destroy(gameObject);
                    }
                });
        }

        public void OnMouseD() { OnPressedEvent.Invoke(); }


        public override void OnPointerEnter(PointerEventData eventData) { }


        public override void OnPointerExit(PointerEventData eventData) { }

        public override void OnPointerClick(PointerEventData data)
        {
            // Unity gives the right mouse button pointer ID -2 and the middle button -3, so both
            // take the right-click path.
            if (data.pointerId < -1)
            {
                OnRightClick();
            }
            else
            {
                if (data.clickCount == RequiredClicks)
                    OnOpenFolder();
                else
                    base.OnPointerClick(data);
            }

            GlobalAudioPlayer.Instance.PlaySound("click", gameObject);
        }

        public void OnOpenFolder()
        {
            ProjectFileManagerRef.OpenFolder(ThisFolder.FolderIdentifier);

            OnPressedEvent.Invoke();
        }
    }
}
