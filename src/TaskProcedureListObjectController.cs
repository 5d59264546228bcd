/*
 * Shows one attached procedure as a row, and sends its start and delete buttons to callbacks that
 * TaskProceduresList assigns.
 */
using System;
using SELVEVIK.Data;
using SELVEVIK.Managers.Panelmanager;
using TMPro;
using UnityEngine;

public class TaskProcedureListObjectController : MonoBehaviour
{
    public Procedure Procedure;
    public TextMeshProUGUI text;
    public Action<Procedure> StartProcedureAction;
    public Action<TaskProcedureListObjectController> DeleteProcedureAction;
    public GameObject DeleteIcon;

    [HideInInspector]
    public Panel ProcedurePanel;

    public void SetText()
    {
        text.text = Procedure.ProcedureName;
    }

    /// <summary>
    /// StartProcedureAction must be assigned first, because invoking a null delegate throws
    /// NullReferenceException.
    /// </summary>
    public void StartProcedure()
    {
        StartProcedureAction(Procedure);
    }

    public void DeleteProcedure()
    {
        DeleteProcedureAction(this);
    }

    public void SetDeletable(bool isProceduresDeletable)
    {
        DeleteIcon.SetActive(isProceduresDeletable);
    }
}
