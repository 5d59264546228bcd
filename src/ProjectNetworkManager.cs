/*
 * Wraps the server's project-management HTTP routes in static methods. Each method returns a
 * uPromise Promise that a Deferred settles once the response arrives. Most calls build a BestHTTP
 * request from ApplicationConfig.ServerEndPoint and the active domain, add the same content-type,
 * token and platform headers, optionally attach a JSON body, and send it; the rest go through
 * NetworkManager's UnityWebRequest helpers. Routes that name a project or user read
 * ApplicationConfig.ActiveProject or ActiveUser, so those must be set first. GetAllProjects caches
 * the last good project list in a per-domain, per-user local file and falls back to it when no
 * request comes back, and GetLocalProcedures feeds that list into a recursive per-project
 * procedure search.
 */
using BestHTTP;
using Frontline;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.NetworkManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.Networking;
using UnityEngine;
using uPromise;
using SELVEVIK.Static;

public class ProjectNetworkManager : MonoBehaviour
{
    /// <summary>
    /// Sends projectInfo as the JSON body of a PUT to the UpdateProject route and resolves with the
    /// project the server returns, parsed from the response text. A non-success status rejects with
    /// the raw response text, so callers get the server's message rather than a parsed object.
    /// </summary>
    public static Promise<Project> UpdateProject(Project projectInfo)
    {
        // The deferred is only settled inside the request callback, so the promise returned below
        // is still pending when this method returns.
        Deferred<Project> deferred = new Deferred<Project>();

        HTTPMethods method = HTTPMethods.Put;
        HTTPRequest request = new HTTPRequest(new Uri(String.Format("{0}/ProjectManagment/{1}/UpdateProject", ApplicationConfig.ServerEndPoint, ApplicationConfig.ActiveDomain)), method, (HTTPRequest req, HTTPResponse res) =>
        {
            // A response that fails or never arrives leaves res null here, so that case rejects
            // the promise.
            if (res == null)
            {
                deferred.Reject();
            }
            else if (res.IsSuccess)
            {
                Project proj = JsonConvert.DeserializeObject<Project>(res.DataAsText);
                deferred.Resolve(proj);
            }
            else
            {
                deferred.Reject(res.DataAsText);
            }
        });

        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        // The whole Project object is serialized with Newtonsoft defaults and encoded as UTF-8
        // bytes, matching the JSON content type set above, all before Send dispatches the request.
        var serializedJson = JsonConvert.SerializeObject(projectInfo);
        request.RawData = System.Text.Encoding.UTF8.GetBytes(serializedJson);
        request.Send();

        return deferred.Promise;
    }

    public static string LocalFoldersPathPrefix = "Folders";

    /// <summary>
    /// Posts ActiveUser to the GetAllProjects route through NetworkManager and parses the reply as
    /// a list of projects. On success the raw reply text is also written to a local file, so a
    /// later call that gets no request back can still resolve from it.
    /// </summary>
    public static Promise<List<Project>> GetAllProjects()
    {
        Deferred<List<Project>> deferred = new Deferred<List<Project>>();

        NetworkManager.Instance.WebRequestPost<UnityWebRequest>("ProjectManagment/" + ApplicationConfig.ActiveDomain + "/GetAllProjects", ApplicationConfig.ActiveUser)
        .Then((webRequest) =>
        {
            // The cache file name joins domain, user id and a fixed suffix with no separator, e.g.
            // domain "acme" and id "42" give "acme42Projects", so each user in each domain has a
            // separate cached list.
            var projectListLocalFile = ApplicationConfig.ActiveDomain + ApplicationConfig.ActiveUser.id
             + "Projects";

            // A null request is treated as offline: the cached list is returned if the file exists
            // and an empty list otherwise, so this branch never rejects.
            if (webRequest == null)
            {

                UnityEngine.Debug.Log($"Loading projects from local storage");
                if (UnifiedIO.File.Exists(projectListLocalFile))
                {
                    UnityEngine.Debug.Log($"Loading projects from local storage");
                    List<Project> projectList = JsonConvert.DeserializeObject<List<Project>>(UnifiedIO.File.ReadText(projectListLocalFile));
                    deferred.Resolve(projectList);
                }
                else
                {
                    deferred.Resolve(new List<Project>());
                }
                return;
            }

            if (!webRequest.isNetworkError && !webRequest.isHttpError)
            {
                try
                {
                    // Parsing comes before the cache write, so a reply that fails to parse never
                    // replaces the last good cache; that failure is logged and rejected with no
                    // reason.
                    List<Project> projectList = JsonConvert.DeserializeObject<List<Project>>(webRequest.downloadHandler.text);
                    deferred.Resolve(projectList);
                    UnifiedIO.File.WriteText(projectListLocalFile, webRequest.downloadHandler.text);
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogError(ex.Message);
                    deferred.Reject();
                }
            }
            else
            {
                // HTTP and network errors reject with the response body after logging it and the
                // status code; the cache is neither read nor written on this path.
                UnityEngine.Debug.LogError(webRequest.downloadHandler.text);
                UnityEngine.Debug.LogError(webRequest.responseCode);
                deferred.Reject(webRequest.downloadHandler.text);
            }
        });
        return deferred.Promise;
    }

