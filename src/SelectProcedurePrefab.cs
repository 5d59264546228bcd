/*
 * Opens a procedure picker panel and sends the chosen procedure to the caller's listener. Open
 * optionally sets the app bar titles, stores the type filter on the file manager, refreshes
 * project data and opens the Panel on the same GameObject. AddProcedure raises the event, and
 * ClosePanels closes both panels. Awake must run before Open, because Open uses projectUiManager
 * and Panel without null checks.
 */
using System.Collections.Generic;
using SELVEVIK.Data;
using SELVEVIK.Managers.Panelmanager;
using UnityEngine;
using UnityEngine.Events;

public class SelectProcedurePrefab : MonoBehaviour
{
    public UnityEventProcedure OnSelectProcedure;

    [SerializeField] private ProjectFileManager projectFileManager;
    private ProjectUIManager projectUiManager;

    private Panel Panel;
    private Panel proceduresPanel;
    private void Awake()
    {
        if (projectUiManager == null)
            TryGetComponent<ProjectUIManager>(out projectUiManager);

        if (Panel == null)
            TryGetComponent<Panel>(out Panel);

    }

    public void Open(UnityAction<Procedure> onSelect = null, List<ProcedureTypeEnum> procedureFilter = null, string title = null)
    {

        // The title is applied only when a title is given and both managers and their app bars
        // exist.
        if (title != null && projectFileManager != null && projectFileManager.appBar != null && projectUiManager != null && projectUiManager.appBar != null)
        {
            projectFileManager.appBar.SetTitle(title);
            projectUiManager.appBar.SetTitle(title);
        }

        // Runtime listeners are cleared on each Open, so a selection reaches only the most recent
        // caller's callback.
        OnSelectProcedure.RemoveAllListeners();

        if (onSelect != null)
            OnSelectProcedure.AddListener(onSelect);

        if (projectFileManager != null)
            projectFileManager.procedureFilter = procedureFilter; 

        projectUiManager.RefreshProjectData();
        Panel.OpenPanel();

    }

    public void AddProcedure(Procedure procedure)
    {
        OnSelectProcedure.Invoke(procedure);
    }

    public void ClosePanels()
    {
        Panel?.ClosePanel();
        // The procedures panel is looked up once on the file manager's GameObject and then cached.
        if (proceduresPanel == null)
            projectFileManager.TryGetComponent<Panel>(out proceduresPanel);

        proceduresPanel?.ClosePanel();
    }
}
