/*
 * Wraps project, collaborator and folder calls under the server's ProjectManagment route in
 * uPromise promises. Each method builds a BestHTTP request from ApplicationConfig's endpoint and
 * active workspace, and for some calls also the active user or active project. It attaches the
 * token header when one is set plus a platform header, and for PUT and POST calls sets a UTF-8
 * JSON body. It then sends the request and returns a Deferred's promise that the response callback
 * settles. The rejection payload differs by method: the HTTPResponse object, its body text, or no
 * reason at all. The class derives from MonoBehaviour, but every member is static and holds no
 * instance state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using Newtonsoft.Json;
using SELVEVIK.Data;
using SELVEVIK.Static;
using uPromise;
using UnityEngine;
using Collaborator = SELVEVIK.Data.Collaborator;
using Debug = UnityEngine.Debug;
using Project = SELVEVIK.Data.Project;

namespace SELVEVIK.NetworkManager {
    public class ProjectNetworkManager : MonoBehaviour {
        /// <summary>
        /// Posts the active user as JSON to fetch the project list. A body that fails to
        /// deserialize is logged together with the raw text, then rejected with the HTTPResponse
        /// itself, so callers get the response object rather than a string.
        /// </summary>
        public static Promise<List<Project>> GetAllProjects() {
            var deferred = new Deferred<List<Project>>();
            var req = new HTTPRequest(
                new Uri($"{ApplicationConfig.ServerEndPoint}/ProjectManagment/{ApplicationConfig.ActiveWorkspace}/GetAllProjects"),
                HTTPMethods.Post,
                (req, res) => {
                    // Both failure branches reject with the same HTTPResponse, so callers see the
                    // same reason type whether the status was bad or the parse failed.
                    if (res.IsSuccess) {
                        try {
                            var options = JsonConvert.DeserializeObject<List<Project>>(res.DataAsText);
                            deferred.Resolve(options);
                        }
                        catch (Exception e) {
                            UnityEngine.Debug.LogError(e.Message);
                            UnityEngine.Debug.LogError(res.DataAsText);
                            deferred.Reject(res);
                        }
                    }
                    else {
                        deferred.Reject(res);
                    }
                });
            req.SetHeader("Content-Type", "application/json");
            if ( ! string.IsNullOrEmpty(ApplicationConfig.ApplicationToken)) {
                req.AddHeader("token", ApplicationConfig.ApplicationToken);
            }

            req.AddHeader("platform", NetworkManager.GetOperationSystem());
            var info = JsonConvert.SerializeObject(ApplicationConfig.ActiveUser);
            req.RawData = Encoding.UTF8.GetBytes(info);
            req.Send();
            return deferred.Promise;
        }

        /// <summary>
        /// The active user's id goes into the URL and the whole user is also sent as the body, so
        /// ApplicationConfig.ActiveUser must be set before calling.
        /// </summary>
        public static Promise<List<Collaborator>> GetUserCollaboratorProjects() {
            var deferred = new Deferred<List<Collaborator>>();
            var req = new HTTPRequest(
                new Uri(
                    $"{ApplicationConfig.ServerEndPoint}/ProjectManagment/{ApplicationConfig.ActiveWorkspace}/{ApplicationConfig.ActiveUser.id}/GetUserCollaboratorProjects"),
                HTTPMethods.Post,
                (req, res) => {
                    if (res.IsSuccess) {
                        var options = JsonConvert.DeserializeObject<List<Collaborator>>(res.DataAsText);
                        deferred.Resolve(options);
                    } else {
                        deferred.Reject(res.DataAsText);
                    }
                });
            req.SetHeader("Content-Type", "application/json");
            if ( ! string.IsNullOrEmpty(ApplicationConfig.ApplicationToken)) {
                req.AddHeader("token", ApplicationConfig.ApplicationToken);
            }

            req.AddHeader("platform", NetworkManager.GetOperationSystem());
            var info = JsonConvert.SerializeObject(ApplicationConfig.ActiveUser);
            req.RawData = Encoding.UTF8.GetBytes(info);
            // Logs the serialized user that is about to be posted.
            Debug.Log(info);
            req.Send();
            return deferred.Promise;
        }

        /// <summary>
        /// Fetches one project by id with a GET and resolves with the parsed Project. Both a bad
        /// status and a parse error reject with no reason, so callers cannot tell the two apart.
        /// </summary>
        public static Promise<Project> GetProject(string projectId) {
            var deferred = new Deferred<Project>();
            var req = new HTTPRequest(
                new Uri($"{ApplicationConfig.ServerEndPoint}/ProjectManagment/{ApplicationConfig.ActiveWorkspace}/get-project-by/{projectId}"),
                HTTPMethods.Get,
                (req, res) => {
                    // The try covers the status check as well as the parse, so an exception thrown
                    // in the callback still settles the promise instead of leaving it pending.
                    try {
                        if (res.IsSuccess) {
                            var options = JsonConvert.DeserializeObject<Project>(res.DataAsText);
                            deferred.Resolve(options);
                        } else {
                            deferred.Reject();
                        }
                    }
                    catch {
                        deferred.Reject();
                    }
                });
            req.SetHeader("Content-Type", "application/json");
            if ( ! string.IsNullOrEmpty(ApplicationConfig.ApplicationToken)) {
                req.AddHeader("token", ApplicationConfig.ApplicationToken);
            }

            req.AddHeader("platform", NetworkManager.GetOperationSystem());
            req.Send();
            return deferred.Promise;
        }

        /// <summary>
        /// PUTs the collaborator as JSON under the active project and resolves with the
        /// Collaborator parsed from the reply. ActiveProject must be non-null because its
        /// identifier is read for the URL.
        /// </summary>
        public static Promise<Collaborator> UpdateCollaborator(Collaborator projectInfo) {
            var deferred = new Deferred<Collaborator>();
            var req = new HTTPRequest(
                new Uri($"{ApplicationConfig.ServerEndPoint}/ProjectManagment/{ApplicationConfig.ActiveWorkspace}/{ApplicationConfig.ActiveProject.ProjectIdentifier}/UpdateCollaborator"),
                HTTPMethods.Put,
                (req, res) => {
                    if (res.IsSuccess) {
                        var options = JsonConvert.DeserializeObject<Collaborator>(res.DataAsText);
                        deferred.Resolve(options);
                    } else {
                        deferred.Reject(res.DataAsText);
                    }
                });
            req.SetHeader("Content-Type", "application/json");
            if ( ! string.IsNullOrEmpty(ApplicationConfig.ApplicationToken)) {
                req.AddHeader("token", ApplicationConfig.ApplicationToken);
            }
            req.AddHeader("platform", NetworkManager.GetOperationSystem());
            var info = JsonConvert.SerializeObject(projectInfo);
            req.RawData = Encoding.UTF8.GetBytes(info);
            req.Send();
            return deferred.Promise;
        }

        /// <summary>
        /// Removes a user from the active project with a GET and resolves with the raw response
        /// text.
        /// </summary>
        public static Promise<string> DeleteCollaborator(string userId) {
            var deferred = new Deferred<string>();
            var req = new HTTPRequest(
                new Uri(
                    $"{ApplicationConfig.ServerEndPoint}/ProjectManagment/{ApplicationConfig.ActiveWorkspace}/{ApplicationConfig.ActiveProject.ProjectIdentifier}/{userId}/DeleteCollaborator"),
                HTTPMethods.Get,
                (req, res) => {
                    if (res.IsSuccess) {
                        deferred.Resolve(res.DataAsText);
                    } else {
                        deferred.Reject(res.DataAsText);
                    }
                });
            req.SetHeader("Content-Type", "application/json");
            if ( ! string.IsNullOrEmpty(ApplicationConfig.ApplicationToken)) {
                req.AddHeader("token", ApplicationConfig.ApplicationToken);
            }

            req.AddHeader("platform", NetworkManager.GetOperationSystem());
            req.Send();
            return deferred.Promise;
        }

        /// <summary>
        /// Uses the null-conditional operator, so with no active project the identifier is null and
        /// interpolates as empty. The URL then ends ".../{workspace}//GetAllFolders" instead of
        /// throwing here.
        /// </summary>
        public static Promise<List<Folder>> GetAllFolders() {
            return GetAllFolders(ApplicationConfig.ActiveProject?.ProjectIdentifier);
        }
        /// <summary>
        /// Overload that takes the project identifier explicitly; the parameterless form forwards
        /// here with the active project's identifier.
        /// </summary>
        public static Promise<List<Folder>> GetAllFolders(string projectIdentifier) {
            var deferred = new Deferred<List<Folder>>();
            var req = new HTTPRequest(
                new Uri(
                    $"{ApplicationConfig.ServerEndPoint}/ProjectManagment/{ApplicationConfig.ActiveWorkspace}/{projectIdentifier}/GetAllFolders"),
                HTTPMethods.Get,
                (req, res) => {
                    try {
                        // Logs the outcome before branching; for example, a 404 prints "SUCC:
                        // False  404".
                        Debug.Log($"SUCC: {res.IsSuccess}  {res.StatusCode}");
                        if (res.IsSuccess) {
                            deferred.Resolve(JsonConvert.DeserializeObject<List<Folder>>(res.DataAsText));
                        } else {
                            // Throwing sends a bad status into the same catch as a parse failure,
                            // so both reject with no reason.
                            throw new Exception();
                        }
                    }
                    catch (Exception) {
                        deferred.Reject();
                    }
                });
            if ( ! string.IsNullOrEmpty(ApplicationConfig.ApplicationToken)) {
                req.AddHeader("token", ApplicationConfig.ApplicationToken);
            }
            req.AddHeader("platform", NetworkManager.GetOperationSystem());
            req.Send();
            return deferred.Promise;
        }

        /// <summary>
        /// Puts both the folder's identifier and newFolderName into the URL path as given, and also
        /// sends the whole folder as the JSON body. Resolves with the Folder parsed from the reply.
        /// </summary>
        public static Promise<Folder> changeFolderParent(Folder folderInfo, string newFolderName) {
            var deferred = new Deferred<Folder>();
            var req = new HTTPRequest(
                new Uri(
                    $"{ApplicationConfig.ServerEndPoint}/ProjectManagment/{ApplicationConfig.ActiveWorkspace}/changeFolderParent/{folderInfo.FolderIdentifier}/{newFolderName}"),
                HTTPMethods.Put,
                (req, res) => {
                    if (res.IsSuccess) {
                        var options = JsonConvert.DeserializeObject<Folder>(res.DataAsText);
                        deferred.Resolve(options);
                    } else {
                        deferred.Reject(res.DataAsText);
                    }
                });
            req.SetHeader("Content-Type", "application/json");
            if ( ! string.IsNullOrEmpty(ApplicationConfig.ApplicationToken)) {
                req.AddHeader("token", ApplicationConfig.ApplicationToken);
            }
            req.AddHeader("platform", NetworkManager.GetOperationSystem());
            var info = JsonConvert.SerializeObject(folderInfo);
            req.RawData = Encoding.UTF8.GetBytes(info);
            req.Send();
            return deferred.Promise;
        }

        /// <summary>
        /// Same request shape as changeFolderParent but on the RenameFolder route: identifier and
        /// new name go in the path and the folder goes in the body.
        /// </summary>
        public static Promise<Folder> RenameFolder(Folder folderInfo, string newFolderName) {
            var deferred = new Deferred<Folder>();
            var req = new HTTPRequest(
                new Uri(
                    $"{ApplicationConfig.ServerEndPoint}/ProjectManagment/{ApplicationConfig.ActiveWorkspace}/RenameFolder/{folderInfo.FolderIdentifier}/{newFolderName}"),
                HTTPMethods.Put,
                (req, res) => {
                    if (res.IsSuccess) {
                        var options = JsonConvert.DeserializeObject<Folder>(res.DataAsText);
                        deferred.Resolve(options);
                    } else {
                        deferred.Reject(res.DataAsText);
                    }
                });
            req.SetHeader("Content-Type", "application/json");
            if ( ! string.IsNullOrEmpty(ApplicationConfig.ApplicationToken)) {
                req.AddHeader("token", ApplicationConfig.ApplicationToken);
            }
            req.AddHeader("platform", NetworkManager.GetOperationSystem());
            var info = JsonConvert.SerializeObject(folderInfo);
            req.RawData = Encoding.UTF8.GetBytes(info);
            req.Send();
            return deferred.Promise;
        }

        /// <summary>
        /// Deletes a folder with a GET carrying its id in the path, and resolves with the raw
        /// response text.
        /// </summary>
        public static Promise<string> DeleteFolder(string folderId) {
            var deferred = new Deferred<string>();
            var req = new HTTPRequest(
                new Uri($"{ApplicationConfig.ServerEndPoint}/ProjectManagment/{ApplicationConfig.ActiveWorkspace}/DeleteFolder/{folderId}"),
                HTTPMethods.Get,
                (req, res) => {
                    if (res.IsSuccess) {
                        deferred.Resolve(res.DataAsText);
                    } else {
                        deferred.Reject(res.DataAsText);
                    }
                });
            req.SetHeader("Content-Type", "application/json");
            if ( ! string.IsNullOrEmpty(ApplicationConfig.ApplicationToken)) {
                req.AddHeader("token", ApplicationConfig.ApplicationToken);
            }
            req.AddHeader("platform", NetworkManager.GetOperationSystem());
            req.Send();
            return deferred.Promise;
        }
    }
}
