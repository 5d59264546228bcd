/*
 * Static helpers that call a task-management server over BestHTTP and return results through
 * uPromise deferreds, plus an image loader with a shared in-memory cache. The task and procedure
 * methods build a URL from ApplicationConfig's endpoint and domain, sometimes with the active user
 * id or a task identifier, and hand the request to Send. Send attaches an optional UTF-8 JSON body
 * and the token and platform headers before sending. Most callbacks check for a null response
 * first, then a non-success status, then parse the body with Newtonsoft.Json, and resolve or
 * reject the deferred; failures raise a toast when ErrorPopups is set. GetImageFromServer keeps
 * one ImageEntry per file id in ImageCaching.Cache, so concurrent requests for the same image wait
 * on a single load, and it reads and writes a local copy through UnifiedIO.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using BestHTTP;
using Newtonsoft.Json;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.NetworkManager;
using SELVEVIK.Tools;
using uPromise;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using SELVEVIK.Static;

public class TasksNetworkManager : MonoBehaviour
{
    [Serializable]
    public class TaskDataUpdateFinished
    {
        public string TaskDataIdentifier;
        public bool IsCompleted;
        public DateTime LastUpdated;
    }

    /// <summary>
    /// Default values make unset fields serialize as empty lists, empty strings and
    /// DateTime.MinValue rather than null.
    /// </summary>
    [Serializable]
    public class TaskCreate
    {
        public string TaskDataIdentifier;
        public AppUser CreatedBy;
        public bool IsCompleted;
        public List<AppUser> AssignedTo = new List<AppUser>();
        public DateTime DueDate = DateTime.MinValue;
        public string HeadLine = "";
        public string TaskBody = "";
        public List<SELVEVIK.Data.Procedure> AttachedProcedures = new List<SELVEVIK.Data.Procedure>();

        public List<TaskComment> AttachedComments =
            new List<TaskComment>();
    }

    /// <summary>
    /// assignToMe picks the last URL segment: true asks for tasks assigned to the active user,
    /// false for tasks that user created. The promise resolves with the parsed list; it rejects
    /// with "fail" when there is no response, and with the response body on an error status or a
    /// parse exception.
    /// </summary>
    public static Promise<List<TaskData>> GetTasksAssignedToActiveUser(bool assignToMe)
    {
        var deff = new Deferred<List<TaskData>>();
        var userType = assignToMe ? "GetTasksAssignedToUser" : "GetTasksCreatedByUser";
        Send(new HTTPRequest(
            new Uri(
                $"{ApplicationConfig.ServerEndPoint}/TaskManagement/{ApplicationConfig.ActiveDomain}/{ApplicationConfig.ActiveUser.id}/{userType}"),
            HTTPMethods.Get, (req, res) =>
            {
                // A null response carries no body to report, so a fixed reason string is used
                // instead.
                if (res == null)
                {
                    deff.Reject("fail");
                    return;
                }

                try
                {
                    if (!res.IsSuccess)
                    {
                        if (ApplicationConfig.ErrorPopups)
                            MaterialUI.ToastManager.Show(
                                "Received err: " + res.StatusCode + " | " + res.Message + " | " + res.DataAsText, null);
                        Debug.LogError(res.Message);
                        deff.Reject(res.DataAsText);
                        return;
                    }

                    if (TaskListController.Instance.DebugMode)
                        Debug.Log("tasks:" + res.DataAsText);
                    // This parse uses default settings, so a malformed body throws and the catch
                    // below turns it into a rejection, unlike the lenient parse in
                    // GetRelevantTasks.
                    var tasks = JsonConvert.DeserializeObject<List<TaskData>>(res.DataAsText);

                    if (tasks == null)
                    {
                        deff.Reject(res.DataAsText);
                    }

                    deff.Resolve(tasks);
                }
                catch (Exception e)
                {
                    if (ApplicationConfig.ErrorPopups)
                        MaterialUI.ToastManager.Show("Ex: " + e.Message, null);
                    Debug.LogError(e.Message);
                    // res cannot be null here, because the null case returned before the try.
                    deff.Reject(res.DataAsText);
                }
            }));
        return deff.Promise;
    }

        /// <summary>
        /// Fetches the active user's tasks from the GetTasks route, with the same outcomes as
        /// GetTasksAssignedToActiveUser but a lenient parse.
        /// </summary>
        public static Promise<List<TaskData>> GetRelevantTasks()
        {
            var deff = new Deferred<List<TaskData>>();
            
            Send(new HTTPRequest(
                new Uri(
                    $"{ApplicationConfig.ServerEndPoint}/TaskManagement/{ApplicationConfig.ActiveDomain}/{ApplicationConfig.ActiveUser.id}/GetTasks"),
                HTTPMethods.Get, (req, res) =>
                {
                    if (res == null)
                    {
                        deff.Reject("fail");
                        return;
                    }

                    try
                    {
                        if (!res.IsSuccess)
                        {
                            if (ApplicationConfig.ErrorPopups)
                                MaterialUI.ToastManager.Show(
                                    "Received err: " + res.StatusCode + " | " + res.Message + " | " + res.DataAsText, null);
                            Debug.LogError(res.Message);
                            deff.Reject(res.DataAsText);
                            return;
                        }

                        if (TaskListController.Instance.DebugMode)
                            Debug.Log("tasks:" + res.DataAsText);
                        // DateTime cannot hold year 0, so every occurrence of 0000-12-31 in the
                        // body is rewritten to year 1 before parsing. For example,
                        // "0000-12-31T00:00:00" becomes " 0001-12-31T00:00:00", including the
                        // leading space. This is a plain text replace, so it also changes that
                        // sequence anywhere else in the body.
                        var tasks = JsonConvert.DeserializeObject<List<TaskData>>(res.DataAsText.Replace("0000-12-31", " 0001-12-31"), new JsonSerializerSettings()
                        {
                            Error = delegate (object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
                            {
                                // Marking each error as handled makes the serializer skip the
                                // value it could not read instead of throwing, so one bad field
                                // leaves a default rather than failing the whole list.
                                args.ErrorContext.Handled = true;
                            }
                        });

                        if (tasks == null)
                        {
                            deff.Reject(res.DataAsText);
                        }

                        deff.Resolve(tasks);
                    }
                    catch (Exception e)
                    {
                        if (ApplicationConfig.ErrorPopups)
                            MaterialUI.ToastManager.Show("Ex: " + e.Message, null);
                        Debug.LogError(e.Message);
                        deff.Reject(res.DataAsText);
                    }
                }));
            return deff.Promise;
        }
        
    /// <summary>
    /// Refreshes one task by its identifier. With no response the promise resolves with the
    /// caller's oldTask unchanged, so an offline caller keeps its local copy; every other outcome
    /// is decided by ReceiveTask.
    /// </summary>
    public static Promise<TaskData> GetTask(TaskData oldTask)
    {
        var deff = new Deferred<TaskData>();
        Send(new HTTPRequest(
            new Uri(
                $"{ApplicationConfig.ServerEndPoint}/TaskManagement/{ApplicationConfig.ActiveDomain}/{oldTask.TaskDataIdentifier}/GetTask/"),
            HTTPMethods.Get, (req, res) =>
            {
                ReceiveTask(deff, res, () =>
                {
                    deff.Resolve(oldTask);
                });
            }));
        return deff.Promise;
    }

    /// <summary>
    /// Sends the comment inside a TaskCommentWrapper as the PUT body and resolves with the comment
    /// list the server returns, not just the new comment.
    /// </summary>
    public static Promise<List<TaskComment>> AddComment(TaskData oldTask, TaskComment comment)
    {
        var deff = new Deferred<List<TaskComment>>();
        var commentWraper = new TaskCommentWrapper();
        commentWraper.newComment = comment;
        var uri = string.Format("{0}/TaskManagement/{1}/{2}/AddComment/", ApplicationConfig.ServerEndPoint, ApplicationConfig.ActiveDomain, oldTask.TaskDataIdentifier);
        var jsonStr = JsonConvert.SerializeObject(commentWraper);
        Send(new HTTPRequest(new Uri(uri),HTTPMethods.Put, (req, res) =>
        {
            if (res == null)
            {
                deff.Reject("fail");
                return;
            }

            try
            {
                if (!res.IsSuccess)
                {
                    if (ApplicationConfig.ErrorPopups)
                        MaterialUI.ToastManager.Show(
                            "Received err: " + res.StatusCode + " | " + res.Message + " | " + res.DataAsText, null);
                    Debug.LogError(res.Message);
                    deff.Reject(res.DataAsText);
                    return;
                }

                // DateTimeZoneHandling.Local converts the parsed comment timestamps to the
                // device's local time zone.
                var comments = JsonConvert.DeserializeObject<List<TaskComment>>(res.DataAsText, new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                });

                if (comments == null)
                {
                    deff.Reject(res.DataAsText);
                }
                deff.Resolve(comments);
            }
            catch (Exception e)
            {
                if (ApplicationConfig.ErrorPopups)
                    MaterialUI.ToastManager.Show("Ex: " + e.Message, null);
                Debug.LogError(e.Message);
                deff.Reject(res.DataAsText);
            }
        }), jsonStr);

        return deff.Promise;
    }

    /// <summary>
    /// Posts to a toggle route; the server flips the status, and the response body is never parsed.
    /// </summary>
    public static Promise<TaskData> UpdateFinished(TaskData oldTask, bool isFinished)
    {
        var deff = new Deferred<TaskData>();
        Send(new HTTPRequest(
            new Uri(ApplicationConfig.ServerEndPoint + "/TaskManagement/" + ApplicationConfig.ActiveDomain + "/" +
                    oldTask.TaskDataIdentifier + "/toggle-task-status/"), HTTPMethods.Post, (req, res) =>
            {
                if (res == null)
                {
                    deff.Reject("fail");
                    return;
                }

                try
                {
                    if (!res.IsSuccess)
                    {
                        // A "deleted" body, matched without regard to case, marks the local task
                        // as deleted; the promise is still rejected with that body.
                        if (res.DataAsText.ToLower() == "deleted")
                        {
                            oldTask.IsDeleted = true;
                        }
                        if (ApplicationConfig.ErrorPopups)
                            MaterialUI.ToastManager.Show(
                                "Received err: " + res.StatusCode + " | " + res.Message + " | " + res.DataAsText, null);
                        Debug.LogError(res.Message + " : " + res.DataAsText);
                        deff.Reject(res.DataAsText);
                        return;
                    }

                    // On success the local flag is flipped to mirror the server's toggle, so it
                    // only matches the server if both started in the same state.
                    oldTask.IsCompleted = !oldTask.IsCompleted;
                    deff.Resolve(oldTask);
                }
                catch (Exception e)
                {
                    if (ApplicationConfig.ErrorPopups)
                        MaterialUI.ToastManager.Show("Ex: " + e.Message, null);
                    Debug.LogError(e.Message);
                    deff.Reject(res.DataAsText);
                }
            }));
        return deff.Promise;
    }

    /// <summary>
    /// PUTs the whole task and resolves with the server's copy parsed from the response, not with
    /// the object that was passed in.
    /// </summary>
    public static Promise<TaskData> UpdateTask(TaskData oldTask)
    {
        var deff = new Deferred<TaskData>();
        var uri = string.Format("{0}/TaskManagement/{1}/UpdateTask/", ApplicationConfig.ServerEndPoint,
            ApplicationConfig.ActiveDomain);
        // The id list is rebuilt from the attached procedures before serializing, so the body
        // carries current ids. This changes the caller's task object, and procedures without an
        // identifier are left out.
        oldTask.AttachedProceduresIds = GetProceduresIds(oldTask.AttachedProcedures);
        var jsonBody = JsonConvert.SerializeObject(oldTask);
        Send(new HTTPRequest(new Uri(uri), HTTPMethods.Put, (req, res) =>
        {
            if (res != null)
            {
                if (res.IsSuccess)
                {
                    try
                    {
                        var remotUpdatedtask =
                            JsonConvert.DeserializeObject<TaskData>(res.DataAsText.Replace("0000-12-31", " 0001-12-31"));
                        deff.Resolve(remotUpdatedtask);
                    }
                    catch (Exception e)
                    {
                        if (ApplicationConfig.ErrorPopups)
                            MaterialUI.ToastManager.Show("Ex: " + e.Message, null);
                        Console.WriteLine(e);
                        // If a date still fails to parse, renaming every DueDate key to DueDate1
                        // stops that value from binding to a member named DueDate, and the parse
                        // is tried once more. Any other parse error rejects with the exception
                        // message.
                        if (e.Message.Contains("Could not convert string to DateTime"))
                        {
                            var remotUpdatedtask =
                                JsonConvert.DeserializeObject<TaskData>(res.DataAsText.Replace("DueDate","DueDate1"));
                            deff.Resolve(remotUpdatedtask);
                        }
                        else
                        {
                            deff.Reject(e.Message);
                        }
                    }
                }
                else
                {
                    Debug.LogError(res.DataAsText);
                    // Here the match is the exact-case "Deleted", unlike UpdateFinished; a deleted
                    // task gets no toast but is still rejected.
                    if (res.DataAsText == "Deleted")
                    {
                        oldTask.IsDeleted = true;
                    }
                    else
                    {
                        if (ApplicationConfig.ErrorPopups)
                            MaterialUI.ToastManager.Show(
                                "Received err: " + res.StatusCode + " | " + res.Message + " | " + res.DataAsText, null);
                    }

                    deff.Reject(res.DataAsText);
                    return;
                }
            }
            else
            {
                // A missing response shows its own toast and rejects with "no Res".
                if (ApplicationConfig.ErrorPopups)
                    MaterialUI.ToastManager.Show("No response from server", null);
                deff.Reject("no Res");
            }
        }), jsonBody);
        return deff.Promise;
    }

        /// <summary>
        /// Both a null response and a success status resolve, so a delete that gets no reply counts
        /// as done. Only a non-success status rejects, and it passes the body as the reason.
        /// </summary>
        public static Promise DeleteTask(string taskDataIdentifier)
        {
            var deff = new Deferred<TaskData>();
            Send(new HTTPRequest(
                new Uri(
                    $"{ApplicationConfig.ServerEndPoint}/TaskManagement/{ApplicationConfig.ActiveDomain}/{taskDataIdentifier}/delete/"),
                HTTPMethods.Delete, (req, res) =>
                {
                    if (res == null)
                    {
                        deff.Resolve();
                        return;
                    }

                    if (res.IsSuccess)
                    {
                        deff.Resolve();
                        return;
                    }

                    if (ApplicationConfig.ErrorPopups)
                        MaterialUI.ToastManager.Show(
                            "Received err: " + res.StatusCode + " | " + res.Message + " | " + res.DataAsText, null);
                    deff.Reject(res.DataAsText);
                }));
            return deff.Promise;
        }

        public static Promise<TaskData> CreateTask(TaskData taskData)
        {
            var deff = new Deferred<TaskData>();
            var taskCreate = new TaskCreate();
            
            taskCreate.TaskDataIdentifier = Guid.NewGuid().ToString();

            taskCreate.CreatedBy = taskData.CreatedBy;
            taskCreate.DueDate = taskData.DueDate ?? DateTime.MinValue;
            taskCreate.HeadLine = taskData.HeadLine;
            taskCreate.TaskBody = taskData.TaskBody;
            // IsDirty is set on the caller's object before serializing, so the posted JSON carries
            // the set value if that member is serialized.
            taskData.IsDirty = true;

            var uri = String.Format("{0}/TaskManagement/{1}/CreateTask/",
                ApplicationConfig.ServerEndPoint, ApplicationConfig.ActiveDomain);
            // The body is the passed TaskData serialized as it stands; on success the promise
            // resolves with the task parsed from the server's response.
            var jsonStr = JsonConvert.SerializeObject(taskData);
            Debug.Log(uri);
            Send(new HTTPRequest(new Uri(uri), HTTPMethods.Post, (req, res) =>
            {
                if (res != null)
                {
                    if (res.IsSuccess)
                    {
                        var tasks = JsonConvert.DeserializeObject<TaskData>(res.DataAsText);
                        deff.Resolve(tasks);
                        return;
                    }

                    if (ApplicationConfig.ErrorPopups)
                        MaterialUI.ToastManager.Show(
                            "Received err: " + res.StatusCode + " | " + res.Message + " | " + res.DataAsText, null);
                    Debug.Log(res.DataAsText);
                    deff.Reject(res.DataAsText);
                    return;
                }

                // A missing response rejects with no reason value.
                deff.Reject();
            }), jsonStr);
            return deff.Promise;
        }

    /// <summary>
    /// Collects identifiers in list order, skipping null or empty ones and keeping duplicates. For
    /// example, ids "a", "" and "a" give ["a", "a"]. An empty input gives an empty list, and a null
    /// input throws when the loop starts.
    /// </summary>
    public static List<string> GetProceduresIds(List<SELVEVIK.Data.Procedure> fromList)
    {
        var result = new List<string>();
        foreach (Procedure procedure in fromList)
            if (!string.IsNullOrEmpty(procedure.ProcedureIdentifier))
                result.Add(procedure.ProcedureIdentifier);

        return result;
    }
    
    /// <summary>
    /// Posts the id list as a JSON array and resolves with the published procedures. With no
    /// response it falls back to ProjectNetworkManager.GetLocalProcedures for the same ids, and
    /// only that call's resolve is forwarded.
    /// </summary>
    public static Promise<List<Procedure>> GetProcedures(List<string> proceduresList)
    {
        var deferred = new Deferred<List<Procedure>>();
        var proceduresListStr = JsonConvert.SerializeObject(proceduresList);
       
        Send(new HTTPRequest(
            new Uri(string.Format("{0}/ProcedureManagment/{1}/GetManyPublishedProcedures",
                ApplicationConfig.ServerEndPoint,
                ApplicationConfig.ActiveDomain)), HTTPMethods.Post, (req, res) =>
            {
                if (res == null)
                {
                    ProjectNetworkManager.GetLocalProcedures(proceduresList).Then(val =>
                    {
                        deferred.Resolve(val);
                    });
                    return;
                }
            
                if (TaskListController.Instance.DebugMode)
                    Debug.Log("Procedures: " + res.DataAsText);
                try
                {
                    if (res.IsSuccess)
                    {
                        var proceduresToReturn = JsonConvert.DeserializeObject<List<Procedure>>(res.DataAsText,
                            new JsonSerializerSettings
                            {
                                Error = delegate(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
                                {
                                    // As in GetRelevantTasks, entries that fail to parse are
                                    // skipped instead of failing the whole list.
                                    args.ErrorContext.Handled = true;
                                }
                            });

                        deferred.Resolve(proceduresToReturn);
                    }
                    else
                    {
                        if (ApplicationConfig.ErrorPopups)
                            MaterialUI.ToastManager.Show(
                                "Received err: " + res.StatusCode + " | " + res.Message + " | " + res.DataAsText, null);
                        // An error status rejects without a reason, while the catch below passes
                        // the body.
                        deferred.Reject();
                    }
                }
                catch (Exception e)
                {
                    if (ApplicationConfig.ErrorPopups)
                        MaterialUI.ToastManager.Show("Ex: " + e.Message, null);
                    Debug.LogError(e.Message + "XXXXXXXXXXXXXXXXXXX");
                    // On a parse failure the raw body is written to a persisted file built from
                    // "Issue" and "data", overwriting any earlier copy, and its path is logged.
                    File.WriteAllText(Functions.GetPersistedFilename("Issue", "data"), res.DataAsText);
                    Debug.Log(Functions.GetPersistedFilename("Issue", "data"));

                    deferred.Reject(res.DataAsText);
                }
            }), proceduresListStr);
        return deferred.Promise;
    }

    /// <summary>
    /// Loads a sprite for fileId, which is used as a URL, and passes it to returnedImage and to
    /// holder. A finished cache entry answers at once. An entry that is still loading only queues
    /// the callback. Otherwise the load starts from a local file named after the id's last segment,
    /// or from the network, and downloaded bytes are saved to that file. For an empty id,
    /// returnedImage is never invoked.
    /// </summary>
    public static void GetImageFromServer(string fileId, Image holder, Action<Sprite> returnedImage, int maxsize = 2048)
    {
        Deferred<Sprite> deffered = new Deferred<Sprite>();
        ImageEntry entry;
        ImageEntry baseEntry = null;
        if (!string.IsNullOrEmpty(fileId))
        {
            // Empty ids skip the lookup; they get an entry below, but it is never stored in the
            // cache or loaded.
            baseEntry = ImageCaching.GetImageFromCache(fileId);
        }
        if (baseEntry != null && baseEntry.isDoneLoading)
        {
            // For a finished entry, the holder is recorded on the entry, but its sprite is not
            // assigned; only returnedImage receives the sprite.
            returnedImage(baseEntry.SpriteRef);
            baseEntry.holders.Add(holder);
            return;
        }

        Uri uri = null;
        // If fileId does not parse as a URI, uri stays null and the exception is swallowed.
        try
        {
            uri = new Uri(fileId);
        }
        catch
        {
            deffered.Reject();
        }

        if (!string.IsNullOrEmpty(fileId) && ImageCaching.Cache.TryGetValue(fileId, out entry))
        {
            entry.holders.Add(holder);
            entry.OnDoneLoading.Add(returnedImage);
            // An existing entry that is not loading, for example after a failed load, falls
            // through and is loaded again, with this call's callback already queued.
            if (entry.IsLoading)
            {
                return;
            }
        }
        else
        {
            entry = new ImageEntry();

            entry.holders.Add(holder);
            // IsLoading is set before the load starts, so later calls for the same id only queue
            // their callbacks.
            entry.IsLoading = true;
            entry.OnDoneLoading.Add(returnedImage);
            if (!string.IsNullOrEmpty(fileId))
            {
                ImageCaching.Cache.Add(fileId, entry);
            }
        }

        if (string.IsNullOrEmpty(fileId))
        {
            return;
        }
        // Only the name after the last path separator names the local copy, so ids ending in
        // …/a/pic.png and …/b/pic.png share one file.
        var fileName = new FileInfo(fileId);
        var pathToFile = fileName.Name;
        // A local hit is decoded on this call, so the queued callbacks run before the method
        // returns.
        if (UnifiedIO.File.Exists(pathToFile))
        {
            UpdateRetrunedImage(returnedImage, UnifiedIO.File.ReadBytes(pathToFile), entry, maxsize);
        }
        else
        {
            HTTPRequest request = new HTTPRequest(uri, HTTPMethods.Get, (originalRequest, res) =>
            {
                if(res == null)
                {
                    // With no response, every queued callback receives null and the entry is
                    // reset, so a later call loads it again.
                    CallListeners(entry, null);
                    entry.isDoneLoading = false;
                    entry.IsLoading = false;
                    return;
                }
                else if (!res.IsSuccess)
                {
                    entry.isDoneLoading = false;
                    entry.IsLoading = false;
                    CallListeners(entry, null);
                }

                if (res.IsSuccess)
                {
                    entry.isDoneLoading = true;
                    entry.IsLoading = false;
                    // Listeners receive the sprite before the bytes are written to disk.
                    UpdateRetrunedImage(returnedImage, res.Data, entry, maxsize);

                    // Cache File
                    UnifiedIO.File.WriteBytes(pathToFile, res.Data);
                }
            });
            // This request does not go through Send, so it sets the token and platform headers
            // itself and skips Send's debug logging.
            request.AddHeader("token", ApplicationConfig.ApplicationToken);
            request.AddHeader("platform", NetworkManager.GetOperationSystem());

            request.Send();
        }
    }

    /// <summary>
    /// Decodes the bytes once with Functions.ToSprite, capped at maxsize, and passes the sprite to
    /// every queued callback. It then fills only holders that have no sprite yet and marks the
    /// entry done, so later calls take the cached path. returnedImage gets the sprite through the
    /// queue, because the caller added it there before loading.
    /// </summary>
    private static void UpdateRetrunedImage(Action<Sprite> returnedImage, byte[] data, ImageEntry n, int maxsize = 2048)
    {
        var mainResult = Functions.ToSprite(data, maxsize);
        CallListeners(n, mainResult);
        foreach (var holder in n.holders)
        {
            // Unity's overloaded == treats destroyed objects as null, so destroyed holders are
            // skipped, and a sprite that is already set is never overwritten.
            if (holder != null && holder.sprite == null)
            {
                holder.sprite = mainResult;
            }
        }
        n.IsLoading = false;
        n.isDoneLoading = true;
    }

    /// <summary>
    /// Hands the result to every request that waits on the entry's load, the first one's included.
    /// </summary>
    private static void CallListeners(ImageEntry entry, Sprite sprite)
    {
        // The queue is copied and cleared before invoking, so a listener that requests the same
        // image adds to a fresh list instead of changing the one being walked, and no callback
        // runs twice.
        var listeners = new List<Action<Sprite>>(entry.OnDoneLoading);
        entry.OnDoneLoading.Clear();
        listeners.ForEach(listener => listener(sprite));
    }

    /// <summary>
    /// A non-null jsonStr becomes the UTF-8 body with a JSON content type, and every request gets
    /// the token and platform headers. The debug checks read TaskListController.Instance, so that
    /// instance must exist when sending.
    /// </summary>
    private static void Send(HTTPRequest request, string jsonStr = null)
    {
        if (TaskListController.Instance.DebugMode)
            Debug.Log("Uri: " + request.Uri);
        if (jsonStr != null)
        {
            if (TaskListController.Instance.DebugMode)
                Debug.Log($"body: {jsonStr}");
            request.RawData = System.Text.Encoding.UTF8.GetBytes(jsonStr);
            // SetHeader replaces any existing Content-Type, while token and platform are added
            // with AddHeader.
            request.SetHeader("Content-Type", "application/json");
        }

        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", NetworkManager.GetOperationSystem());
        request.Send();
    }

    /// <summary>
    /// Handles a response for a single task: a null response runs OnNoNetwork and leaves the
    /// deferred to that callback. Success parses strictly and resolves. An error status or a parse
    /// exception rejects with the body.
    /// </summary>
    private static void ReceiveTask(Deferred<TaskData> deferred, HTTPResponse res, Action OnNoNetwork)
    {
        if (res == null)
        {
            OnNoNetwork();
            return;
        }

        try
        {
            if (res.IsSuccess)
            {
                if (TaskListController.Instance.DebugMode)
                    Debug.Log(res.DataAsText);
                var task = JsonConvert.DeserializeObject<TaskData>(res.DataAsText);
                if (task == null)
                {
                    deferred.Reject();
                }

                deferred.Resolve(task);
            }
            else
            {
                if (ApplicationConfig.ErrorPopups)
                    MaterialUI.ToastManager.Show(
                        "Received err: " + res.StatusCode + " | " + res.Message + " | " + res.DataAsText, null);
                Debug.LogError(res.Message);
                deferred.Reject(res.DataAsText);
            }
        }
        catch (Exception e)
        {
            if (ApplicationConfig.ErrorPopups)
                MaterialUI.ToastManager.Show("Ex: " + e.Message, null);
            Debug.LogError(e.Message);
            Debug.LogError(res.DataAsText);
            deferred.Reject(res.DataAsText);
        }
    }

    /// <summary>
    /// PUTs to the lock-toggle route and resolves with the task the server returns. JSON members
    /// that fail to parse are logged and skipped rather than failing the parse, while no response
    /// or an error status rejects with no reason.
    /// </summary>
    public static Promise<TaskData> LockTaskToggle(string taskId)
    {
        Deferred<TaskData> deferred = new Deferred<TaskData>();
        Send(new HTTPRequest(
            new Uri(ApplicationConfig.ServerEndPoint + "/TaskManagement/" + ApplicationConfig.ActiveDomain + "/" +
                    taskId + "/toggle-lock-task"), HTTPMethods.Put, (req, res) =>
            {
                try
                {
                    if (res != null)
                    {
                        if (res.IsSuccess)
                        {
                            TaskData taskData = JsonConvert.DeserializeObject<TaskData>(res.DataAsText,
                                new JsonSerializerSettings
                                {
                                    Error = delegate(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
                                    {
                                        Debug.LogError("Lock task json err: " + args.ErrorContext.Error.Message);
                                        args.ErrorContext.Handled = true;
                                    }
                                });
                            deferred.Resolve(taskData);
                        }
                        else
                        {
                            var msg = "Received err: " + res.StatusCode + " | " + res.Message + " | " +
                                      res.DataAsText;
                            Debug.LogError(msg);
                            if (ApplicationConfig.ErrorPopups)
                            {
                                MaterialUI.ToastManager.Show(msg, null);
                            }
                            deferred.Reject();
                        }
                    }
                    else
                    {
                        deferred.Reject();
                    }
                }
                catch (Exception e)
                {
                    var msg = "Ex: " + e.Message;
                    if (ApplicationConfig.ErrorPopups)
                    {
                        MaterialUI.ToastManager.Show(msg, null);
                    }

                    Debug.LogError(e.Message + "XXXXXXXXXXXXXXXXXXX");
                    deferred.Reject(res.DataAsText);
                }
            }));
        return deferred.Promise;
    }
}
