/*
 * Lists projects as collapsible dropdowns and loads each project's published digital twins the
 * first time it is toggled. Draw replaces all dropdowns and clears the record of fetched projects.
 * OnToggleItem then either posts a request and redraws the dropdown with the results, or, for a
 * project already requested, only redraws its open state. A choice inside any dropdown is
 * forwarded as OnDigitalTwinChosen.
 */
using BestHTTP;
using Frontline;
using SELVEVIK;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Static;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Data;

public class DigitalTwinsSelectionData
{
    public List<Project> AllProjects;
}

public class DigitalTwinsSelectionEvents
{
    public Action<Procedure> OnDigitalTwinChosen;
}

public class DigitalTwinsSelectionViewer : Viewer<DigitalTwinsSelectionData, DigitalTwinsSelectionEvents>
{
    [SerializeField] private Transform content;
    /// <summary>
    /// Identifiers of projects already requested since the last Draw.
    /// </summary>
    private HashSet<string> openedProjects = new HashSet<string>();
    public override void Draw(DigitalTwinsSelectionData data)
    {
        openedProjects.Clear();
        foreach (Transform child in content)
        {
            Destroy(child.gameObject);
        }
        foreach (var project in data.AllProjects)
        {
            var projectOption = ViewersManager.GetViewer<VirtualRoomDropdownViewer>(content);
            projectOption.Draw(new VirtualRoomDropdownData()
            {
                GroupName = project.ProjectName,
                Options = null,
                IsOpen = false,
                CreateOptions = false
            });

            var projectOptionEvents = projectOption.GetEvents();
            // The lambdas capture this iteration's project and dropdown, so each toggle acts on
            // its own project.
            projectOptionEvents.OnToggleDropdownState += value => OnToggleItem(project, projectOption, value);
            projectOptionEvents.OnItemChosen += value => events?.OnDigitalTwinChosen?.Invoke(value);
        }
    }

    protected override void InitEvents()
    {

    }

    private void OnToggleItem(Project project, VirtualRoomDropdownViewer item, bool value)
    {
        if (!openedProjects.Contains(project.ProjectIdentifier))
        {
            // The project is marked before the request returns, so toggling again while it is
            // pending sends no second request; after an error it stays marked until the next Draw.
            openedProjects.Add(project.ProjectIdentifier);

            Action<List<Procedure>> success = list =>
            {
                // Redraws with the fetched list and the open state from the moment of the toggle.
                item.Draw(new VirtualRoomDropdownData()
                {
                    GroupName = project.ProjectName,
                    Options = list,
                    CreateOptions = true,
                    IsOpen = value,
                    WereItemsLoaded = true
                });
            };
            Action<HTTPResponse> error = err =>
            {
                Debug.LogError(err.Message);
            };

            var url = $"ProcedureManagment/{ApplicationConfig.ActiveDomain}/{project.ProjectIdentifier}/get-all-publish-items";
            // Asks only for published 3D model items and digital twins of this project in the
            // active domain.
            GenericNetwork<List<Procedure>>.Post(success, error, url, new DigitalTwinsRequest()
            {
                itemTypes = new[] { ProcedureTypeEnum.THREE_D, ProcedureTypeEnum.Fusion }
            });
        }
        else
        {
            // Passes no options and CreateOptions false, changing only IsOpen.
            item.Draw(new VirtualRoomDropdownData()
            {
                GroupName = project.ProjectName,
                Options = null,
                CreateOptions = false,
                IsOpen = value
            });
        }
    }

    private class DigitalTwinsRequest
    {
        public ProcedureTypeEnum[] itemTypes;
    }
}
