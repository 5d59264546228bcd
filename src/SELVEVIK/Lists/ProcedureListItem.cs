/*
 * Represents one procedure row in the project list, built on ListItemBase selection. Opening loads
 * the procedure through the editing scene manager, or, when not editing, raises a scriptable event
 * after switching off the parts catalog list. Rename, delete and move go through NetworkManager
 * and update local data in their Then callbacks, while hovering only toggles an outline.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Managers;
using SELVEVIK_Battlehub.Dispatcher;
using SELVEVIK.NetworkManager;
using SELVEVIK.Static;
using MaterialUI;
using uPromise;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELVEVIK.Lists
{
    public class ProcedureListItem : ListItemBase, IPointerEnterHandler, IPointerExitHandler
    {
        public int ID;
        public SELVEVIK.Data.Procedure ThisProcedure;
        public SELVEVIK.Managers.ProcedureIOSceneManager ProcedureIoSceneM;
        public Text ProcedureTags;
        public Image ThumbnailImage;
        public UnityEvent OnPressedEvent;

        [SerializeField] private Outline outline;

        [SerializeField] private ScriptableVariable<bool> isPartsCatalogInCadList;
        [SerializeField] private ScriptableEventInvoker<SELVEVIK.Data.Procedure> openProcedureEvent;

        public override void Start()
        {
            base.Start();

            // The outline starts hidden, so it shows only while the pointer is over the row.
            SetOutlineDefaultValue();

            ProcedureIoSceneM = SELVEVIK.Managers.ProcedureIOSceneManager.Instance;
        }

        private void SetOutlineDefaultValue()
        {
            if (outline)
                outline.enabled = false;
        }

        public void Rename()
        {
            DialogManager.ShowPrompt("Rename Procedure", inputFieldValue =>
            {
                // The server is called only when the name differs, and the returned name is
                // written to both the label and the procedure.
                if (ThisProcedure.ProcedureName != inputFieldValue)
                {
                    NetworkManager.NetworkManager
                        .RenameProcedure(ThisProcedure.ProcedureIdentifier, inputFieldValue)
                        .Then(newName =>
                        {
                            Filename.text            = newName;
                            ThisProcedure.ProcedureName = newName;
                        });
                }
            }, "Create", "Rename Procedure", MaterialIconHelper.GetIcon("Folder"), () => { }, "CANCEL",
                ThisProcedure.ProcedureName);
        }

        public override void OnDelete()
        {
            NetworkManager.NetworkManager.DeleteProcedure(ThisProcedure.ProcedureIdentifier).Then(o =>
            {
                // Removal from ApplicationConfig.ProjectProcedures, from the manager's row list
                // and from the scene is queued on Dispatcher.Current rather than done in the
                // callback itself.
                Dispatcher.Current.BeginInvoke(() =>
                {
                    ApplicationConfig.ProjectProcedures.Remove(ThisProcedure);

                    ProjectFileManagerRef.ProcedureList.Remove(this);
                    Destroy(gameObject);
                });
            });
        }

        public override void OnPointerClick(PointerEventData data)
        {
            if (data.pointerId < -1)
            {
                OnRightClick();
            }
            else
            {
                // Outside editing mode a single click opens the procedure. In editing mode it
                // takes RequiredClicks, and fewer clicks fall through to selection.
                if (data.clickCount == RequiredClicks || !IsEditing)
                    OnOpenProcedure();
                else
                    base.OnPointerClick(data);
            }

            GlobalAudioPlayer.Instance.PlaySound("click", gameObject);
        }

        public void OnOpenProcedure()
        {
            if (IsEditing)
            {
                // If the scene manager instance is null, editing mode does nothing here apart from
                // OnPressedEvent.
                ProcedureIoSceneM?.LoadProcedure(ThisProcedure);
            }
            else
            {
                // The previous CAD list mode is saved in the scriptable variable before the list
                // is switched off.
                isPartsCatalogInCadList.Value = PartsCatalogLists.IsCADList;
                PartsCatalogLists.SetActiveList(false, UIData.Instance.MainModel, SceneObjectsListManager.Instance.SceneObjectsLoader);
                openProcedureEvent.Invoke(ThisProcedure);
            }

            OnPressedEvent.Invoke();
        }

        /// <summary>
        /// Declared without override, so it hides the base hover method. Because the class lists
        /// IPointerEnterHandler again, pointer events reach this version, and the row is outlined
        /// rather than scaled.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (outline)
                outline.enabled = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (outline)
                outline.enabled = false;
        }


        public override void OnChangeFolder(string newFolder)
        {
            NetworkManager.NetworkManager.changeProcedureFolder(ThisProcedure.ProcedureIdentifier, newFolder)
                .Then(updatedProcedure =>
                {
                    ThisProcedure.ParentFolder = newFolder;

                    // The row is destroyed once its procedure no longer belongs to the folder
                    // being shown.
                    if (ApplicationConfig.ActiveFolder != ThisProcedure.ParentFolder)
                    {
                        Destroy(gameObject);
                    }
                });
        }
    }
}
