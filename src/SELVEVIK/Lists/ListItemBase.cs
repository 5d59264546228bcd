/*
 * Provides the shared behavior for selectable rows in the project file list: click selection with
 * Control for multi-select, drag and drop, hover scaling and right-click. Each item keeps its own
 * selected flag, but the selection set is handled by ProjectFileManager, which the item looks up
 * in a parent when it is not assigned. Start must therefore run before any click or drag reaches
 * the manager. Subclasses override OnDelete, OnChangeFolder and the pointer methods to add their
 * own data handling.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELVEVIK.Lists
{
    public class ListItemBase : MonoBehaviour, IPointerClickHandler, IDropHandler, IDragHandler, IEndDragHandler
    {

        public Text[]          ItemTexts;
        public Text            Filename;
        public bool            IsSelected;
        public bool            ChangeColors    = true;
        public float           highlightedScale = 1.1f;
        public bool            IsEditing       = true;
        public int             RequiredClicks = 2;
        public UnityEvent      OnSelectedFN;
        public UnityEvent      OnDeselectFN;
        public UnityEvent      OnRightClickEvent;
        public UnityEvent      OnInteractiblEvent;
        public UnityEvent      OnDeInteractiblEvent;
        public UnityEvent      OnChangeFolderEvent;

        
        
        private  bool   isControlPressed;
        public   Color  SelectedColor;
        public   Color  DeslectedColor;
        public   Color  SelectedTextColor;
        public   Color  DeslectedDTexColor;

        public  bool   Interactible;
        public  Image  shadowImage;
        private Vector3 defaultScale;

        public bool IsMouseOver;

        public ProjectFileManager    ProjectFileManagerRef;
        public UnityEventString      OnItemNameEvent;


        public virtual void Start()
        {
            if (!ProjectFileManagerRef)
                ProjectFileManagerRef = transform.GetComponentInParent<ProjectFileManager>();
            // The scale captured at start is the value restored on pointer exit.
            defaultScale = transform.localScale;
        }

        public void SetInteractibleState(bool state)
        {
            Interactible = state;

            if (Interactible) OnInteractiblEvent.Invoke();
            else OnDeInteractiblEvent.Invoke();
        }

        public void OnSelcted()
        {
            SetSelectState(true);

            OnSelectedFN.Invoke();
        }

        public void OnDeselect()
        {
            SetSelectState(false);

            OnDeselectFN.Invoke();
        }

        /// <summary>
        /// Does nothing unless the item is both interactible and in editing mode. Without Control,
        /// a click always makes this the active item through the manager. With Control held, an
        /// unselected item is added to the selection and a selected one is removed from it.
        /// </summary>
        public virtual void OnMouseClick()
        {
            if (Interactible)
            {
                if (!IsEditing)
                    return;
                isControlPressed = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
                if (!IsSelected)
                {
                    if (isControlPressed)
                    {
                        SetMultiSelect();
                        return;
                    }

                    ProjectFileManagerRef.SetActiveItem(this);
                }
                else
                {
                    if (isControlPressed)
                    {
                        ProjectFileManagerRef.OnItemDeSelect(this);
                    }
                    else
                    {
                        ProjectFileManagerRef.SetActiveItem(this);
                    }
                }
            }
        }

        public void SetMultiSelect()
        {
            // Colors the row as selected, then registers it with the manager's selection.
            SetSelectState(true);
            ProjectFileManagerRef.OnItemSelect(this);
        }

        public void SetSelectState(bool State)
        {
            IsSelected = State;
            // With ChangeColors off, only the flag changes. Recoloring also requires an Image
            // component on this same object.
            if (!ChangeColors)
                return;
            if (IsSelected)
            {
                transform.GetComponent<Image>().color = SelectedColor;
                foreach (var t in ItemTexts) t.color = SelectedTextColor;
            }
            else
            {
                transform.GetComponent<Image>().color = DeslectedColor;
                foreach (var t in ItemTexts) t.color = DeslectedDTexColor;
            }
        }

        public virtual void OnDelete()
        {
        }

        public virtual void OnPointerClick(PointerEventData data) { OnMouseClick(); }

        public void OnDrop(PointerEventData eventData)
        {
            if (!IsEditing) return;

            ProjectFileManagerRef.OnItemsDrop();
        }

        /// <summary>
        /// Dragging an unselected row first makes it the active item, and the manager is then
        /// notified on every drag event.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (!IsEditing) return;

            if (!IsSelected) ProjectFileManagerRef.SetActiveItem(this);
            ProjectFileManagerRef.OnItemsDrag();
        }


        public virtual void OnChangeFolder(string newFolder)
        {
            OnChangeFolderEvent.Invoke();

            Debug.Log("Changed Folder" + newFolder);
        }

        /// <summary>
        /// Ending a drag calls the same OnItemsDrop as a drop onto an item, but only the drop path
        /// checks IsEditing.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData) { ProjectFileManagerRef.OnItemsDrop(); }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            IsMouseOver = true;
            if (shadowImage)
                shadowImage.color = SelectedColor;

            // Multiplies the current scale; for example, 1 becomes 1.1 with the default factor.
            // Exit sets the scale back to the value from Start rather than dividing.
            transform.localScale *= highlightedScale;
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            IsMouseOver = false;
            if (shadowImage)
                shadowImage.color = DeslectedColor;
            transform.localScale = defaultScale; }

        public virtual void OnRightClick()
        {
            // A right-click on an unselected row first runs the normal click path so the row can
            // become selected. When more than one item is selected, the manager handles the
            // right-click instead of this row's event.
            if (!IsSelected) OnMouseClick();

            if (ProjectFileManagerRef.SelectedItems.Count > 1)
            {
                ProjectFileManagerRef.OnRightClick();
                return;
            }

            OnRightClickEvent.Invoke();
        }
    }
}
