using BestHTTP;
using Newtonsoft.Json;
using SELVEVIK.Data;
using SELVEVIK.Static;
using SELVEVIK.NetworkManagement.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using static BestHTTP.HTTPResponse;
using UnityEngine.Networking;
using uPromise;

namespace SELVEVIK.NetworkManager
{
    using Procedure = SELVEVIK.Data.Procedure;
    using SELVEVIK.Tools;
    public class NetworkManager : MonoBehaviour
    {
        private static NetworkManager _instance;

        public static NetworkManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<NetworkManager>();
                }
                return _instance;
            }
            private set
            {
                _instance = value;
            }
        }

        private void Awake()
        {
            if (_instance != null)
            {
                Debug.LogError("Duplicated singleton");
            }
            _instance = this;
        }

        public static uPromise.Promise<Procedure> UpdateProcedure(Procedure projectInfo, string activeWorkspace = null)
        {
            uPromise.Deferred<Procedure> deferred = new uPromise.Deferred<Procedure>();
            var request = new HTTPRequest(new Uri(string.Format("{0}/ProcedureManagment/{1}/UpdateProcedure",
                                                                ApplicationConfig.ServerEndPoint,
                                                                string.IsNullOrEmpty(activeWorkspace) ? ApplicationConfig.ActiveWorkspace : activeWorkspace)),
                                                                HTTPMethods.Put,
                                                                (req, res) =>
                                                                {
                                                                    if (res != null && res.IsSuccess)
                                                                    {
                                                                        var resProj = JsonConvert.DeserializeObject<Procedure>(res.DataAsText);
                                                                        deferred.Resolve(resProj);
                                                                    }
                                                                    else
                                                                    {
                                                                        deferred.Reject(res != null ? res.DataAsText : "Null response");
                                                                    }
                                                                });
            request.SetHeader("Content-Type", "application/json");
            if (!string.IsNullOrEmpty(ApplicationConfig.ApplicationToken))
            {
                request.AddHeader("token", ApplicationConfig.ApplicationToken);
            }
            request.AddHeader("platform", GetOperationSystem());

            var requestString = JsonConvert.SerializeObject(projectInfo);
            request.RawData = System.Text.Encoding.UTF8.GetBytes(requestString);
            Debug.Log(string.Format("sending request {0} with data {1}", request.Uri, requestString));
            request.Send();
            return deferred.Promise;
        }

        public static uPromise.Promise<bool> PublishProcedure(string procedureId, string activeWorkspace = null, string versionNumber = null, string changeNotes = null)
        {
            uPromise.Deferred<bool> deferred = new uPromise.Deferred<bool>();

            PublishProcedureData publishProcedureData = new PublishProcedureData
            {
                VersionObject = new VersionObjectData
                {
                    VersionNumber = versionNumber,
                    ChangeNotes = changeNotes
                }
            };

            activeWorkspace = string.IsNullOrEmpty(activeWorkspace) ? ApplicationConfig.ActiveWorkspace : activeWorkspace;
            var path = string.Format(ApplicationConfig.ServerEndPoint + "/ProcedureManagment/publish/" + activeWorkspace + "/" + procedureId);

            var request = new HTTPRequest(new Uri(path),
                                                                HTTPMethods.Put,
                                                                (req, res) =>
                                                                {
                                                                    if (res.IsSuccess)
                                                                    {
                                                                        deferred.Resolve(true);
                                                                    }
                                                                    else
                                                                    {
                                                                        Debug.LogError(string.Format("PublishProcedure error {0}, {1}\nerror at: {2}", res.StatusCode, res.DataAsText, path));
                                                                        deferred.Reject(res);
                                                                    }
                                                                });
            request.SetHeader("Content-Type", "application/json");
            if (!string.IsNullOrEmpty(ApplicationConfig.ApplicationToken))
            {
                request.AddHeader("token", ApplicationConfig.ApplicationToken);
            }
            request.AddHeader("platform", GetOperationSystem());

            var requestString = JsonConvert.SerializeObject(publishProcedureData);
            var data = System.Text.Encoding.UTF8.GetBytes(requestString);
            request.RawData = data;
            request.Send();
            return deferred.Promise;
        }

        public uPromise.Promise<Procedure> UpdateProcedure_UWR(Procedure projectInfo)
        {
            uPromise.Deferred<Procedure> deferred = new uPromise.Deferred<Procedure>();
            var path = "ProcedureManagment/" + ApplicationConfig.ActiveWorkspace + "/UpdateProcedure";
            WebRequestPut<Procedure>(path, projectInfo)
                .Then(res =>
                {
                    deferred.Resolve(res);
                }).Fail(failRes =>
                {
                    deferred.Reject(failRes);
                });
            return deferred.Promise;
        }

        public static uPromise.Promise<Procedure> GetUnpublishedProcedureById(string procedureId)
        {
            uPromise.Deferred<Procedure> deferred = new uPromise.Deferred<Procedure>();
            var request = new HTTPRequest(new Uri(string.Format("{0}/ProcedureManagment/{1}/{2}",
                                                                ApplicationConfig.ServerEndPoint,
                                                                ApplicationConfig.ActiveWorkspace,
                                                                procedureId)),
                                                                HTTPMethods.Get,
                                                                (req, res) =>
                                                                {
                                                                    try
                                                                    {
                                                                        if (res.IsSuccess)
                                                                        {
                                                                            var projectInfo = JsonConvert.DeserializeObject<Procedure>(res.DataAsText);
                                                                            deferred.Resolve(projectInfo);
                                                                        }
                                                                        else
                                                                        {
                                                                            throw new Exception("return error message code " + res.StatusCode);
                                                                        }
                                                                    }
                                                                    catch (Exception)
                                                                    {
                                                                        deferred.Reject(res);
                                                                    }
                                                                });
            if (!string.IsNullOrEmpty(ApplicationConfig.ApplicationToken))
            {
                request.AddHeader("token", ApplicationConfig.ApplicationToken);
            }
            request.AddHeader("platform", GetOperationSystem());
            request.Send();
            return deferred.Promise;
        }

        /// <summary>
        /// Replaces the interaction items of one node of the unpublished procedure. A failure
        /// rejects with the HTTPResponse.
        /// </summary>
        public static uPromise.Promise<string> UpdateNodeInteractions(string procedureId, Node node, Workspace workspace, List<InteractionItem> interactionItems)
        {
            uPromise.Deferred<string> deferred = new uPromise.Deferred<string>();
            GenericNetwork<string>.Put(res => deferred.Resolve(res), res => deferred.Reject(res),
                $"ProcedureManagment/{workspace.Name}/{procedureId}/{node.Identifier}/update-node-interactions", interactionItems);
            return deferred.Promise;
        }

        public static uPromise.Promise<List<Procedure>> GetAllProcedures()
        {
            uPromise.Deferred<List<Procedure>> deferred = new uPromise.Deferred<List<Procedure>>();
            if (string.IsNullOrEmpty(ApplicationConfig.ActiveWorkspace))
            {
                Debug.LogError("ActiveDomain is empty");
            }
            if (string.IsNullOrEmpty(ApplicationConfig.ProjectKey))
            {
                Debug.LogError("ProjectIdentifier is empty");
            }
            var path = ApplicationConfig.ServerEndPoint + "/ProcedureManagment/" + ApplicationConfig.ActiveWorkspace + "/" + ApplicationConfig.ProjectKey + "/GetAllProcedures";
            var request = new HTTPRequest(new Uri(path), HTTPMethods.Get,
                                        (req, res) =>
                                        {
                                            try
                                            {
                                                if (res == null)
                                                {
                                                    throw new Exception("response is null");
                                                }
                                                if (!res.IsSuccess)
                                                {
                                                    throw new Exception("return error message code " + res.StatusCode);
                                                }
                                                var projects = JsonConvert.DeserializeObject<List<Procedure>>(res.DataAsText);
                                                deferred.Resolve(projects);
                                            }
                                            catch (Exception e)
                                            {
                                                Debug.LogError("Failed Receiving Procedures\n" + e.Message + "\npath: " + path);
                                                if (res != null && !String.IsNullOrEmpty(res.DataAsText))
                                                {
                                                    Debug.LogError(res.DataAsText);
                                                }
                                                deferred.Reject();
                                            }
                                        });
            if (!string.IsNullOrEmpty(ApplicationConfig.ApplicationToken))
            {
                request.AddHeader("token", ApplicationConfig.ApplicationToken);
            }
            request.AddHeader("platform", GetOperationSystem());
            request.Send();
            return deferred.Promise;
        }

        public static uPromise.Promise<string> changeProcedureFolder(string projectID, string newFolder)
        {
            uPromise.Deferred<string> deferred = new uPromise.Deferred<string>();
            var request = new HTTPRequest(new Uri(string.Format("{0}/ProcedureManagment/{1}/changeFolder/{2}/{3}",
                                                                ApplicationConfig.ServerEndPoint,
                                                                ApplicationConfig.ActiveWorkspace,
                                                                projectID,
                                                                newFolder)),
                                                                HTTPMethods.Put,
                                                                (req, res) =>
                                                                {
                                                                    if (res != null && res.IsSuccess)
                                                                    {
                                                                        deferred.Resolve(res.DataAsText);
                                                                    }
                                                                    else
                                                                    {
                                                                        deferred.Reject(res != null ? res.DataAsText : "Null response");
                                                                    }
                                                                });
            if (!string.IsNullOrEmpty(ApplicationConfig.ApplicationToken))
            {
                request.AddHeader("token", ApplicationConfig.ApplicationToken);
            }
            request.AddHeader("platform", GetOperationSystem());
            request.Send();
            return deferred.Promise;
        }

        public static uPromise.Promise<string> RenameProcedure(string procedureId, string newName)
        {
            uPromise.Deferred<string> deferred = new uPromise.Deferred<string>();
            var request = new HTTPRequest(new Uri(string.Format("{0}/ProcedureManagment/{1}/RenameProcedure/{2}/{3}",
                                                                ApplicationConfig.ServerEndPoint,
                                                                ApplicationConfig.ActiveWorkspace,
                                                                procedureId,
                                                                Uri.EscapeDataString(newName))),
                                                                HTTPMethods.Put,
                                                                (req, res) =>
                                                                {
                                                                    if (res != null && res.IsSuccess)
                                                                    {
                                                                        deferred.Resolve(res.DataAsText);
                                                                    }
                                                                    else
                                                                    {
                                                                        deferred.Reject(res != null ? res.DataAsText : "Null response");
                                                                    }
                                                                });
            if (!string.IsNullOrEmpty(ApplicationConfig.ApplicationToken))
            {
                request.AddHeader("token", ApplicationConfig.ApplicationToken);
            }
            request.AddHeader("platform", GetOperationSystem());
            request.Send();
            return deferred.Promise;
        }

        public static uPromise.Promise<string> DeleteProcedure(string projectID)
        {
            uPromise.Deferred<string> deferred = new uPromise.Deferred<string>();
            var request = new HTTPRequest(new Uri(string.Format("{0}/ProcedureManagment/{1}/{2}/Delete",
                                                                ApplicationConfig.ServerEndPoint,
                                                                ApplicationConfig.ActiveWorkspace,
                                                                projectID)),
                                                                HTTPMethods.Get,
                                                                (req, res) =>
                                                                {
                                                                    if (res == null)
                                                                    {
                                                                        deferred.Reject(req.Exception?.Message ?? "Null response");
                                                                        return;
                                                                    }
                                                                    if (res.IsSuccess)
                                                                    {
                                                                        deferred.Resolve(res.DataAsText);
                                                                    }
                                                                    else
                                                                    {
                                                                        deferred.Reject(res.DataAsText);
                                                                    }
                                                                });
            if (!string.IsNullOrEmpty(ApplicationConfig.ApplicationToken))
            {
                request.AddHeader("token", ApplicationConfig.ApplicationToken);
            }
            request.AddHeader("platform", GetOperationSystem());
            request.Send();
            return deferred.Promise;
        }

        public static uPromise.Promise<byte[]> GetFileFromServerUWR(string fileID, MonoBehaviour monoBehaviour)
        {
            uPromise.Deferred<byte[]> def = new uPromise.Deferred<byte[]>();
            monoBehaviour.StartCoroutine(GetRequest(fileID, def));
            return def.Promise;
        }

        public uPromise.Promise<Sprite> GetSpriteFromUrl(string url)
        {
            uPromise.Deferred<Sprite> deferred = new uPromise.Deferred<Sprite>();
            NetworkManager.GetFileFromServerUWR(url, this).Then(bytes =>
                                                                {
                                                                    var sprite = CreateSprite(bytes);
                                                                    deferred.Resolve(sprite);
                                                                }).Fail(err =>
                                                                {
                                                                    deferred.Reject(err);
                                                                });
            return deferred.Promise;
        }

        private static IEnumerator GetRequest(string uri, uPromise.Deferred<byte[]> deferred)
        {
            using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
            {
                // Request and wait for the desired page.
                webRequest.downloadHandler = new DownloadHandlerBuffer();
                yield return webRequest.SendWebRequest();
                if (webRequest.isNetworkError || webRequest.isHttpError)
                {
                    Debug.Log(webRequest.error);
                    deferred.Reject();
                }
                else
                {
                    deferred.Resolve(webRequest.downloadHandler.data);
                }
            }
        }

        public static uPromise.Promise<FileSchema> GetFileSchemaFromServer(string fileID)
        {
            uPromise.Deferred<FileSchema> deferred = new uPromise.Deferred<FileSchema>();
            var request = new HTTPRequest(new Uri(ApplicationConfig.ServerEndPoint + "/FileIO/GetFileDetails/" + ApplicationConfig.ActiveWorkspace + "/" + fileID), HTTPMethods.Get,
                                            (req, res) =>
                                            {
                                                if (res != null && res.IsSuccess)
                                                {
                                                    var fileSchema = JsonConvert.DeserializeObject<FileSchema>(res.DataAsText);
                                                    deferred.Resolve(fileSchema);
                                                }
                                                else
                                                {
                                                    deferred.Reject(res != null ? res.DataAsText : "Null response");
                                                }
                                            });
            if (!string.IsNullOrEmpty(ApplicationConfig.ApplicationToken))
            {
                request.AddHeader("token", ApplicationConfig.ApplicationToken);
            }
            request.AddHeader("platform", GetOperationSystem());
            request.Send();
            return deferred.Promise;
        }

        public static uPromise.Promise<FileData> UploadFileBig(string filePath)
        {
            uPromise.Deferred<FileData> deferred = new uPromise.Deferred<FileData>();
            GenericNetwork<object>.UploadFileBig(filePath, (uploadedFileSchema) =>
            {
                if (uploadedFileSchema == null)
                {
                    deferred.Reject("Failed to upload file");
                    return;
                }
                deferred.Resolve(uploadedFileSchema);
            });
            return deferred.Promise;
        }

        public static uPromise.Promise<bool> SendLogs(byte[] FileSchema, string fileName, IssueData issueData = null, OnProgressDelegate onUploadProgress = null)
        {
            uPromise.Deferred<bool> deferred = new uPromise.Deferred<bool>();
            var path = ApplicationConfig.ServerEndPoint + "/FileIO/send-logs";

            Debug.Log(path);

            var request = new HTTPRequest(new Uri(path), HTTPMethods.Post,
                                            (originalRequest, response) =>
                                            {
                                                if (response == null)
                                                {
                                                    Debug.LogError("Res is null!");
                                                    Debug.LogError(originalRequest.Exception);
                                                    deferred.Reject("Null response");
                                                }
                                                else
                                                {
                                                    //if it is a bad response , reject it no matter what.
                                                    if (!response.IsSuccess)
                                                    {
                                                        Debug.LogError(string.Format("Bad response. {0}. {1}", response.DataAsText, response.StatusCode));
                                                        deferred.Reject(response);
                                                    }
                                                        deferred.Resolve(response.IsSuccess);
                                                }
                                            });
                        request.AddHeader("token", ApplicationConfig.ApplicationToken);
                        request.AddHeader("platform", GetOperationSystem());
            request.AddBinaryData("file", FileSchema, fileName);

                        if (issueData != null)
                        {
                            request.AddField("issueData", JsonConvert.SerializeObject(issueData));
                        }

                        Debug.Log(string.Format("Sending {0}, sz {1}", fileName, FileSchema.Length));

                        if (onUploadProgress != null)
                        {
                            request.OnUploadProgress = onUploadProgress;
                        }

                        request.Send();

                        return deferred.Promise;
                    }

                    /// <summary>Use this function to get file from server</summary>
                    /// <param name="fileId">FileId from FileSchema object</param>
                    /// <param name="callback">Function you would like get the results in</param>
                    public static void GetFileFromServer(FileSchema fileId, Action<byte[]> callback, OnProgressDelegate onDownloadProgress = null, bool cacheFile = true)
                    {
                        GetFileFromServer(fileId.FileId, fileId._id, callback, onDownloadProgress, cacheFile);
                    }

                    /// <summary>Use this function to get file from server</summary>
                    /// <param name="url">file URL</param>
                    /// <param name="callback">Function you would like get the results in</param>
                    public static void GetFileFromServer(string url, Action<byte[]> callback, OnProgressDelegate onDownloadProgress = null, bool cacheFile = true)
                    {
                        var filename = System.IO.Path.GetFileName(url);
                        GetFileFromServer(url, filename, callback, onDownloadProgress, cacheFile);
                    }

                    /// <summary>Use this function to get file from server</summary>
                    /// <param name="url">file URL</param>
                    /// <param name="fileName">filename.extension or null</param>
                    /// <param name="callback">Function you would like get the results in</param>
                    public static void GetFileFromServer(string url, string fileName, Action<byte[]> callback, OnProgressDelegate onDownloadProgress = null, bool cacheFile = true)
                    {
                        string PathToFile = System.IO.Path.Combine(Application.persistentDataPath, fileName);

                        if (!System.IO.File.Exists(PathToFile))
                        {
                            Debug.Log(url);
                            var request = new HTTPRequest(new Uri(url), HTTPMethods.Get,
                                (originalRequest, response) =>
                                {
                                    if (response == null)
                                    {
                                        Debug.LogError("Res is null!");
                                        Debug.LogError(originalRequest.Exception);
                                        callback(null);
                                    }
                                    else
                                    {
                                        {
                                            if (response.IsSuccess)
                                            {
                                                System.IO.File.WriteAllBytes(PathToFile, response.Data);
                                                callback(response.Data);
                                                return;
                                            }
                                            else
                                            {
                                                Debug.LogWarning("Failed to get file: " + response.DataAsText);
                                            }
                                        }

                                        callback(null);
                                        return;
                                    }
                                });

                                            if (!String.IsNullOrEmpty(ApplicationConfig.ApplicationToken))
                                            {
                                                request.AddHeader("token", ApplicationConfig.ApplicationToken);
                                            }
                                            request.AddHeader("platform", GetOperationSystem());

                            if (onDownloadProgress != null)
                            {
                                request.OnDownloadProgress = onDownloadProgress;
                            }

                                            request.Send();
                                        }
                                        else
                                        {
                                            callback(System.IO.File.ReadAllBytes(PathToFile));
                                        }
                                    }


        public uPromise.Promise<FileSchema> SendFileToServer_UWR(byte[] FileSchema, string fileName, OnProgressDelegate onUploadProgress = null)
        {
            uPromise.Deferred<FileSchema> deferred = new uPromise.Deferred<FileSchema>();
            var formData = new List<IMultipartFormSection>();
            formData.Add(new MultipartFormFileSection("file", FileSchema, fileName, "application/octet-stream"));
            var pathToFile = "FileIO/" + ApplicationConfig.ActiveWorkspace + "/UploadFile";
            WebRequestPost<FileSchema>(pathToFile, isBinary: true, formData: formData)
                .Then(res =>
                {
                    deferred.Resolve(res);
                }).Fail(failRes =>
                {
                    deferred.Reject(failRes);
                });
            return deferred.Promise;
        }

        public static uPromise.Promise<FileSchema> SendFileToServer(byte[] FileSchema, string fileName, Action<FileSchema> callback = null, OnProgressDelegate onUploadProgress = null, string folderName = null)
        {
            uPromise.Deferred<FileSchema> deferred = new uPromise.Deferred<FileSchema>();
            var request = new HTTPRequest(new Uri(ApplicationConfig.ServerEndPoint + "/FileIO/" + ApplicationConfig.ActiveWorkspace + "/UploadFile"), HTTPMethods.Post,
                                            (originalRequest, response) =>
                                            {
                                                if (response == null)
                                                {
                                                    Debug.LogError("Res is null!");
                                                    Debug.LogError(originalRequest.Exception);
                                                    deferred.Reject("Null response");
                                                }
                                                else
                                                {
                                                    if (response.IsSuccess)
                                                    {
                                                        var fileSchema = JsonConvert.DeserializeObject<FileSchema>(response.DataAsText);

                                                        if (callback != null)
                                                        {
                                                            callback(fileSchema);
                                                        }
                                                        deferred.Resolve(fileSchema);
                                                    }
                                                    else
                                                    {
                                                        Debug.LogError("Failed to upload file: " + response.DataAsText + ", " + response.Message);
                                                        deferred.Reject(response.DataAsText);
                                                    }
                                                }
                                            });

                                            if (!String.IsNullOrEmpty(ApplicationConfig.ApplicationToken))
                                            {
                                                request.AddHeader("token", ApplicationConfig.ApplicationToken);
                                            }
                                            request.AddHeader("platform", GetOperationSystem());
                                            request.AddBinaryData("file", FileSchema, fileName);

                                            if (folderName != null)
                                            {
                                                request.AddField("storageFolderName", folderName);
                                            }

                                            if (onUploadProgress != null)
                                            {
                                                request.OnUploadProgress = onUploadProgress;
                                            }

                                            request.Send();

                                            return deferred.Promise;
                                        }

                                        public static uPromise.Promise<FileSchema> SendFileToServerStatic(byte[] FileSchema, string fileName, Action<FileSchema> callback = null, OnProgressDelegate onUploadProgress = null)
                                            {
                                                uPromise.Deferred<FileSchema> deferred = new uPromise.Deferred<FileSchema>();
                                                var request = new HTTPRequest(new Uri(ApplicationConfig.ServerEndPoint + "/FileIO/UploadFile"), HTTPMethods.Post,
                                                                                (originalRequest, response) =>
                                                                                {
                                                                                    if (response == null)
                                                                                    {
                                                                                        Debug.LogError("Res is null!");
                                                                                        Debug.LogError(originalRequest.Exception);
                                                                                        deferred.Reject("Null response");
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        if (response.IsSuccess)
                                                                                        {
                                                                                            var fileSchema = JsonConvert.DeserializeObject<FileSchema>(response.DataAsText);

                                                                                            if (callback != null)
                                                                                            {
                                                                                                callback(fileSchema);
                                                                                            }
                                                                                            deferred.Resolve(fileSchema);
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            Debug.LogError("Failed to upload file: " + response.DataAsText + ", " + response.Message);
                                                                                            deferred.Reject(response.DataAsText);
                                                                                        }
                                                                                    }
                                                                                });

                                                request.AddBinaryData("file", FileSchema, fileName);

                                                if (onUploadProgress != null)
                                                {
                                                    request.OnUploadProgress = onUploadProgress;
                                                }

                                                request.Send();

                                                return deferred.Promise;
                                            }

                                            [Obsolete("Error function, please use function for ARSpace")]
                                            public static uPromise.Promise<NodeInteractionItemResponse> SendFileToServerStatic(int workspaceId, int procedureId, int nodeId, byte[] FileSchema, string fileName, OperationTypeEnum operationType, Action<NodeInteractionItemResponse> callback = null, OnProgressDelegate onUploadProgress = null)
                                                {
                                                    uPromise.Deferred<NodeInteractionItemResponse> deferred = new uPromise.Deferred<NodeInteractionItemResponse>();
                                                    var request = new HTTPRequest(new Uri(ApplicationConfig.ServerEndPoint + "/FileIO/" + workspaceId + "/" + procedureId + "/" + nodeId + "/save-node-interaction-item-file"), HTTPMethods.Post,
                                                                                    (originalRequest, response) =>
                                                                                    {
                                                                                        if (response == null)
                                                                                        {
                                                                                            Debug.LogError("Res is null!");
                                                                                            Debug.LogError(originalRequest.Exception);
                                                                                            deferred.Reject("Null response");
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            if (response.IsSuccess)
                                                                                            {
                                                                                                var nodeInteractionItemResponse = JsonConvert.DeserializeObject<NodeInteractionItemResponse>(response.DataAsText);

                                                                                                if (callback != null)
                                                                                                {
                                                                                                    callback(nodeInteractionItemResponse);
                                                                                                }
                                                                                                deferred.Resolve(nodeInteractionItemResponse);
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                Debug.LogError("Failed to upload file: " + response.DataAsText + ", " + response.Message);
                                                                                                deferred.Reject(response.DataAsText);
                                                                                            }
                                                                                        }
                                                                                    });
                                                    request.AddHeader("token", ApplicationConfig.ApplicationToken);
                                                    request.AddHeader("platform", GetOperationSystem());
                                                    request.AddBinaryData("file", FileSchema, fileName);
                                                    request.AddField("operationType", operationType.ToString());

                                                    if (onUploadProgress != null)
                                                    {
                                                        request.OnUploadProgress = onUploadProgress;
                                                    }

                                                    request.Send();

                                                    return deferred.Promise;
                                                }
                                                public class NodeInteractionItemResponse
                                                {
                                                    public List<InteractionItem> NodeInteractionItems;
                                                }

                                                public static Sprite CreateSprite(byte[] bytes, int maxsize = 2048)
                                                {
                                                    var texture = ToSprite(bytes, maxsize);
                                                    return texture;
                                                }

                                                public static Sprite ToSprite(byte[] bytes, int maxsize = 2048)
                                                {
                                                    var texture = new Texture2D(2, 2);
                                                    texture.LoadImage(bytes);
                                                    if (texture.width > maxsize || texture.height > maxsize)
                                                    {
                                                        float resizingCoeff = Mathf.Min((float)maxsize / texture.width, (float)maxsize / texture.height);
                                                        var resized = ResizeTexture(texture, Mathf.FloorToInt(texture.width * resizingCoeff), Mathf.FloorToInt(texture.height * resizingCoeff));
                                                        UnityEngine.Object.Destroy(texture);
                                                        texture = resized;
                                                    }

                                                    return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
                                                }
                                                public static Texture2D ResizeTexture(Texture2D texture2D, int newWidth, int newHeight)
                                                {
                                                    RenderTexture rt = new RenderTexture(newWidth, newHeight, 24);
                                                    RenderTexture.active = rt;
                                                    Graphics.Blit(texture2D, rt);
                                                    Texture2D result = new Texture2D(newWidth, newHeight);
                                                    result.ReadPixels(new Rect(0, 0, newWidth, newHeight), 0, 0);
                                                    result.Apply();
                                                    rt.Release();
                                                    return result;
                                                }

                                                public void ProcessUnityWebRequest(UnityWebRequest request, uPromise.Deferred d)
                                                {
                                                    StartCoroutine(ProcessUnityWebRequestIe(request, d));
                                                }

                                                public IEnumerator ProcessUnityWebRequestIe(UnityWebRequest request, uPromise.Deferred d)
                                                {
                                                    yield return request.SendWebRequest();

                                                    if (request.isNetworkError)
                                                    {
                                                        d.Reject<string>(request.error);
                                                    }
                                                    else
                                                    {
                                                        d.Resolve(request.downloadHandler.text);
                                                    }
                                                }

                                                public void ProcessUnityWebRequestAction(UnityWebRequest request, Action<UnityWebRequest> action)
                                                {
                                                    StartCoroutine(ProcessUnityWebRequestIe(request, action));
                                                }

                                                public IEnumerator ProcessUnityWebRequestIe(UnityWebRequest request, Action<UnityWebRequest> action)
                                                {
                                                    Debug.Log("ProcessUnityWebRequestIe.request.SendWebRequest ==> url:" + request.url + " || Content-Type:" + request.GetRequestHeader("Content-Type"));
                                                    if (request.uploadHandler != null && request.uploadHandler.data != null)
                                                    {
                                                        Debug.Log("ProcessUnityWebRequestIe.request.SendWebRequest ==> request.uploadHandler.data:" + System.Text.Encoding.UTF8.GetString(request.uploadHandler.data));
                                                    }
                                                    yield return request.SendWebRequest();
                                                    action(request);
                                                }

                                                public static string GetOperationSystem()
                                                {
                                                    var operationSystem = " ";

                                                    switch (Application.platform)
                                                    {
                                                        case RuntimePlatform.Android:
                                                            operationSystem = "Android";
                                                            break;

                                                        case RuntimePlatform.OSXPlayer:
                                                            operationSystem = "MacOS";
                                                            break;

                                                        case RuntimePlatform.IPhonePlayer:
                                                            operationSystem = "iOS";
                                                            break;

                                                        case RuntimePlatform.WindowsPlayer:
                                                        case RuntimePlatform.WindowsEditor:
                                                            operationSystem = "Windows";
                                                            break;

                                                        default:
                                                            operationSystem = "Unknown";
                                                            break;
                                                    }
                                                    return operationSystem;
                                                }

                                                public static UnityWebRequest GenerateUnityWebRequest(string path)
                                                {
                                                    var request = UnityWebRequest.Get(path);
                                                    request.SetRequestHeader("Content-Type", "application/json");
                                                    request.SetRequestHeader("token", ApplicationConfig.ApplicationToken);
                                                    request.SetRequestHeader("platform", GetOperationSystem());
                                                    return request;
                                                }

                                                public uPromise.Promise<T> WebRequestPost<T>(string relPath, object data = null, Dictionary<string, string> headers = null, bool isBinary = false, bool delCookies = false, List<IMultipartFormSection> formData = null, WWWForm wwwFormData = null)
                                                {
                                                    return WebRequestGeneral<T>(relPath, data, headers, isBinary, delCookies, UnityWebRequest.PostWwwForm, "POST", formData, wwwFormData);
                                                }

                                                public uPromise.Promise<T> WebRequestPut<T>(string relPath, object data = null, Dictionary<string, string> headers = null, bool isBinary = false, bool delCookies = false)
                                                {
                                                    return WebRequestGeneral<T>(relPath, data, headers, isBinary, delCookies, UnityWebRequest.Put, "PUT");
                                                }
                                                public uPromise.Promise<T> WebRequestGet<T>(string relPath, object data = null, Dictionary<string, string> headers = null, bool isBinary = false, bool delCookies = false)
                                                {
                                                    return WebRequestGeneral<T>(relPath, data, headers, isBinary, delCookies, (path, verb) => { return UnityWebRequest.Get(path); }, "GET");
                                                }
                                                public uPromise.Promise<T> WebRequestGeneral<T>(string relPath, object data = null, Dictionary<string, string> headers = null, bool isBinary = false, bool delCookies = false,
                                                                            Func<string, string, UnityWebRequest> call = null, string verb = null, List<IMultipartFormSection> formData = null, WWWForm wwwFormData = null)
                                                {

                                                    uPromise.Deferred<T> deferred = new uPromise.Deferred<T>();

                                                    var path = string.Format(ApplicationConfig.ServerEndPoint + "/" + relPath);


                                                    if (formData != null)
                                                    {
                                                        call = (newPath, v) =>
                                                        {
                                                            return UnityWebRequest.Post(path, formData);
                                                        };
                                                    }
                                                    else if (wwwFormData != null)
                                                    {
                                                        call = (newPath, v) =>
                                                        {
                                                            return UnityWebRequest.Post(path, wwwFormData);
                                                        };
                                                    }
                                                    if (call == null)
                                                    {
                                                        call = UnityWebRequest.PostWwwForm;
                                                    }
                                                    UnityWebRequest webRequest = call(path, verb);

                                                    if (data != null)
                                                    {
                                                        var rawData = isBinary ? (byte[])data
                                                                        : System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data));
                                                        webRequest.uploadHandler = new UploadHandlerRaw(rawData);
                                                    }
                                                    webRequest.SetRequestHeader("token", ApplicationConfig.ApplicationToken);
                                                    if (!string.IsNullOrEmpty(ApplicationConfig.DeviceID))
                                                    {
                                                        webRequest.SetRequestHeader("deviceId", ApplicationConfig.DeviceID);
                                                    }

                                                    if (!isBinary)
                                                    {
                                                        webRequest.SetRequestHeader("Content-Type", "application/json");
                                                    }

                                                    if (headers != null)
                                                    {
                                                        foreach (var item in headers)
                                                        {
                                                            webRequest.SetRequestHeader(item.Key, item.Value);
                                                        }
                                                    }

                                                    if (delCookies)
                                                    {
                                                        UnityWebRequest.ClearCookieCache();
                                                    }
                                                    ProcessUnityWebRequestAction(webRequest, webR =>
                                                        {
                                                            if (typeof(T) == typeof(UnityWebRequest))
                                                            {
                                                                ((uPromise.Deferred)deferred).Resolve(webR);
                                                            }
                                                            else if (!webRequest.isNetworkError && !webRequest.isHttpError)
                                                            {
                                                                try
                                                                {
                                                                    T objDeserialized;
                                                                    if (typeof(T) == typeof(string))
                                                                    {
                                                                        objDeserialized = (T)Convert.ChangeType(webRequest.downloadHandler.text, typeof(T));
                                                                    }
                                                                    else
                                                                    {
                                                                        objDeserialized = JsonConvert.DeserializeObject<T>(webRequest.downloadHandler.text);
                                                                    }
                                                                    deferred.Resolve(objDeserialized);
                                                                }
                                                                catch (Exception e)
                                                                {
                                                                    Debug.LogError(string.Format("Error deserializing returned value to type {0}: {1}\n{2}", typeof(T), webRequest.downloadHandler.text, e.Message));
                                                                    deferred.Reject(webRequest);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                Debug.LogError(string.Format("{0} {1} for call {2}", webRequest.isHttpError ? "HTTP Error" : "Network Error", webRequest.responseCode, path));
                                                                Debug.LogError(webRequest.error);
                                                                deferred.Reject(webRequest);
                                                            }

                                                        });
                                                    return deferred.Promise;
                                                }

        #region Moved from the global copy
        // Members callers use that only the global NetworkManager (src/NetworkManager.cs) held; that copy
        // is left out, since this one is built.
        public static string LocalProceduresPathPrefix = "Procedures";

        public static Promise<List<SELVEVIK.Data.Procedure>> GetAllProcedures(string projectIdentifier)
        {
            var LocalPath = ApplicationConfig.ActiveDomain + "_" + NetworkManager.LocalProceduresPathPrefix + "_" + projectIdentifier;
            var def = new Deferred<List<SELVEVIK.Data.Procedure>>();


            UnityWebRequest www = SELVEVIK.NetworkManager.NetworkManager.GenerateUnityWebRequest($"{ApplicationConfig.ServerEndPoint}/ProcedureManagment/{ApplicationConfig.ActiveDomain}/{projectIdentifier}/GetAllProcedures");

            Instance.ProcessUnityWebRequestAction(www, (webRequest) =>
            {
                // Network errors and HTTP error statuses reject with the request error.
                if (webRequest.isNetworkError || webRequest.isHttpError)
                {
                    def.Reject(webRequest.error);
                }
                else
                {
                    // An empty body counts as failure and rejects with "empty" rather than resolving
                    // with a null list.
                    if (webRequest.downloadHandler.text == "")
                    {
                        def.Reject("empty");
                    }
                    else
                    {
                        var res = JsonConvert.DeserializeObject<List<SELVEVIK.Data.Procedure>>(webRequest.downloadHandler.text);
                        def.Resolve(res);
                    }

                }
            });

            return def.Promise;
        }

        public static Promise<List<SELVEVIK.Data.Procedure>> GetAllPublishProcedures(string projectIdentifier)
        {
            var LocalPath = ApplicationConfig.ActiveDomain + "_" + NetworkManager.LocalProceduresPathPrefix + "_" + projectIdentifier;
            var def = new Deferred<List<SELVEVIK.Data.Procedure>>();


            UnityWebRequest www = SELVEVIK.NetworkManager.NetworkManager.GenerateUnityWebRequest($"{ApplicationConfig.ServerEndPoint}/ProcedureManagment/{SELVEVIK.Static.ApplicationConfig.ActiveDomain}/{projectIdentifier}/GetAllPublishProcedures");

            Instance.ProcessUnityWebRequestAction(www, (webRequest) =>
            {
                // Same handling as GetAllProcedures: network errors, HTTP errors and empty bodies
                // reject, and any other body is parsed as JSON.
                if (webRequest.isNetworkError || webRequest.isHttpError)
                {
                    def.Reject(webRequest.error);
                }
                else
                {
                    if (webRequest.downloadHandler.text == "")
                    {
                        def.Reject("empty");
                    }
                    else
                    {
                        var res = JsonConvert.DeserializeObject<List<SELVEVIK.Data.Procedure>>(webRequest.downloadHandler.text);

                        def.Resolve(res);
                    }

                }
            });


            return def.Promise;
        }

        public static Promise<byte[]> GetFileFromServer(string fileID)
        {
            Deferred<byte[]> deferred = new Deferred<byte[]>();
            // Drops the cache path and passes on only the bytes; failures reach the caller unchanged.
            GetFileFromServerWithCache(fileID).Then(pair =>
            {
                deferred.Resolve(pair.Item1);
            }).Fail(err =>
            {
                deferred.Reject(err);
            });
            return deferred.Promise;
        }

        public static Promise<(byte[] bytes, string path)> GetFileFromServerWithCache(string fileID)
        {
            Deferred<(byte[] bytes, string path)> deferred = new Deferred<(byte[] bytes, string path)>();
            try
            {
                var request = new HTTPRequest(new Uri(fileID), HTTPMethods.Get, (req, res) =>
                {
                    if (res.IsSuccess)
                    {
                        // CacheFileInfo comes from the BestHTTP cache; the path is where that library
                        // stores the response.
                        deferred.Resolve((res.Data, res.CacheFileInfo.ConstructedPath));
                    }
                    else
                    {
                        deferred.Reject(res.DataAsText);
                    }
                });

                request.AddHeader("token", ApplicationConfig.ApplicationToken);
                request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());


                request.Send();
            }
            catch (UriFormatException)
            {
                Debug.LogError("Bad Uri given in GetFileFromServer: " + fileID);
                // Rejection is delayed one frame so the promise returned below already has its
                // handlers when it fails.
                Functions.Instance.CallInXFrames(() =>
                {
                    deferred.Reject("Bad Uri given in GetFileFromServer: " + fileID);
                }, 1);
            }
            catch (Exception e)
            {
                Debug.LogError("General Exception in GetFileFromServer. Exception : " + e.Message);

                Functions.Instance.CallInXFrames(() =>
                {
                    deferred.Reject("General Exception in GetFileFromServer. Exception : " + e.Message);
                }, 1);
            }
            return deferred.Promise;
        }

        /// <summary>
        /// Upload a file to the server. 
        /// The form with the offline fallback: callback, progress and saveLocallyIfFailed are all
        /// given, so a call without them keeps to the upload above.
        /// </summary>
        /// <returns> A promise that returns the file data of the uploaded file on the server. </returns>
        public static Promise<FileData> SendFileToServer(byte[] FileSchema, string fileName, Action<FileData> callback, OnProgressDelegate onUploadProgress, bool saveLocallyIfFailed, Action<byte[]> OnNoNetwork = null)
        {
            Deferred<FileData> deferred = new Deferred<FileData>();
            var path = $"{ApplicationConfig.ServerEndPoint}/FileIO/{ApplicationConfig.ActiveDomain}/UploadFile";

            var request = new HTTPRequest(new Uri(path), HTTPMethods.Post, (originalRequest, response) =>
            {
                // With saveLocallyIfFailed set, the bytes go to OnNoNetwork and the promise never
                // settles.
                if (response == null)
                {
                    if (saveLocallyIfFailed)
                    {
                        OnNoNetwork?.Invoke(FileSchema);
                    }
                    else
                    {
                        Debug.LogError("Res is null!");
                        Debug.LogError(originalRequest.Exception);
                        deferred.Reject("Null response");
                    }

                    return;
                }

                if (response.IsSuccess)
                {
                    // The callback runs before Resolve, so it sees the FileData before any Then
                    // handler.
                    var d = JsonConvert.DeserializeObject<FileData>(response.DataAsText);
                    if (callback != null)
                    {
                        callback(d);
                    }
                    deferred.Resolve(d);
                }
                else
                {
                    Debug.LogError($"Failed to upload file: {response.DataAsText}, {response.Message} : {path}");
                    deferred.Reject(response.DataAsText);
                }
            });
            request.AddHeader("token", ApplicationConfig.ApplicationToken);
            request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());

            request.AddBinaryData("file", FileSchema, fileName);
            if (onUploadProgress != null)
            {
                request.OnUploadProgress = onUploadProgress;
            }

            request.Send();
            return deferred.Promise;
        }

        /// <summary>
        /// Header names are compared case sensitively, and only the first value is returned; null when
        /// absent.
        /// </summary>
        public static string getHeader(HTTPResponse res, string headerName)
        {
            foreach (var kv in res.Headers)
            {
                if (kv.Key == headerName)
                {
                    var data = kv.Value;
                    if (data.Count > 0)
                    {
                        return data[0];
                    }
                }
            }
            return null;
        }

        public static string getHeader(UnityWebRequest res, string headerName)
        {
            return res.GetResponseHeader(headerName);
        }
        #endregion
                                            }
                                        }