    /// <summary>
    /// Posts the serialized ActiveUser to a route that also carries that user's id in its path, and
    /// resolves with the list of collaborator records the server returns.
    /// </summary>
    public static Promise<List<Collaborator>> GetUserCollaboratorProjects()
    {
        Deferred<List<Collaborator>> deferred = new Deferred<List<Collaborator>>();
        HTTPMethods method = HTTPMethods.Post;
        HTTPRequest request = new HTTPRequest(new Uri(String.Format("{0}/ProjectManagment/{1}/{2}/GetUserCollaboratorProjects", ApplicationConfig.ServerEndPoint, ApplicationConfig.ActiveDomain, ApplicationConfig.ActiveUser.id)), method, (HTTPRequest req, HTTPResponse res) =>
        {
            if (res == null)
            {
                deferred.Reject();
            }
            else if (res.IsSuccess)
            {
                List<Collaborator> proj = JsonConvert.DeserializeObject<List<Collaborator>>(res.DataAsText);
                deferred.Resolve(proj);
            }

            else
            {
                deferred.Reject(res.DataAsText);
            }
        });
        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        var serializedJson = JsonConvert.SerializeObject(ApplicationConfig.ActiveUser);
        request.RawData = System.Text.Encoding.UTF8.GetBytes(serializedJson);
        request.Send();

        return deferred.Promise;
    }
    public static Promise<Project> GetProject(string projectId)
    {
        Deferred<Project> deferred = new Deferred<Project>();
        // The path carries the domain and the project id as its last two segments, with no server
        // endpoint prefix.
        var resourceURL = $"ProjectManagment/" + ApplicationConfig.ActiveDomain + "/" + projectId;
        NetworkManager.Instance.WebRequestGet<Project>(resourceURL).Then((res) =>
        {
            // A null result from a request that did not fail still rejects, with the fixed reason
            // "fail".
            if (res != null)
            {
                deferred.Resolve(res);
            }
            else
            {
                deferred.Reject("fail");
            }
        }).Fail((err) =>
        {
            // The failure value is cast to UnityWebRequest so the reason can combine its status
            // code, error text and response body into one string.
            UnityWebRequest errResult = (UnityWebRequest)err;
            deferred.Reject($"Fail {errResult.responseCode}, {errResult.error}, {errResult.downloadHandler.text}");
        });
        return deferred.Promise;
    }

    /// <summary>
    /// Deletion is requested with a GET on a Delete route that names the project in its path; no
    /// body is sent, and success resolves with the server's reply text unchanged.
    /// </summary>
    public static Promise<string> DeleteProject(string projectID)
    {
        Deferred<string> deferred = new Deferred<string>();

        HTTPMethods method = HTTPMethods.Get;
        HTTPRequest request = new HTTPRequest(new Uri(String.Format("{0}/ProjectManagment/{1}/{2}/Delete", ApplicationConfig.ServerEndPoint, ApplicationConfig.ActiveDomain, projectID)), method, (HTTPRequest req, HTTPResponse res) =>
        {
            if (res == null)
            {
                deferred.Reject();
            }
            else if (res.IsSuccess)
            {
                deferred.Resolve(res.DataAsText);
            }
            else
            {
                deferred.Reject(res.DataAsText);
            }
        });

        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());

