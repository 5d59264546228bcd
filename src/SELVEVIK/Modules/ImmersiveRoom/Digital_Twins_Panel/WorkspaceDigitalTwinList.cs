/*
 * A recyclable two-level list of projects and their digital twins (knowledge base items), with
 * search, a manual refresh and a loading indicator, shown and hidden by a shared bool. Each change
 * of the shared project list clears and rebuilds the rows: each project sits at the root,
 * collapsed, and its items are parented by the project identifier. Clicking a project row toggles
 * its collapse; clicking a twin row stores it as the selected twin and closes the panel. Refresh
 * raises an event and shows the loading panel until new project data reaches RefreshData, which
 * hides it.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.KnowledgeBase;
using SELVEVIK.Data.Procedures;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELVEVIK.Modules.ImmersiveRoom.Digital_Twins_Panel
{
    public class WorkspaceDigitalTwinList : RecycleHierarchyList<WorkspaceListItemData, NoEvents>
    {
        [SerializeField]        private FrontlineInputField searchInput;
        [SerializeField] private FrontlineButton refreshListButton;
        [SerializeField]        private GameObject          loadingPanel;
        [Header("Variables")]
        [SerializeField]
        private ScriptableVariable<KnowledgeBaseItemShortData> selectedDigitalTwin;

        [SerializeField]
        private ScriptableVariable<List<ProjectShortData>> allProjectsShortData;

        [SerializeField]
        private ScriptableVariable<bool> isSelectDigitalTwinPanelOpen;

        [Header("Events")]
        [SerializeField]        private ScriptableEventInvoker refreshWorkspaceDigitalTwinListEvent;

        protected override void Awake()
        {
            // Base setup runs before any RefreshData triggered below, including the one inside
            // ToggleVisibility.
            base.Awake();

            allProjectsShortData.OnValueChanged     += RefreshData;
            searchInput.onValueChanged              += OnSearch;
            searchInput.onSelect.AddListener(OnSearchSelected);
            refreshListButton.clicked               += OnRefreshButtonClicked;
            
            isSelectDigitalTwinPanelOpen.OnValueChanged += ToggleVisibility;
            // Applies the current open state at startup, which may deactivate this object during
            // its own Awake.
            ToggleVisibility(isSelectDigitalTwinPanelOpen.Value);
        }

        private void ToggleVisibility(bool state)
        {
            gameObject.SetActive(state);

            if (state)
            {
                SetPanelPosition();
            }

            // Rebuilds on both open and close; this must come before the loading line, because
            // RefreshData always hides the loading panel.
            RefreshData(allProjectsShortData.Value);
            
            // Loading shows only when opening with an empty project list.
            loadingPanel.SetActive(state && allProjectsShortData.Value.Count == 0);
            
            searchInput.Select();
            
            // Writes the state back without firing OnValueChanged again, so calling this from
            // Awake or from a change does not recurse.
            isSelectDigitalTwinPanelOpen.SetWithoutNotify(state);
        }
        
        private void SetPanelPosition()
        {
            // Determine if we should display the panel above or below the mouse
            bool showPanelAbove = Input.mousePosition.y < Screen.height / 2;

            // Get the RectTransform component of the panel
            RectTransform panelRectTransform = gameObject.GetComponent<RectTransform>();

            // Set the pivot of the panel based on the desired position
            panelRectTransform.pivot = showPanelAbove ? new Vector2(panelRectTransform.pivot.x, -0.1f) : new Vector2(panelRectTransform.pivot.x, 1f);

            // Rebuild the layout to apply the new position
            LayoutRebuilder.ForceRebuildLayoutImmediate(panelRectTransform);
        }

        /// <summary>
        /// Detaches from the shared variables so they stop calling into this destroyed list.
        /// </summary>
        private void OnDestroy()
        {
            allProjectsShortData.OnValueChanged     -= RefreshData;
            isSelectDigitalTwinPanelOpen.OnValueChanged -= ToggleVisibility;
        }

        private void OnSearchSelected(string text)
        {
            // Re-applies the filter when the field is selected with text already in it; empty text
            // is skipped.
            if(!text.IsNullOrEmpty()) OnSearch(text);
        }
        
        private void OnSearch(string searchText)
        {
            // Query and names are normalized the same way, so "my twin" matches "My_Twin" (both
            // become "mytwin"); an empty query matches every row, since Contains("") is true.
            var normalizedSearchText = NormalizeString(searchText);
            Search(normalizedSearchText, SearchFilter);
        }

        private bool SearchFilter(string normalizedSearchText, WorkspaceListItemData data)
        {
            var dataNameNormalized = NormalizeString(data.Name);
            return dataNameNormalized.Contains(normalizedSearchText);
        }

        private string NormalizeString(string input)
        {
            return input.Replace(" ", "").Replace("_", "").ToLower();
        }

        private void RefreshData(List<ProjectShortData> projects)
        {
            // Clearing first keeps repeated refreshes from duplicating rows.
            Clear();
            foreach (var project in projects) AddProject(project);

            RefreshList();
            loadingPanel.SetActive(false);
        }

        private void AddProject(ProjectShortData project)
        {
            // Projects start collapsed, so their twins stay hidden until opened.
            var projectData = new WorkspaceProjectData {Project = project, Identifier = project.ProjectIdentifier, IsCollapsed = true};

            // parentless, as it has no parent
            Add(projectData, "");

            foreach (var digitalTwin in project.KnowledgeBaseItems) AddKnowledgeBaseItem(digitalTwin, project.ProjectIdentifier);
        }

        private void AddKnowledgeBaseItem(KnowledgeBaseItemShortData item, string projectIdentifier)
        {
            var digitalTwinData = new WorkspaceDigitalTwinData() {DigitalTwin = item, Identifier = item.ItemIdentifier};
            // The project's identifier string is the parent key that links each twin row to its
            // project row.
            Add(digitalTwinData, projectIdentifier);
        }

        protected override void DrawViewer(Viewer<WorkspaceListItemData, NoEvents> holder, WorkspaceListItemData data) { holder.Draw(data); }

        protected override void ConnectViewerEvents(WorkspaceListItemData data, NoEvents viewerEvents, RecyclableItemHolderEvents holderEvents)
        {
            // Project rows toggle and get collapse/open handlers; twin rows only select and get
            // null for the other two.
            holderEvents.OnClick    = data.IsProject ? ToggleProjectCollapse : SelectDigitalTwin;
            holderEvents.OnCollapse = data.IsProject ? _ => Collapse(data) : null;
            holderEvents.OnOpen     = data.IsProject ? _ => Open(data, false, true) : null;
        }

        private void ToggleProjectCollapse(ICollapsable data)
        {
            if (data.IsCollapsed) Open(data as WorkspaceListItemData);
            else Collapse(data as WorkspaceListItemData);
        }

        private void SelectDigitalTwin(ICollapsable data)
        {
            var digitalTwinData = data as WorkspaceDigitalTwinData;
            // The as cast gives null for project rows, which are ignored here.
            if (digitalTwinData == null) return;
            
            selectedDigitalTwin.Value = digitalTwinData.DigitalTwin;
            // Closing through the shared bool reaches ToggleVisibility via OnValueChanged.
            isSelectDigitalTwinPanelOpen.Value = false;
        }


        private void OnRefreshButtonClicked()
        {
            refreshWorkspaceDigitalTwinListEvent.Invoke();
            // Loading stays visible until RefreshData runs with the new project list.
            loadingPanel.SetActive(true);
        }
    }
}
