/*
 * Checklist section of a task view. SetFromData builds one TaskChecklistItem per stored item. The
 * section is either shown with its items or hidden behind an add button. Any edit to the title,
 * items, order or delete raises OnChange. GetTitle and GetItemsData read the current state back.
 * SetEditable switches the title, buttons and all rows between editable and read-only.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TaskChecklist : MonoBehaviour
{
    public TaskController taskController;
    
    [SerializeField] private TMP_InputField titleInput;
    [SerializeField] private TaskChecklistItem checklistItemPrefab;
    [SerializeField] private Transform listContainer;
    [SerializeField] private GameObject checklistContainer;
    [SerializeField] private Button checklistAddBtn;
    [SerializeField] private Button addItemBtn;

    private TaskData activeTask;
    private List<TaskChecklistItem> checklistItems = new ();

    public UnityEvent OnChange;

    private bool editable = true;

    public bool isEnabled;

    private const string defaultTitle = "Checklist";
    
    public void SetFromData(TaskData taskData)
    {
        // Rebuilds only when the task changes. A second call with the same task id leaves the
        // current rows alone, even if taskData's items differ.
        if (activeTask == null || activeTask.id != taskData.id)
        {
            ClearChecklist();

            activeTask = taskData;

            string listTitleData = taskData.ChecklistTitle;
            List<ChecklistItemData> itemsData = taskData.checklistItems;
            // A task with no items shows the add-checklist button instead of the section. The
            // default title stays in place.
            if (itemsData != null && itemsData.Count > 0)
            {
                SetState(true);
                titleInput.text = listTitleData;
                foreach (ChecklistItemData itemData in itemsData)
                {
                    AddChecklistItem(itemData);
                }
            }
            else
            {
                SetState(false);
            }
        }
    }

    /// <summary>
    /// The section and the add button are always shown the other way round from each other.
    /// isEnabled mirrors this state.
    /// </summary>
    private void SetState(bool enabled)
    {
        checklistContainer.SetActive(enabled);
        checklistAddBtn.gameObject.SetActive(!enabled);
        isEnabled = enabled;
    }
    
    public void ClearChecklistItems()
    {
        foreach (var taskListObjectsController in checklistItems)
        {
            Destroy(taskListObjectsController.gameObject);
        }
        checklistItems.Clear();
    }

    /// <summary>
    /// Each new row takes the current editable state and reports its own changes through OnChange.
    /// notify is false while loading, so building from data raises no change.
    /// </summary>
    public void AddChecklistItem(ChecklistItemData data, bool notify = false)
    {
        var itemController = Instantiate(checklistItemPrefab, listContainer);
        itemController.SetFromData(data);
        itemController.parentList = this;
        itemController.OnChange.AddListener(OnItemChange);
        itemController.SetEditable(editable);
        checklistItems.Add(itemController);
        
        if (notify)
            OnChange.Invoke();
    }

    private void OnItemChange()
    {
        OnChange.Invoke();
    }
    
    // Called by inspector 
    public void OnAddItemBtnClick()
    {
        // Adds a blank item that is then edited in its row.
        AddChecklistItem(new (), true);
    }
    
    /// <summary>
    /// Raises OnChange, so removing an item counts as an edit.
    /// </summary>
    public void DeleteItem(TaskChecklistItem item)
    {
        Destroy(item.gameObject);
        checklistItems.Remove(item);
        
        OnChange.Invoke();
    }

    public string GetTitle() {
        return titleInput.text;
    }
    
    /// <summary>
    /// order comes from each row's place among its siblings in the hierarchy, not from the order
    /// the items were added. A row moved to the top gets order 0 and comes first.
    /// </summary>
    public List<ChecklistItemData> GetItemsData()
    {
        List<ChecklistItemData> itemsData = new List<ChecklistItemData>();
        foreach (TaskChecklistItem itemController in checklistItems)
        {
            ChecklistItemData data = itemController.GetItemData();
            data.order = itemController.transform.GetSiblingIndex();
            itemsData.Add(data);
        }
        itemsData = itemsData.OrderBy(e => e.order).ToList();
        return itemsData;
    }
    public void OnSaveClick()
    {

    }

    public void OnAddChecklistClick()
    {
        SetState(true);
        
        OnChange.Invoke();
    }

    public void OnTitleChanged()
    {
        // A blank or whitespace title is reset to "Checklist" before the change is reported.
        if (string.IsNullOrWhiteSpace(titleInput.text))
        {
            titleInput.text = defaultTitle;
        }
        
        OnChange.Invoke();
    }

    public void SetEditable(bool editable)
    {
        // The flag is stored so that rows added later follow the same state.
        this.editable = editable;
        titleInput.readOnly = !editable;
        titleInput.interactable = editable;
        addItemBtn.interactable = editable;
        checklistAddBtn.interactable = editable;

        foreach (var item in checklistItems)
        {
            item.SetEditable(editable);
        }
    }

    private void ClearChecklist()
    {
        ClearChecklistItems();
        // Resets the title without raising the input field's change events.
        titleInput.SetTextWithoutNotify(defaultTitle);
    }
    
    // Called by unity event from the inspector
    public void OnDeleteClick()
    {
        // Removes every row and hides the section. OnChange lets the caller save the task without
        // a checklist.
        ClearChecklist();
        SetState(false);
        OnChange.Invoke();
    }

    // Called by unity event from the inspector
    public void OnOrderChanged()
    {
        OnChange.Invoke();
    }
}
