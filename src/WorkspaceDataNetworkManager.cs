/*
 * Static helpers that fetch workspace data and return uPromise promises. Each method builds an API
 * path from the workspace name, sends it through LoginNetworkManager, deserializes the response
 * text with Json.NET and resolves its own deferred. Either a deserialization exception or a failed
 * request rejects it with null. Only the displayed-name request tracks a busy flag.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using SELVEVIK.NetworkManagement;
using uPromise;

using Newtonsoft.Json;
using UnityEngine;

public static class WorkspaceDataNetworkManager
{
    [Serializable]
    public class GetWorkspaceDataResponse
    {
        public string workspace;
        public string workspaceDisplayedName;
    }
    
    /// <summary>
    /// True from sending until Finally runs, on success or failure. It is static, so overlapping
    /// calls share it, and the first one to finish clears it.
    /// </summary>
    public static bool IsFetchingWorkspaceData;

    public static Promise<GetWorkspaceDataResponse> GetWorkspaceData(string workspaceName)
    {
        // For the name "demo", this gives "domains/demo/get-workspace-displayed-name".
        string apiPath = "domains/" + workspaceName + "/get-workspace-displayed-name";
        var deferred = new Deferred<GetWorkspaceDataResponse>();
        
        IsFetchingWorkspaceData = true;
        LoginNetworkManager.SendNetReq<GetWorkspaceDataResponse>(apiPath, null)
            .Then(res =>
            {
                try
                {
                    // The body is parsed here from DataAsText rather than taken from the typed
                    // send call.
                    var deserializeResult = JsonConvert.DeserializeObject<GetWorkspaceDataResponse>(res.DataAsText);
                    deferred.Resolve(deserializeResult);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                    // Callers get null as the rejection reason, so the exception detail is only in
                    // the log.
                    deferred.Reject(null);
                }
            }).Fail(res =>
            {
                deferred.Reject(null);
            }).Finally(() =>
            {
                IsFetchingWorkspaceData = false;
            });

        return deferred.Promise;
    }
    
    public static Promise<GetWorkspacePermissionsResponse> GetWorkspacePermissions(string workspaceName)
    {
        // The workspace name becomes the last path segment.
        string apiPath = "users/get-domain-permissions/" + workspaceName;
        var deferred = new Deferred<GetWorkspacePermissionsResponse>();
        
        LoginNetworkManager.SendNetReq<GetWorkspacePermissionsResponse>(apiPath, null)
            .Then(res =>
            {
                try
                {
                    var deserializeResult = JsonConvert.DeserializeObject<GetWorkspacePermissionsResponse>(res.DataAsText);
                    deferred.Resolve(deserializeResult);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                    deferred.Reject(null);
                }
            }).Fail(res =>
            {
                deferred.Reject(null);
            });

        return deferred.Promise;
    }
    
    public class GetWorkspacePermissionsResponse
    {
        public List<string> Permissions;
    }
}
