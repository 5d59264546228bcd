/*
 * Base behaviour for entries in the project file browser. It handles selection, Ctrl multi-select,
 * drag-and-drop and right-click, and leaves collection state to a ProjectFileManager taken from
 * the parents if none is assigned. Clicks are ignored unless both Interactible and IsEditing are
 * set. Dragging an unselected item selects it first, then tells the manager a drag is under way.
 * Dropping on an item or ending a drag calls OnItemsDrop. Subclasses override OnDelete,
 * OnChangeFolder, the pointer handlers and OnRightClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using SELVEVIK.Data;
using TMPro;
using SELVEVIK;

public class ListItemBase : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler, IDropHandler, IDragHandler, IEndDragHandler
{
    public Text[] ItemTexts;
    public TextMeshProUGUI Filename;
    public bool IsSelected;

    public UnityEvent OnSelectedFN;
    public UnityEvent OnDeselectFN;
    public UnityEvent OnRightClickEvent;
    public UnityEvent OnInteractiblEvent;
    public UnityEvent OnDeInteractiblEvent;
    public UnityEvent OnChangeFolderEvent;
    private bool isControlPressed;

    public Color SelectedColor;
    public Color DeslectedColor;
    public Color SelectedTextColor;
    public Color DeslectedDTexColor;

    public bool Interactible;

    public bool ChangeColors = true;
    public bool IsMouseOver;
    public bool IsEditing = true;
    public ProjectFileManager ProjectFileManagerRef;
    public int RequiredClicks = 2;

    public virtual void Start()
    {
        if (!ProjectFileManagerRef)
        {
            ProjectFileManagerRef = transform.GetComponentInParent<ProjectFileManager>();
        }
    }

    public void SetInteractibleState(bool state)
    {
        Interactible = state;
        // The event follows the new state and fires even when the state did not change.
        if (Interactible)
        {
            OnInteractiblEvent.Invoke();
        }
        else
        {
            OnDeInteractiblEvent.Invoke();
        }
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

    public virtual void OnMouseClick()
    {
        if (!Interactible || !IsEditing) return;

        // Ctrl is read from the legacy Input class at click time.
        isControlPressed = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);

        if (!IsSelected)
        {
            // Ctrl-clicking an unselected item adds it to the selection through SetMultiSelect,
            // which marks the item before telling the manager.
            if (isControlPressed)
            {
                SetMultiSelect();
                return;
            }
            else
            {
                ProjectFileManagerRef.SetActiveItem(this);
            }


        }
        else
        {
            // Ctrl-clicking a selected item leaves deselection to the manager. Plain clicks in
            // either branch hand the item to SetActiveItem.
            if (isControlPressed)
            {
                ProjectFileManagerRef.OnItemDeSelect(this);
                return;
            }
            else
            {
                ProjectFileManagerRef.SetActiveItem(this);
            }
        }
    }

    public void SetMultiSelect()
    {
        SetSelectState(true);
        ProjectFileManagerRef.OnItemSelect(this);
    }

    public void SetSelectState(bool State)
    {
        IsSelected = State;
        // IsSelected is always updated. ChangeColors only controls the visuals.
        if (!ChangeColors) return;

        if (IsSelected)
        {
            // This needs an Image on the same object.
            transform.GetComponent<Image>().color = SelectedColor;
            foreach (var item in ItemTexts)
            {
                item.color = SelectedTextColor;
            }
        }
        else
        {
            transform.GetComponent<Image>().color = DeslectedColor;
            foreach (var item in ItemTexts)
            {
                item.color = DeslectedDTexColor;
            }
        }
    }

    public virtual void OnDelete()
    {

    }

    public virtual void OnPointerClick(PointerEventData data)
    {
        OnMouseClick();
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (!IsEditing) return;
        ProjectFileManagerRef.OnItemsDrop();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!IsEditing) return;

        // Dragging an unselected item makes it the active item before the drag starts.
        if (!IsSelected)
        {
            ProjectFileManagerRef.SetActiveItem(this);
        }

        ProjectFileManagerRef.OnItemsDrag();
    }

    public virtual void OnChangeFolder(string newFolder)
    {
        OnChangeFolderEvent.Invoke();
        Debug.Log("Changed Folder" + newFolder);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Unlike OnDrop and OnDrag, this has no IsEditing check, so OnItemsDrop runs at the end of
        // every drag.
        ProjectFileManagerRef.OnItemsDrop();
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        IsMouseOver = true;
    }


    public virtual void OnPointerExit(PointerEventData eventData)
    {
        IsMouseOver = false;
    }

    public virtual void OnRightClick()
    {

        // Right-clicking an unselected item runs the left-click logic first, so it is selected
        // when Interactible, IsEditing and the Ctrl state allow.
        if (!IsSelected)
        {
            OnMouseClick();
        }

        // With more than one item selected, the manager handles the right-click. Otherwise this
        // item raises its own event.
        if (ProjectFileManagerRef.SelectedItems.Count > 1)
        {
            ProjectFileManagerRef.OnRightClick();
        }
        else
        {
            OnRightClickEvent.Invoke();
        }

    }

}
