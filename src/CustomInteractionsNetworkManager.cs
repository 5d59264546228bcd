using System;
using System.Collections.Generic;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Static;
using UnityEngine;
using Extensions = System.String;

/// <summary>
/// Handles requests to custom interactions from the backend.
/// </summary>
public class CustomInteractionsNetworkManager  
{
    /// <summary>
    /// Updates the specified <paramref name="data"/> object on the backend.
    /// </summary>
    /// <param name="data">The data of the object</param>
    /// <param name="onFinish">Call-back containing the status code of the request.</param>
    public static void UpdateUserInteraction(CustomInteractionData data, Action<int> onFinish)
    {
        GenericNetwork<string>.Post(res =>
        {
            // Success always reports 200, whatever status the server returned.
            onFinish?.Invoke(200);
        }, err =>
        {
            Debug.LogError($"Failed to update custom interaction with ID {data.InteractiveStepID}, {err.Message}");
            // Failures pass the server's status code, so callers can tell success only by
            // comparing with 200.
            onFinish?.Invoke(err.StatusCode);
        }, $"InteractiveIOManagment/{ApplicationConfig.ActiveWorkspace}/update-user-defined-interaction", data);
    }

    /// <summary>
    /// Requests a Custom interaction from the network using the unique ID <paramref name="id"/>
    /// </summary>
    /// <param name="id">The unique identifier of the Custom interaction</param>
    /// <param name="onFinish">Call-back containing the result</param>
    public static void GetUserInteractionById(string id, Action<CustomInteractionData> onFinish)
    {
        GenericNetwork<CustomInteractionData>.Get(res =>
        {
            onFinish?.Invoke(res);
        }, err =>
        {
            Debug.LogError($"Failed to get Custom interaction with ID {id}, {err.Message}");
            // Failure gives null, so callers must null-check the result.
            onFinish?.Invoke(null);
        }, $"InteractiveIOManagment/{ApplicationConfig.ActiveWorkspace}/{id}/user-defined-interaction");
    }

    /// <summary>
    /// Gets all custom interactions for the procedure it's assigned to
    /// </summary>
    /// <param name="procedureId">Procedure ID to search assigned custom interactions</param>
    /// <param name="projectId">Project ID the procedure is assigned to. Not used; the project reference is taken from
    /// the <see cref="ApplicationConfig"/></param>
    /// <param name="onFinish">Call-back for when function is completed</param>
    public static void GetAllProcedureInteractions(string procedureId, string projectId, Action<List<CustomInteractionData>> onFinish)
    {
        // The project is taken from the active project first and from the active procedure only
        // when that is empty; the projectId argument is never used.
        var activeProjectId = ApplicationConfig.ActiveProjectVariable?.ProjectIdentifier;
        
        var projectRef = activeProjectId;
        if (string.IsNullOrEmpty(projectRef) && ApplicationConfig.ActiveProcedure != null)
        {
            projectRef = ApplicationConfig.ActiveProcedure.ProjectRef;
        }
        
        // Without a workspace or project the request is skipped and the callback gets null, the
        // same as a failed request.
        if (Extensions.IsNullOrEmpty(ApplicationConfig.ActiveWorkspace) || Extensions.IsNullOrEmpty(projectRef))
        {
            Debug.LogWarning("Failed to get Custom interactions for procedure, workspace or project ref is empty");
            onFinish?.Invoke(null);
            return;
        }

        var req = $"InteractiveIOManagment/{ApplicationConfig.ActiveWorkspace}/get-procedure-user-defined-interaction/{projectRef}/{procedureId}";
        GenericNetwork<List<CustomInteractionData>>.Get(result =>
        {
            onFinish?.Invoke(result);
        }, err =>
        {
            // Logs projectRef under the label of procedure ID; procedureId itself is not in the
            // message.
            Debug.LogWarning($"Failed to get Custom interactions for procedure with ID {projectRef}, {err.Message}");
            onFinish?.Invoke(null);
        }, req, true, 0);
    }
}
