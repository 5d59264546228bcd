/*
 * One editable checklist row. It holds a done toggle, a title, an optional due date, assigned user
 * icons and a procedure list. SetFromData fills the row from ChecklistItemData. Users and
 * procedures arrive through callbacks from the data's Populate methods. GetItemData reads the row
 * back. Edits raise OnChange, which TaskChecklist passes on. Layout changes are followed by a
 * layout rebuild one frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TaskChecklistItem : MonoBehaviour
{
    public TaskChecklist parentList;
    
    [SerializeField] private Toggle isDoneCheck;
    [SerializeField] private TMP_InputField nameText;

    [SerializeField] private Transform usersContainer;
    
    [SerializeField] private TaskDueDateController DueDate;

    [SerializeField] private TaskProceduresList procedureList;

    [SerializeField] private Button dueDateBtn;
    [SerializeField] private Button proceduresBtn;
    [SerializeField] private Button usersBtn;
    [SerializeField] private Button deleteBtn;

    [SerializeField] private Button selectUsersBtn;

    private List<UserIconUi> userIconUis = new List<UserIconUi>();

    public UnityEvent OnChange;
    
    private const string defaultTitle = "Checklist Item";
    
    /// <summary>
    /// The procedure list's add and remove callbacks and change events are wired here, before any
    /// data is loaded.
    /// </summary>
    private void Awake()
    {
        procedureList.onAddProcedure = OnProcedureAdded;
        procedureList.onRemoveProcedure = OnProcedureRemoved;

        DueDate.OnDateChanged.AddListener(OnDueDateChange);
        procedureList.OnListChanged.AddListener(OnProceduresChange);
    }
    
    private void Start()
    {
        // Runs in Start, not Awake, because parentList is assigned by
        // TaskChecklist.AddChecklistItem after Instantiate, and Start runs later.
        procedureList.SelectProcedurePrefab = parentList.taskController.selectProcedure;
    }

    public void SetFromData(ChecklistItemData data)
    {
        isDoneCheck.isOn = data.isDone;
        // An empty title shows "Checklist Item".
        nameText.text = !string.IsNullOrEmpty(data.title) ? data.title : defaultTitle;

        data.PopulateUsersFromIds(UpdateUsers);
        data.PopulateProceduresFromIds(UpdateProcedures);

        // A null dueDate gives DateTime.MinValue, which is treated as no date, so the date picker
        // is left unset.
        if (data.dueDate.GetValueOrDefault() != DateTime.MinValue)
        {
            DueDate.SetDate(data.dueDate.GetValueOrDefault(), false);
        }

        UpdateDataAndUsersArea();
    }

    private void ClearIcons()
    {
        foreach (var userIcon in userIconUis)
        {
            Destroy(userIcon.gameObject);
        }
        userIconUis.Clear();
    }

    /// <summary>
    /// Replaces all user icons. An empty or null list hides the users container, which in turn can
    /// hide the whole date and users area.
    /// </summary>
    public void UpdateUsers(List<AppUser> data)
    {
        ClearIcons();
        if(data != null && data.Count > 0)
        {
            usersContainer.gameObject.SetActive(true);
            foreach (var user in data)
            {
                var assignee = TaskController.Instance.GenUserIcon(user, usersContainer);
                userIconUis.Add(assignee);
            }
        }
        else
        {
            usersContainer.gameObject.SetActive(false);
        }
        
        UpdateDataAndUsersArea();
    }

    public void UpdateProcedures(List<Procedure> procedures)
    {
        // Procedures are appended and the list is not cleared first, so calling this twice adds
        // each procedure twice.
        if(procedures != null && procedures.Count > 0)
        {
            foreach (Procedure procedureData in procedures)
            {
                procedureList.AddProcedureToList(procedureData);
            }
        }
        
        UpdateProceduresArea();
        StartCoroutine(RebuildUI());
    }

    private void UpdateProceduresArea()
    {
        // The procedure list is hidden when it has no entries.
        procedureList.gameObject.SetActive(procedureList.AllTaskProcedureListObjectControllers.Count > 0);
    }

    public void OnProcedureAdded(Procedure procedure)
    {
        procedureList.AddProcedureToList(procedure);
        Debug.Log($"Procedure {procedure.ProcedureName} added to checklist item {nameText}");
        
        StartCoroutine(RebuildUI());
        OnChange.Invoke();
    }
    
    public void OnProcedureRemoved(Procedure procedure)
    {
        Debug.Log($"Procedure {procedure.ProcedureName} removed from checklist item {nameText}");
        
        StartCoroutine(RebuildUI());
        OnChange.Invoke();
    }
    
    public void SelectUsers()
    {
    }

    private void OnAssigneesSelected(List<AppUser> users)
    {
        UpdateUsers(users);
        OnChange.Invoke();
    }
    
    private void UpdateDataAndUsersArea()
    {
        // The due date row is hidden when no date is set. The area that holds it is hidden only
        // when both the date row and the users container are hidden.
        DueDate.transform.parent.gameObject.SetActive(DueDate.dueDateDate != DateTime.MinValue);
        DueDate.transform.parent.parent.gameObject.SetActive(DueDate.transform.parent.gameObject.activeSelf || usersContainer.gameObject.activeSelf);
        
            StartCoroutine(RebuildUI());
    }

    /// <summary>
    /// Waits one frame so that objects switched on or off in this frame are part of the forced
    /// layout rebuild.
    /// </summary>
    IEnumerator RebuildUI()
    {
        // We are the problem not the unity UI lib, because we are changing the layout WHILE it rebuild
        yield return null;

        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform) transform);
    }

    public ChecklistItemData GetItemData()
    {
        ChecklistItemData data = new ChecklistItemData
        {
            title = nameText.text,
            isDone = isDoneCheck.isOn,
            dueDate = DueDate.dueDateDate == DateTime.MinValue ? null : DueDate.dueDateDate,
            procedures = procedureList == null ? null : procedureList.AllTaskProcedureListObjectControllers.Select((e) => e.Procedure.ProcedureIdentifier).ToList()
        };

        return data;
    }

    // Called by unity event from the inspector
    public void OnDelete()
    {
       // The parent destroys this row and raises its own OnChange. The row's OnChange is also
       // invoked afterward.
       parentList.DeleteItem(this);
       OnChange.Invoke();
    }

    public void OnProceduresChange()
    {
        UpdateProceduresArea();
    }

    public void OnDueDateChange(DateTime newDate)
    {
        UpdateDataAndUsersArea();
        OnChange.Invoke();
    }

    public void OnUserChange()
    {
        UpdateDataAndUsersArea();
        OnChange.Invoke();
    }

    public void OnTitleChanged()
    {
        if (string.IsNullOrWhiteSpace(nameText.text))
        {
            nameText.text = defaultTitle;
        }

        OnChange.Invoke();
    }

    public void OnCheckboxChanged()
    {
        OnChange.Invoke();
    }

    public void SetEditable(bool editable)
    {
        var isEditable = editable;
        // Procedure editing is turned off whatever the editable argument is.
        procedureList.IsProceduresEditable = false;
        nameText.readOnly = !isEditable;
        nameText.interactable = isEditable;
        DueDate.SetEnabled(isEditable);

        isDoneCheck.interactable = isEditable;
        dueDateBtn.interactable = isEditable;
        proceduresBtn.interactable = isEditable;
        usersBtn.interactable = isEditable;
        deleteBtn.interactable = isEditable;
        selectUsersBtn.interactable = isEditable;
    }
}
