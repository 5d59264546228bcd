using System;
using System.Collections.Generic;
using BestHTTP;
using SELVEVIK.Data;
using SELVEVIK.NetworkManagement.Core;
using uPromise;

/// <summary>
/// The server side of the knowledge base: projects and folders from the project management routes,
/// items from the procedure management routes of the active workspace. Lists are keyed by id
/// through OnSuccess; failures reject with the server's response (null when none came).
/// </summary>
public partial class KnowledgeBaseNetworkService
{
    private const string procedureManagement = "ProcedureManagment";

    /// <summary>
    /// Posts the active user; the server answers with the projects that user may see.
    /// </summary>
    public Promise<Dictionary<string, Project>> GetAllProjects()
    {
        Deferred<Dictionary<string, Project>> deferred = new();
        GenericNetwork<List<Project>>.Post
        (
            onSubmitResult: OnSuccess(deferred, project => project.ProjectIdentifier),
            onError: OnFail(deferred),
            url: $"{projectManagement}/{workspace}/GetAllProjects",
            objectToUpload: activeUser.Value
        );
        return deferred.Promise;
    }

    public Promise<Project> GetProject(string projectIdentifier)
    {
        Deferred<Project> deferred = new();
        GenericNetwork<Project>.Get
        (
            onSubmitResult: deferred.Resolve,
            onError: OnFail(deferred),
            url: $"{projectManagement}/{workspace}/get-project-by/{projectIdentifier}"
        );
        return deferred.Promise;
    }

    public Promise<Dictionary<string, Folder>> GetAllFoldersInProject(string projectIdentifier)
    {
        Deferred<Dictionary<string, Folder>> deferred = new();
        GenericNetwork<List<Folder>>.Get
        (
            onSubmitResult: OnSuccess(deferred, folder => folder.FolderIdentifier),
            onError: OnFail(deferred),
            url: $"{projectManagement}/{workspace}/{projectIdentifier}/GetAllFolders"
        );
        return deferred.Promise;
    }

    /// <summary>
    /// Drafts come too only while unpublished data is shown; otherwise the published items only.
    /// </summary>
    public Promise<Dictionary<string, Procedure>> GetAllItemsInProject(string projectIdentifier)
    {
        Deferred<Dictionary<string, Procedure>> deferred = new();
        string route = viewUnpublishedData.Value ? "GetAllProcedures" : "GetAllPublishProcedures";
        GenericNetwork<List<Procedure>>.Get
        (
            onSubmitResult: OnSuccess(deferred, item => item.ProcedureIdentifier),
            onError: OnFail(deferred),
            url: $"{procedureManagement}/{workspace}/{projectIdentifier}/{route}"
        );
        return deferred.Promise;
    }

    /// <summary>
    /// Fetches one item of the given workspace: its working copy while unpublished data is shown,
    /// else its published version.
    /// </summary>
    public Promise<Procedure> GetItemById(string itemIdentifier, string workspace)
    {
        Deferred<Procedure> deferred = new();
        string url = viewUnpublishedData.Value
            ? $"{procedureManagement}/{workspace}/{itemIdentifier}"
            : $"{procedureManagement}/published/{workspace}/{itemIdentifier}";
        GenericNetwork<Procedure>.Get
        (
            onSubmitResult: deferred.Resolve,
            onError: OnFail(deferred),
            url: url
        );
        return deferred.Promise;
    }

    private Action<HTTPResponse> OnFail(Deferred deferred)
    {
        return response => deferred.Reject(response);
    }
}
