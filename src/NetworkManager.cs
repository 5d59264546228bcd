/*
 * Wraps the server's procedure, file and generic REST calls in promises for a Unity scene. Static
 * procedure and file methods build URLs from ApplicationConfig's server endpoint and active
 * domain, attach token and platform headers, and send them in one of two ways. Some go through
 * BestHTTP, whose callback settles a Deferred; others go through a UnityWebRequest that the
 * scene's NetworkManager instance runs as a coroutine. The generic WebRequest methods serialize a
 * body to JSON or raw bytes, run the request the same coroutine way, and resolve with the raw
 * request, its text or a deserialized object. Anything routed through Instance needs an active
 * NetworkManager in the scene to start the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using BestHTTP;
using uPromise;
using SELVEVIK.Runtime.Data;
using UnityEngine.Networking;
using Newtonsoft.Json;
using SELVEVIK.Static;
using SELVEVIK.Data;

public class NetworkManager : MonoBehaviour
{
    /// <summary>
    /// Joined with the active domain and project identifier to form the LocalPath string in the
    /// procedure list calls, e.g. domain "d" and project "p" give "d_Procedures_p".
    /// </summary>
    public static string LocalProceduresPathPrefix = "Procedures";
    public static NetworkManager instance;
    /// <summary>
    /// Lazily resolves the singleton: when the cached field is empty, or holds a destroyed Unity
    /// object that compares as false, the scene is searched with FindObjectOfType, which yields
    /// null if no NetworkManager exists.
    /// </summary>
    public static NetworkManager Instance
    {
        get
        {
            if (!instance)
            {//Request it from scene ...
                instance = FindObjectOfType<NetworkManager>();
            }
            return instance;
        }
        set => instance = value;
    }
    void Start()
    {
        // Registers this component only if no instance is known yet, so a second NetworkManager in
        // the scene leaves the first one in place.
        if (!Instance)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Fetches the project's procedures through a coroutine on Instance and settles the promise
    /// from inside the completion callback.
    /// </summary>
    public static Promise<List<SELVEVIK.Data.Procedure>> GetAllProcedures(string projectIdentifier)
    {
        var LocalPath = ApplicationConfig.ActiveDomain + "_" + NetworkManager.LocalProceduresPathPrefix + "_" + projectIdentifier;
        var def = new Deferred<List<SELVEVIK.Data.Procedure>>();


        // The path segment spelled ProcedureManagment is used verbatim by every procedure route in
        // this class, so it has to match the server's route exactly.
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
                // A success status with an empty body counts as a failure and rejects with "empty"
                // instead of resolving with an empty list.
                if (webRequest.downloadHandler.text == "")
                {
                    def.Reject("empty");
                }
                else
                {
                    // The body must be a JSON array of procedures, e.g. [{...},{...}] resolves
                    // with a two-element list.
                    var res = JsonConvert.DeserializeObject<List<SELVEVIK.Data.Procedure>>(webRequest.downloadHandler.text);
                    def.Resolve(res);
                }

            }
        });

        return def.Promise;
    }
    /// <summary>
    /// Differs from GetAllProcedures only in the route it calls.
    /// </summary>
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

    /// <summary>
    /// Deletes through a GET to the Delete route via BestHTTP. Success resolves with the response
    /// text and an error status rejects with the body text.
    /// </summary>
    public static Promise<string> DeleteProcedure(string projectID)
    {
        var def = new Deferred<string>();

        var request = new HTTPRequest(new Uri($"{ApplicationConfig.ServerEndPoint}/ProcedureManagment/{ApplicationConfig.ActiveDomain}/{projectID}/Delete"), HTTPMethods.Get, (req, res) =>
        {
            // BestHTTP passes a null response when no answer arrived, so the rejection falls back
            // to the request's exception message, or to "Null response" when there is no exception
            // either.
            if (res == null)
            {
                def.Reject(req.Exception?.Message ?? "Null response");
                return;
            }
            if (res.IsSuccess)
            {
                def.Resolve(res.DataAsText);
            }
            else
            {
                def.Reject(res.DataAsText);
            }
        });

        // Headers must be added before Send; every BestHTTP call in this class sends the
        // application token and the platform string from GetOperationSystem.
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        request.Send();
        return def.Promise;
    }
    /// <summary>
    /// PUT that moves a procedure into newFolder; newFolder goes into the URL path as given, so it
    /// must already be a valid single path segment.
    /// </summary>
    public static Promise<string> changeProcedureFolder(string projectID, string newFolder)
    {
        var def = new Deferred<string>();
        var request = new HTTPRequest(new Uri($"{ApplicationConfig.ServerEndPoint}/ProcedureManagment/{ApplicationConfig.ActiveDomain}/changeFolder/{projectID}/{newFolder}"), HTTPMethods.Put, (req, res) =>
        {
            if (res.IsSuccess)
            {
                def.Resolve(res.DataAsText);
            }
            else
            {
                def.Reject(res.DataAsText);
            }
        });
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());

        request.Send();
        return def.Promise;
    }
    public static Promise<string> RenameProcedure(string procedureId,string newName)
    {
        var def = new Deferred<string>();
        // EscapeDataString keeps the new name inside one path segment, e.g. "Step 1/2" is sent as
        // "Step%201%2F2".
        var request = new HTTPRequest(new Uri($"{ApplicationConfig.ServerEndPoint}/ProcedureManagment/{ApplicationConfig.ActiveDomain}/RenameProcedure/{procedureId}/{Uri.EscapeDataString(newName)}"), HTTPMethods.Put, (req, res) =>
        {
            if (res.IsSuccess)
            {
                def.Resolve(res.DataAsText);
            }
            else
            {
                def.Reject(res.DataAsText);
            }
        });
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());

        request.Send();
        return def.Promise;
    }

    /// <summary>
    /// Drops the cache path from GetFileFromServerWithCache and forwards only the bytes; a
    /// rejection is passed on with the same error value.
    /// </summary>
    public static Promise<byte[]> GetFileFromServer(string fileID)
    {
        Deferred<byte[]> deferred = new Deferred<byte[]>();
        GetFileFromServerWithCache(fileID).Then(pair =>
        {
            deferred.Resolve(pair.Item1);
        }).Fail(err =>
        {
            deferred.Reject(err);
        });
        return deferred.Promise;
    }
    /// <summary>
    /// fileID is used as the complete download URL. On success the promise resolves with the body
    /// bytes and the path BestHTTP constructed for the response's cache file.
    /// </summary>
    public static Promise<(byte[] bytes, string path)> GetFileFromServerWithCache(string fileID)
    {
        Deferred<(byte[] bytes, string path)> deferred = new Deferred<(byte[] bytes, string path)>();
        try
        {
            var request = new HTTPRequest(new Uri(fileID), HTTPMethods.Get, (req, res) =>
            {
                if (res.IsSuccess)
                {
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
            // new Uri throws UriFormatException for a malformed fileID; the error is logged and
            // the rejection is handed to CallInXFrames with a count of 1, so the promise still
            // settles instead of the exception escaping.
            Debug.LogError("Bad Uri given in GetFileFromServer: " + fileID);
            Extensions.CallInXFrames(Functions.Instance, () =>
            {
                deferred.Reject("Bad Uri given in GetFileFromServer: " + fileID);
            }, 1);
        }
        catch (Exception e)
        {
            // Any other exception while building or sending the request is handled the same way,
            // with its message in the rejection text.
            Debug.LogError("General Exception in GetFileFromServer. Exception : " + e.Message);

            Extensions.CallInXFrames(Functions.Instance, () =>
            {
                deferred.Reject("General Exception in GetFileFromServer. Exception : " + e.Message);
            }, 1);
        }
        return deferred.Promise;
    }
    /// <summary>
    /// Splits a FileSchema into its download URL (FileId) and local file name (_id) for the
    /// callback-based, disk-cached download.
    /// </summary>
    public static void GetFileFromServer(FileSchema fileId, Action<byte[]> callback)
    {
        GetFileFromServer(fileId.FileId, fileId._id, callback);
    }
    /// <summary>
    /// Callback-based download cached on disk under fileName. An empty or null fileName returns
    /// without ever calling the callback, and a failed download calls it with null.
    /// </summary>
    private static void GetFileFromServer(string url, string fileName, Action<byte[]> callback)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            return;
        }
        string PathToFile = fileName;
        try
        {
            // An existing local file is read and returned without sending any request.
            if (UnifiedIO.File.Exists(PathToFile))
            {
                callback(UnifiedIO.File.ReadBytes(PathToFile));
                return;
            }
        }
        catch (Exception _er)
        {
            // A failing existence check or read is only logged, and the code falls through to
            // downloading the file.
            Debug.LogError(_er);
        }

        var request = new HTTPRequest(new Uri(url), HTTPMethods.Get, (originalRequest, response) =>
        {
            if (response == null)
            {
                Debug.LogError("Res is null!");
                Debug.LogError(originalRequest.Exception);
                callback(null);
                return;
            }

            if (response.IsSuccess)
            {
                {
                    try
                    {
                        // A failed write is only logged; the downloaded bytes still reach the
                        // callback, and the next call finds no file and downloads again.
                        UnifiedIO.File.WriteBytes(PathToFile, response.Data);
                    }
                    catch (Exception _ex)
                    {
                        Debug.LogError(_ex);
                    }
                    Debug.Log(PathToFile + "+Was Saved");
                    callback(response.Data);
                }
            }
            else
            {
                callback(null);
                Debug.LogError("Failed to get file: " + response.DataAsText);
            }
        });
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());

        request.Send();
    }
    /// <summary>
    /// Upload a file to the server. 
    /// </summary>
    /// <returns> A promise that returns the file data of the uploaded file on the server. </returns>
    public static Promise<FileData> SendFileToServer(byte[] FileSchema, string fileName, Action<FileData> callback = null, OnProgressDelegate onUploadProgress = null, bool saveLocallyIfFailed = false, Action<byte[]> OnNoNetwork = null)
    {
        // Uploads the bytes as a multipart form field named "file" under fileName and resolves
        // with the server's FileData for the stored file.
        Deferred<FileData> deferred = new Deferred<FileData>();
        var path = $"{ApplicationConfig.ServerEndPoint}/FileIO/{ApplicationConfig.ActiveDomain}/UploadFile";

        var request = new HTTPRequest(new Uri(path), HTTPMethods.Post, (originalRequest, response) =>
        {
            if (response == null)
            {
                // With saveLocallyIfFailed set, a missing response hands the original bytes to
                // OnNoNetwork instead of rejecting; otherwise the request exception is logged and
                // the promise rejects with "Null response".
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
                // The optional callback receives the parsed FileData before the promise resolves,
                // so callback handlers run ahead of any Then handlers.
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
        // The progress delegate is attached only when one is given.
        if (onUploadProgress != null)
        {
            request.OnUploadProgress = onUploadProgress;
        }

        request.Send();
        return deferred.Promise;
    }

    public static Sprite CreateSprite(byte[] bytes)
    {
        // The 2x2 size is only a starting point, because LoadImage resizes the texture to the
        // decoded image.
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, true, false);
        texture.filterMode = FilterMode.Bilinear;
        var img = texture;
        img.LoadImage(bytes);
        // The sprite covers the whole image with a centred pivot at 100 pixels per unit, e.g. a
        // 512x256 PNG gives a 5.12 by 2.56 unit sprite.
        return Sprite.Create(img, new Rect(0.0f, 0.0f, img.width, img.height), new Vector2(0.5f, 0.5f), 100.0f);
    }

    #region Requests
    /// <summary>
    /// Settles an untyped Deferred from a coroutine: a network error rejects with the error string,
    /// while anything else, including an HTTP error status, resolves with the body text. The
    /// request is disposed after the Deferred is settled.
    /// </summary>
    public void ProcessUnityWebRequest(UnityWebRequest request, Deferred d)
    {
        StartCoroutine(ProcessUnityWebRequestIe(request, d));
    }

    public IEnumerator ProcessUnityWebRequestIe(UnityWebRequest request, Deferred d)
    {
        yield return request.SendWebRequest();
        if (request.isNetworkError)
        {
            d.Reject(request.error);
        }
        else
        {
            d.Resolve(request.downloadHandler.text);
        }
        request.Dispose();
    }

    /// <summary>
    /// Runs the request as a coroutine on this MonoBehaviour, so the game object must be active.
    /// The action sees the finished request and must read everything it needs before returning,
    /// because the request is disposed straight afterwards.
    /// </summary>
    public void ProcessUnityWebRequestAction(UnityWebRequest request, Action<UnityWebRequest> action)
    {
        StartCoroutine(ProcessUnityWebRequestIe(request, action));
    }

    public IEnumerator ProcessUnityWebRequestIe(UnityWebRequest request, Action<UnityWebRequest> action)
    {
        Debug.Log("Sending request: " + request.url);
        yield return request.SendWebRequest();
        action.Invoke(request);
        request.Dispose();
    }
    /// <summary>
    /// Verb-specific wrappers only choose the UnityWebRequest factory and verb; WebRequestGeneral
    /// joins relPath to the server endpoint.
    /// </summary>
    public Promise<T> WebRequestPost<T>(string relPath, object data = null, Dictionary<string, string> headers = null, bool isBinary = false, bool delCookies = false)
    {

        return WebRequestGeneral<T>(relPath, data, headers, isBinary, delCookies, UnityWebRequest.PostWwwForm, "POST");
    }

    /// <summary>
    /// Same as WebRequestPost, except that relPath is used as the complete URL with no server
    /// endpoint prefix.
    /// </summary>
    public Promise<T> WebRequestPostFull<T>(string relPath, object data = null, Dictionary<string, string> headers = null, bool isBinary = false,
        bool delCookies = false)
    {

        return WebRequestGeneralFull<T>(relPath, data, headers, isBinary, delCookies, UnityWebRequest.PostWwwForm, "POST");
    }


    public Promise<T> WebRequestPut<T>(string relPath, object data = null, Dictionary<string, string> headers = null, bool isBinary = false, bool delCookies = false)
    {
        return WebRequestGeneral<T>(relPath, data, headers, isBinary, delCookies, UnityWebRequest.Put, "PUT");
    }

    /// <summary>
    /// The GET factory ignores the verb argument; data, when given, is still attached as an upload
    /// body.
    /// </summary>
    public Promise<T> WebRequestGet<T>(string relPath, object data = null, Dictionary<string, string> headers = null, bool isBinary = false, bool delCookies = false)
    {
        return WebRequestGeneral<T>(relPath, data, headers, isBinary, delCookies, (endpoint, method) => UnityWebRequest.Get(endpoint), "GET");
    }

    /// <summary>
    /// This gets sent directly to REST API, i.e. ApplicationConfig.ServerEndPoint.
    /// </summary>
    /// <param name="relPath"> Path to send request to. </param>
    public Promise<T> WebRequestGeneral<T>(string relPath, object data = null, Dictionary<string, string> headers = null, bool isBinary = false, bool delCookies = false, Func<string, string, UnityWebRequest> call = null, string verb = null)
    {
        // The promise's outcome depends on T, and the body, headers and cookie setting are applied
        // before the request starts on the coroutine.
        var deferred = new Deferred<T>();
        var path = $"{ApplicationConfig.ServerEndPoint}/{relPath}";
        // Without a factory, the default uses the captured full path and verb and ignores the
        // arguments it is called with.
        call = call != null ? call : (newPath, newVerb) => UnityWebRequest.PostWwwForm(path, verb);

        var www = call(path, verb);
        if (data != null)
        {
            byte[] bytes;
            // isBinary requires data to be a byte[], otherwise the cast throws; other data is
            // serialized with Json.NET and UTF-8 encoded, e.g. new { a = 1 } becomes the bytes of
            // {"a":1}.
            if (isBinary)
            {
                bytes = (byte[])data;
            }
            else
            {
                var jsonReqBodyStr = JsonConvert.SerializeObject(data);
                bytes = Encoding.UTF8.GetBytes(jsonReqBodyStr);
            }
            // This replaces whatever upload handler the factory created.
            www.uploadHandler = new UploadHandlerRaw(bytes);
        }

        www.SetRequestHeader("token", ApplicationConfig.ApplicationToken);
        // Content-Type is set to application/json whether or not the body is binary, and caller
        // headers are applied after these defaults.
        www.SetRequestHeader("Content-Type", "application/json");
        www.SetRequestHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        if (!String.IsNullOrEmpty(ApplicationConfig.DeviceId))
        {
            www.SetRequestHeader("deviceId", ApplicationConfig.DeviceId);
        }

        if (headers != null)
        {
            foreach (var pair in headers)
            {
                www.SetRequestHeader(pair.Key, pair.Value);
            }
        }
        if (delCookies)
        {
            // Clearing the cookie cache before sending keeps cookies stored by earlier requests
            // out of this one.
            UnityWebRequest.ClearCookieCache();
        }
        ProcessUnityWebRequestAction(www, (webRequest) =>
        {
            // With T = UnityWebRequest the request itself resolves whatever its status, leaving
            // all error checks to the caller.
            if (typeof(T) == typeof(UnityWebRequest))
            {
                deferred.Resolve(webRequest);
            }
            else
            {
                if (!webRequest.isNetworkError && !webRequest.isHttpError)
                {
                    try
                    {
                        T val;
                        // A string T receives the raw body text; any other T is parsed as JSON,
                        // e.g. T = int with body "42" resolves 42. A parse exception is logged and
                        // rejects with the request.
                        if (typeof(T) == typeof(string))
                        {
                            val = (T)Convert.ChangeType(webRequest.downloadHandler.text, typeof(T));
                        }
                        else
                        {
                            val = JsonConvert.DeserializeObject<T>(webRequest.downloadHandler.text);
                        }

                        deferred.Resolve(val);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError($"Error deserializing returned value to type {typeof(T)}: {webRequest.downloadHandler.text}\n{e.Message}");
                        deferred.Reject(webRequest);
                    }
                }
                else
                {
                    // Errors reject with the UnityWebRequest itself rather than a message, so Fail
                    // handlers can read responseCode and error from it.
                    Debug.LogError($"{(webRequest.isHttpError ? "HTTP Error" : "Network Error")} {webRequest.responseCode} for call {path}");
                    Debug.LogError(webRequest.error);
                    deferred.Reject(webRequest);
                }
            }
        });
        return deferred.Promise;
    }
    public Promise<T> WebRequestGeneralFull<T>(string path, object data = null, Dictionary<string, string> headers = null, bool isBinary = false, bool delCookies = false, Func<string, string, UnityWebRequest> call = null, string verb = null)
    {
        // Same steps and results as WebRequestGeneral, except that path is the complete URL and is
        // not joined to the server endpoint.
        var deferred = new Deferred<T>();
        call = call != null ? call : (newPath, newVerb) => UnityWebRequest.PostWwwForm(path, verb);

        var www = call(path, verb);
        if (data != null)
        {
            byte[] bytes;
            if (isBinary)
            {
                bytes = (byte[])data;
            }
            else
            {
                var jsonReqBodyStr = JsonConvert.SerializeObject(data);
                bytes = Encoding.UTF8.GetBytes(jsonReqBodyStr);
            }
            www.uploadHandler = new UploadHandlerRaw(bytes);
        }

        www.SetRequestHeader("token", ApplicationConfig.ApplicationToken);
        www.SetRequestHeader("Content-Type", "application/json");
        www.SetRequestHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        if (!String.IsNullOrEmpty(ApplicationConfig.DeviceId))
        {
            www.SetRequestHeader("deviceId", ApplicationConfig.DeviceId);
        }

        if (headers != null)
        {
            foreach (var pair in headers)
            {
                www.SetRequestHeader(pair.Key, pair.Value);
            }
        }
        if (delCookies)
        {
            UnityWebRequest.ClearCookieCache();
        }
        ProcessUnityWebRequestAction(www, (webRequest) =>
        {
            if (typeof(T) == typeof(UnityWebRequest))
            {
                deferred.Resolve(webRequest);
            }
            else
            {
                if (!webRequest.isNetworkError && !webRequest.isHttpError)
                {
                    try
                    {
                        T val;
                        if (typeof(T) == typeof(string))
                        {
                            val = (T)Convert.ChangeType(webRequest.downloadHandler.text, typeof(T));
                        }
                        else
                        {
                            val = JsonConvert.DeserializeObject<T>(webRequest.downloadHandler.text);
                        }

                        deferred.Resolve(val);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError($"Error deserializing returned value to type {typeof(T)}: {webRequest.downloadHandler.text}\n{e.Message}");
                        deferred.Reject(webRequest);
                    }
                }
                else
                {
                    Debug.LogError($"{(webRequest.isHttpError ? "HTTP Error" : "Network Error")} {webRequest.responseCode} for call {path}");
                    Debug.LogError(webRequest.error);
                    deferred.Reject(webRequest);
                }
            }
        });
        return deferred.Promise;
    }

    /// <summary>
    /// Looks up a BestHTTP header by exact, case-sensitive key and returns its first value; a
    /// missing header, or one with no values, gives null.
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
/// <summary>
/// Accepts a server certificate only when an X.509 chain can be built for it, with revocation
/// checking turned off; a certificate that fails to parse or any exception while building counts as
/// rejected.
/// </summary>
public class WebRequestCert : CertificateHandler
{
    protected override bool ValidateCertificate(byte[] certificateData)
    {
        try
        {
            var certificate = new X509Certificate2(certificateData);
            var chain = new X509Chain();
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            return chain.Build(certificate);
        }
        catch (Exception)
        {
            return false;
        }
    }
}