        request.Send();

        return deferred.Promise;
    }

    /// <summary>
    /// Sends the collaborator as JSON in a PUT to the active project's UpdateCollaborator route and
    /// resolves with the collaborator the server returns.
    /// </summary>
    public static Promise<Collaborator> UpdateCollaborator(Collaborator projectInfo)
    {
        Deferred<Collaborator> deferred = new Deferred<Collaborator>();

        HTTPMethods method = HTTPMethods.Put;
        // The project in the route comes from ApplicationConfig.ActiveProject, not from the
        // argument, so the active project must be set before calling.
        HTTPRequest request = new HTTPRequest(new Uri(String.Format("{0}/ProjectManagment/{1}/{2}/UpdateCollaborator", ApplicationConfig.ServerEndPoint, ApplicationConfig.ActiveDomain, ApplicationConfig.ActiveProject.ProjectIdentifier)), method, (HTTPRequest req, HTTPResponse res) =>
        {
            if (res.IsSuccess)
            {
                Collaborator proj = JsonConvert.DeserializeObject<Collaborator>(res.DataAsText);
                deferred.Resolve(proj);
            }
            else
            {
                deferred.Reject(res.DataAsText);
            }
        });

        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        var serializedJson = JsonConvert.SerializeObject(projectInfo);
        request.RawData = System.Text.Encoding.UTF8.GetBytes(serializedJson);
        request.Send();

        return deferred.Promise;
    }

    /// <summary>
    /// Removes a user from the active project with a GET whose path ends in the project id, the
    /// user id and DeleteCollaborator; success resolves with the reply text.
    /// </summary>
    public static Promise<string> DeleteCollaborator(string userId)
    {
        Deferred<string> deferred = new Deferred<string>();

        HTTPMethods method = HTTPMethods.Get;
        HTTPRequest request = new HTTPRequest(new Uri(String.Format("{0}/ProjectManagment/{1}/{2}/{3}/DeleteCollaborator", ApplicationConfig.ServerEndPoint, ApplicationConfig.ActiveDomain, ApplicationConfig.ActiveProject.ProjectIdentifier, userId)), method, (HTTPRequest req, HTTPResponse res) =>
        {
            if (res.IsSuccess)
            {
                deferred.Resolve(res.DataAsText);
            }
            else
            {
                deferred.Reject(res.DataAsText);
            }
        });

        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());

        request.Send();

        return deferred.Promise;
    }

    /// <summary>
    /// Reads the active project's collaborators and resolves with them as a list; a missing
    /// response or a failure status rejects in the same way as UpdateProject.
    /// </summary>
    public static Promise<List<Collaborator>> GetProjectCollaborators()
    {
        Deferred<List<Collaborator>> deferred = new Deferred<List<Collaborator>>();

        HTTPMethods method = HTTPMethods.Get;
        HTTPRequest request = new HTTPRequest(new Uri(String.Format("{0}/ProjectManagment/{1}/{2}/GetProjectCollborators", ApplicationConfig.ServerEndPoint, ApplicationConfig.ActiveDomain, ApplicationConfig.ActiveProject.ProjectIdentifier)), method, (HTTPRequest req, HTTPResponse res) =>
        {
            if (res == null)
            {
                deferred.Reject();
            }
            else if (res.IsSuccess)
            {
                List<Collaborator> userList = JsonConvert.DeserializeObject<List<Collaborator>>(res.DataAsText);
                deferred.Resolve(userList);
            }
            else
            {
                deferred.Reject(res.DataAsText);
            }
        });

        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());

        request.Send();

        return deferred.Promise;
    }

    /// <summary>
    /// Uses the active project's identifier; with no active project the null-conditional passes
    /// null, which the overload's string interpolation turns into an empty path segment.
    /// </summary>
    public static Promise<string> GetAllFolders()
    {
        return GetAllFolders(ApplicationConfig.ActiveProject?.ProjectIdentifier);
    }

    public static Promise<string> GetAllFolders(string projectIdentifier)
    {
        Deferred<string> deferred = new Deferred<string>();
        // The full URL is passed to GenerateUnityWebRequest, and the deferred goes to
        // ProcessUnityWebRequest, which is the only code here that settles it.
        var resourceURL = $"{ApplicationConfig.ServerEndPoint}/ProjectManagment/{ApplicationConfig.ActiveDomain}/{projectIdentifier}/GetAllFolders";
        Debug.Log(resourceURL);
        UnityWebRequest request = SELVEVIK.NetworkManager.NetworkManager.GenerateUnityWebRequest(resourceURL);
        NetworkManager.Instance.ProcessUnityWebRequest(request, deferred);
        return deferred.Promise;
    }


    /// <summary>
    /// PUTs the folder as JSON to the active project's UpdateFolder route and resolves with the
    /// folder parsed from the reply.
    /// </summary>
    public static Promise<Folder> UpdateFolder(Folder folderInfo)
    {
        Deferred<Folder> deferred = new Deferred<Folder>();

        HTTPMethods method = HTTPMethods.Put;
        HTTPRequest request = new HTTPRequest(new Uri(String.Format("{0}/ProjectManagment/{1}/{2}/UpdateFolder", ApplicationConfig.ServerEndPoint, ApplicationConfig.ActiveDomain, ApplicationConfig.ActiveProject.ProjectIdentifier)), method, (HTTPRequest req, HTTPResponse res) =>
        {
            if (res.IsSuccess)
            {
                Folder folder = JsonConvert.DeserializeObject<Folder>(res.DataAsText);
                deferred.Resolve(folder);
            }
            else
            {
                deferred.Reject(res.DataAsText);
            }
        });

        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        var serializedJson = JsonConvert.SerializeObject(folderInfo);
        request.RawData = System.Text.Encoding.UTF8.GetBytes(serializedJson);
        request.Send();

        return deferred.Promise;
    }

    /// <summary>
    /// Puts folderInfo.FolderIdentifier and newFolderName as the last two path segments of the
    /// changeFolderParent route, which has no project id, and also sends the whole folder as the
    /// JSON body; resolves with the folder the server returns.
    /// </summary>
    public static Promise<Folder> changeFolderParent(Folder folderInfo, string newFolderName)
    {
        Deferred<Folder> deferred = new Deferred<Folder>();

        HTTPMethods method = HTTPMethods.Put;
        HTTPRequest request = new HTTPRequest(new Uri(String.Format("{0}/ProjectManagment/{1}/changeFolderParent/{2}/{3}", ApplicationConfig.ServerEndPoint, ApplicationConfig.ActiveDomain, folderInfo.FolderIdentifier, newFolderName)), method, (HTTPRequest req, HTTPResponse res) =>
        {
            if (res.IsSuccess)
            {
                Folder folder = JsonConvert.DeserializeObject<Folder>(res.DataAsText);
                deferred.Resolve(folder);
            }
            else
            {
                deferred.Reject(res.DataAsText);
            }
        });

        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        var serializedJson = JsonConvert.SerializeObject(folderInfo);
        request.RawData = System.Text.Encoding.UTF8.GetBytes(serializedJson);
        request.Send();

        return deferred.Promise;
    }


    /// <summary>
    /// Same request shape as changeFolderParent but on the RenameFolder route: folder id and new
    /// name in the path, folder JSON in the body.
    /// </summary>
    public static Promise<Folder> RenameFolder(Folder folderInfo, string newFolderName)
    {
        Deferred<Folder> deferred = new Deferred<Folder>();

        HTTPMethods method = HTTPMethods.Put;
        HTTPRequest request = new HTTPRequest(new Uri(String.Format("{0}/ProjectManagment/{1}/RenameFolder/{2}/{3}", ApplicationConfig.ServerEndPoint, ApplicationConfig.ActiveDomain, folderInfo.FolderIdentifier, newFolderName)), method, (HTTPRequest req, HTTPResponse res) =>
        {
            if (res.IsSuccess)
            {
                Folder folder = JsonConvert.DeserializeObject<Folder>(res.DataAsText);
                deferred.Resolve(folder);
            }
            else
            {
                deferred.Reject(res.DataAsText);
            }
        });

        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        var serializedJson = JsonConvert.SerializeObject(folderInfo);
        request.RawData = System.Text.Encoding.UTF8.GetBytes(serializedJson);
        request.Send();

        return deferred.Promise;
    }

    /// <summary>
    /// Deletes by folder id alone with a GET; the route carries the domain but no project, and
    /// success resolves with the reply text.
    /// </summary>
    public static Promise<string> DeleteFolder(string folderId)
    {
        Deferred<string> deferred = new Deferred<string>();

        HTTPMethods method = HTTPMethods.Get;
        HTTPRequest request = new HTTPRequest(new Uri(String.Format("{0}/ProjectManagment/{1}/DeleteFolder/{2}", ApplicationConfig.ServerEndPoint, ApplicationConfig.ActiveDomain, folderId)), method, (HTTPRequest req, HTTPResponse res) =>
        {
            if (res.IsSuccess)
            {
                deferred.Resolve(res.DataAsText);
            }
            else
            {
                deferred.Reject(res.DataAsText);
            }
        });

        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());

        request.Send();

        return deferred.Promise;
    }

    /// <summary>
    /// Finds the procedures whose identifiers are in procedureIdList by searching the projects from
    /// GetAllProjects one after another. The caller's procedureIdList is modified, because ids are
    /// removed from it as they are found.
    /// </summary>
    public static Promise<List<Procedure>> GetLocalProcedures(List<string> procedureIdList)
    {
        Deferred<List<Procedure>> deferred = new Deferred<List<Procedure>>();

        // Shared accumulator passed through every recursive CheckProcedures call and resolved as
        // the result once no projects remain.
        List<Procedure> procedureList = new List<Procedure>();

        // A rejected project listing is forwarded, so this promise then rejects with the same reason.
        GetAllProjects().Then((List<Project> projects) => CheckProcedures(procedureIdList, deferred, procedureList, projects))
            .Fail((err) => deferred.Reject(err));

        return deferred.Promise;
    }

    /// <summary>
    /// Handles projects[0], then removes it from the list and calls itself on the rest, so each
    /// step waits for one server fetch and the list shrinks by one. Ids found in one project are
    /// removed from procedureIdList, so later projects cannot add them again. Example: ids [a, b],
    /// the first project has a, the second has a and b; the result is a from the first and b from
    /// the second. Ids found nowhere are simply absent from the result.
    /// </summary>
    private static void CheckProcedures(List<string> procedureIdList, Deferred<List<Procedure>> deferred, List<Procedure> procedureList, List<Project> projects)
    {
        UnityEngine.Debug.Log("Get Procedures");
        // Base case, reached once every project has been checked or when GetAllProjects returned
        // an empty list, as when offline with no cache.
        if (projects.Count == 0)
        {
            deferred.Resolve(procedureList);
            return;
        }
        NetworkManager.GetAllProcedures(projects[0].ProjectIdentifier).Then((List<Procedure> serverProcedures) => {
            List<string> proceduresToStopCheckFor = new List<string>();
            serverProcedures.ForEach(serverProcedure => {
                procedureIdList.ForEach(procedureIdentifier => {
                    if (serverProcedure.ProcedureIdentifier.Equals(procedureIdentifier))
                    {
                        procedureList.Add(serverProcedure);
                        proceduresToStopCheckFor.Add(procedureIdentifier);
                    }
                });
            });
            // Removal waits until both loops finish, so procedureIdList is not changed while it is
            // being iterated.
            proceduresToStopCheckFor.ForEach(procedureIdentifier => procedureIdList.Remove(procedureIdentifier));
            projects.Remove(projects[0]);
            CheckProcedures(procedureIdList, deferred, procedureList, projects);
        });
    }
}
