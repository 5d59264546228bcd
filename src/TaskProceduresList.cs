/*
 * Manages the rows for the procedures attached to a task. Each row's start and delete actions are
 * sent back here, where IsProceduresOpenable and IsProceduresEditable decide whether they run.
 * Additions are checked for duplicates and filtered for permission before a row is created.
 * Changes raise OnListChanged, and removals also raise onRemoveProcedure. SetView updates the
 * header count and rebuilds the layout over the next frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using UnityEngine.UI;
using SELVEVIK.Static;

public class TaskProceduresList : MonoBehaviour
{
    [SerializeField]
    private ScriptableEventInvoker<Procedure> openProcedureEvent;
    
    public TextMeshProUGUI Headline;
    public UnityEvent OnListChanged;
    public Transform ProcedureListContent;
    public GameObject ProcedureListObjectPrefab;
    public GameObject Header;
    public GameObject AddProcedure;
    public bool debugMode = false;
    public bool IsProceduresOpenable = true;
    public bool IsProceduresEditable = true;
    public SelectProcedurePrefab SelectProcedurePrefab;

    public List<TaskProcedureListObjectController> AllTaskProcedureListObjectControllers;
    public UnityAction<Procedure> onAddProcedure;
    public UnityAction<Procedure> onRemoveProcedure;
    [SerializeField]
    private Transform expandCollapseBtnImg;

    /// <summary>
    /// Duplicates are detected by ProcedureIdentifier; OnListChanged is raised after the attempt
    /// whether or not AddProcedures created a row.
    /// </summary>
    public void AddProcedureToList(Procedure newProcedure)
    {
        //duplication check

        if (GetAttachedProceduresIdentifiers().Contains(newProcedure.ProcedureIdentifier))
        {
            return;
        }
        
        AddProcedures(newProcedure);
        SetView();
        OnListChanged.Invoke();
    }

    public void AddProcedures(Procedure newProcedure)
    {
        // Procedures without a ProjectRef, or not published, are skipped, so there can be fewer
        // rows than procedures passed in.
        if (string.IsNullOrEmpty(newProcedure.ProjectRef)||  !newProcedure.IsPublished)
        {
            if (debugMode)
            {
                Debug.Log($"Trying to add Procedure '{newProcedure.ProcedureName}' without permission");
            }

            return;
        }
        
        if (debugMode)
        {
            Debug.Log("adding procedure");
        }
        
        // Instantiate new list item
        var newProcedureListObjectController = Instantiate(ProcedureListObjectPrefab, ProcedureListContent).GetComponent<TaskProcedureListObjectController>();
        newProcedureListObjectController.Procedure = newProcedure;
        newProcedureListObjectController.SetText();
        newProcedureListObjectController.SetDeletable(IsProceduresEditable);
        
        //Set Start button controller
        newProcedureListObjectController.StartProcedureAction = StartProcedure;
        newProcedureListObjectController.DeleteProcedureAction = DeleteProcedure;

        //add to list
        AllTaskProcedureListObjectControllers.Add(newProcedureListObjectController);
    }

    /// <summary>
    /// Replaces all rows; unlike AddProcedureToList, it does not check for duplicates or raise
    /// OnListChanged.
    /// </summary>
    public void SetProcedures(List<Procedure> procedures)
    {
        ClearProcedures();
        procedures.ForEach(AddProcedures);
        SetView();
    }

    public void SetHeader(int procedureCount)
    {
        if(AddProcedure!= null)
        {
            AddProcedure.SetActive(IsProceduresEditable);
        }
        // The header is hidden only for an empty, read-only list; an editable list with 0
        // procedures still shows "Task Procedures (0)".
        Header.SetActive(IsProceduresEditable|| procedureCount != 0); 
        Headline.text = string.Format("Task Procedures ({0})", procedureCount);
    }

    public void StartProcedure(Procedure procedure)
    {
        if (!IsProceduresOpenable) return;
        // ActiveProcedure is set before the event fires, so listeners see the chosen procedure.
        ApplicationConfig.ActiveProcedure = procedure;
        
        openProcedureEvent.Invoke(procedure);
    }

    public void DeleteProcedure(TaskProcedureListObjectController procedureId)
    {
        if (!IsProceduresEditable) return;
        RemoveProcedureFromList(procedureId);
    }

    public void LoadProcedures(List<Procedure> procedures)
    {
        if (procedures.Count > 0)
        {
            SetProcedures(procedures);
        }
        else
        {
            ClearProcedures();
            SetView();
        }
    }
    public void RemoveProcedureFromList(TaskProcedureListObjectController procedureId)
    {
        Debug.Log($"Removing procedure from list {procedureId.text}");
        // destroy unity object
        AllTaskProcedureListObjectControllers.Remove(procedureId);
        // Destroy takes effect at the end of the frame, so procedureId.Procedure can still be read
        // below; onRemoveProcedure must be assigned, or invoking it throws.
        Destroy(procedureId.gameObject);

        // emit change events
        OnListChanged.Invoke();
        onRemoveProcedure.Invoke(procedureId.Procedure);
    }

    public List<Procedure> GetAttachedProcedures()
    {
        List<Procedure> tmpProcedures = new List<Procedure>();
        foreach (var pli in AllTaskProcedureListObjectControllers)
        {
            tmpProcedures.Add(pli.Procedure);
        }

        return tmpProcedures;
    }

    public List<string> GetAttachedProceduresIds()
    {
        List<string> tmpProcedures = new List<string>();
        foreach (var pli in AllTaskProcedureListObjectControllers)
        {
            tmpProcedures.Add(pli.Procedure.id);
        }

        return tmpProcedures;
    }
    
    public List<string> GetAttachedProceduresIdentifiers()
    {
        List<string> tmpProcedures = new List<string>();
        foreach (var pli in AllTaskProcedureListObjectControllers)
        {
            tmpProcedures.Add(pli.Procedure.ProcedureIdentifier);
        }

        return tmpProcedures;
    }

    public void ClearProcedures()
    {
        foreach (var pli in AllTaskProcedureListObjectControllers)
        {
            Destroy(pli.gameObject);
        }
        
        AllTaskProcedureListObjectControllers.Clear();
        // SetView decides again whether the header shows.
        Header.SetActive(false);
    }

    public void SetView()
    {
        if (debugMode)
        {
            Debug.Log("rebuilding layout with");
        }

        if (debugMode)
        {
            GetAttachedProcedures().ForEach(Debug.Log);
        }

        SetHeader(GetAttachedProcedures().Count);
        
        // StartCoroutine needs an active object, so the layout rebuild is skipped while the list
        // is hidden.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(UpdateView());
        }
    }

    /// <summary>
    /// Waits a frame before each rebuild so newly created or destroyed rows are in place, and
    /// rebuilds the content before the outer container whose size depends on it.
    /// </summary>
    IEnumerator UpdateView()
    {
        yield return null;
        LayoutRebuilder.ForceRebuildLayoutImmediate(ProcedureListContent as RectTransform);
        yield return null;
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }

    public void OnClickAdd()
    {
        // Passes onAddProcedure to the selector as its callback.
        SelectProcedurePrefab.Open(onAddProcedure, default, "Select Procedure");
    }
    
    public void OnCollapseToggleClick()
    {
        ProcedureListContent.gameObject.SetActive(!ProcedureListContent.gameObject.activeSelf);
        // Flipping the y scale mirrors the button image vertically on each toggle.
        expandCollapseBtnImg.localScale = new Vector3(expandCollapseBtnImg.localScale.x, -expandCollapseBtnImg.localScale.y, expandCollapseBtnImg.localScale.z);
    }
}

/// <summary>
/// Marked Serializable so these generic UnityEvent types can be shown and wired in the Inspector.
/// </summary>
[Serializable]
public class UnityEventString : UnityEvent<string>
{
}

[Serializable]
public class UnityEventFileSchema : UnityEvent<FileData>
{
}
