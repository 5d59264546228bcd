/*
 * Lists every project in a recycled scrolling list whose rows are toggles in one group, with the
 * active project's row marked. The row count follows the allProjects dictionary and is refreshed
 * on each change to it. Each row index maps to the dictionary entry at that position. Turning a
 * row's toggle on raises the project-selected event with that project.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.CustomParams;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Frontline.Modules.XR
{
    public class XRProjectsListViewer : OSA<BaseParamsWithPrefab, XRProjectItemViewerHolder>
    {
        [SerializeField] private ScriptableEventInvoker<Project> onProjectSelectedEvent;
        [SerializeField] private ScriptableVariable<Dictionary<string, Project>> allProjects;
        [SerializeField] private ScriptableVariable<Project> activeProject;
        [SerializeField] private ToggleGroup projectsToggleGroup;
        /// <summary>
        /// RefreshList returns early until the list is initialised, and OnInitialized refreshes
        /// once it is ready.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            allProjects.OnValueChanged += RefreshList;
            RefreshList();
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribes so the shared variable no longer calls into this list after it is
            // destroyed.
            allProjects.OnValueChanged -= RefreshList;
        }

        #region OSA Implementation

        private void RefreshList(Dictionary<string, Project> a = null)
        {
            if (!IsInitialized)
                return;

            ResetItems(allProjects.Value.Count);
            Refresh();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            RefreshList();
        }

        protected override XRProjectItemViewerHolder CreateViewsHolder(int itemIndex)
        {
            var instance = new XRProjectItemViewerHolder();
            
            // ElementAt walks the dictionary in enumeration order, so index 3 is the fourth entry
            // yielded.
            var project = allProjects.Value.ElementAt(itemIndex).Value;
            // Compares identifiers rather than references, so a different Project instance with
            // the same identifier still counts as active.
            var isActive = project.ProjectIdentifier == activeProject.Value.ProjectIdentifier;
            instance.Init(_Params.ItemPrefab, _Params.Content, itemIndex);
            instance.viewer.Draw(project, projectsToggleGroup, isActive);
            instance.viewer.SetOnProjectClicked(OnProjectSelected(project));
            return instance;
        }

        protected override void UpdateViewsHolder(XRProjectItemViewerHolder newOrRecycled)
        {
            var project =  allProjects.Value.ElementAt(newOrRecycled.ItemIndex).Value;
            var isActive = project.ProjectIdentifier == activeProject.Value.ProjectIdentifier;
            // A reused row is redrawn with the project now at its index, and its toggle handler is
            // set again for that project.
            newOrRecycled.viewer.Draw(project, projectsToggleGroup, isActive);
            newOrRecycled.viewer.SetOnProjectClicked(OnProjectSelected(project));
        }

        #endregion

        #region Private

        /// <summary>
        /// Returns a toggle handler bound to one project. Only a change to true raises the event,
        /// so the row switched off when another is chosen raises nothing.
        /// </summary>
        private System.Action<bool> OnProjectSelected(Project project)
        {
            return (val) =>
            {
                if (val)
                {
                    onProjectSelectedEvent.Invoke(project);
                }
            };
        }
        #endregion
    }

    /// <summary>
    /// Row holder for the project list; CollectViews takes the viewer component from the row's root
    /// object.
    /// </summary>
    public class XRProjectItemViewerHolder : BaseItemViewsHolder
    {
        public XRProjectItemViewer viewer;

        public override void CollectViews()
        {
            base.CollectViews();
            root.TryGetComponent(out viewer);
        }
    }
}
