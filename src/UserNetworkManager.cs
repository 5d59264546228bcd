/*
 * Calls the server's user, project and procedure endpoints and hands each result back as a
 * uPromise Promise. Each method creates a Deferred and starts one request, then returns the
 * promise before any response arrives. The request goes through one of three routes: a BestHTTP
 * HTTPRequest on an absolute URL built from ApplicationConfig.ServerEndPoint, a
 * NetworkManager.Instance helper given a relative path, or GenericNetwork. The request's callback
 * then resolves or rejects that Deferred. Shared state is read from ApplicationConfig (domain or
 * workspace, token, device id, active user), and Login writes the active user and runtime token
 * back into it. GetAllDomainUsers and GetAllDomainUsersPaged also share one local cache file.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using SELVEVIK.Lists;
using SELVEVIK.NetworkManager;
using SELVEVIK.NetworkManagement.Core;
using UnityEngine.Networking;
using uPromise;

public class UserNetworkManager
{
    /// <summary>
    /// Cache file path used by both domain-user listings: each writes a response body here and
    /// reads it back when its request gets no response. It is public, static and not readonly, so
    /// reassigning it moves both the reads and the writes.
    /// </summary>
    public static string DomainUsersPath = "DomainUsersPath";

    /// <summary>
    /// JSON body for ResetPassword. Newtonsoft writes the field name as-is, so the server receives
    /// {"email": ...}.
    /// </summary>
    public class ResetData
    {
        public string email;
    }

    /// <summary>
    /// Rejects with the raw response body; a transport failure leaves res null and rejects with
    /// "fail".
    /// </summary>
    public static Promise<bool> ResetPassword(string username)
    {
        var deferred = new Deferred<bool>();

        // BestHTTP needs an absolute Uri, so the server endpoint is prefixed here. A malformed
        // endpoint makes new Uri throw synchronously, before any promise is returned.
        var url = $"{ApplicationConfig.ServerEndPoint}/users/resetPassword";
        var data = new ResetData();
        // The username argument is sent in the email field.
        data.email = username;
        var req = new HTTPRequest(new Uri(url), HTTPMethods.Post, (req, res) =>
        {
            if (res == null)
            {
                deferred.Reject("fail");
                return;
            }
            if (res.IsSuccess)
            {
                deferred.Resolve(true);
            }
            else
            {
                // A response with an error status rejects with its body text, so callers can show
                // the server's own message.
                deferred.Reject(res.DataAsText);
            }
        });

        // SetHeader replaces any existing Content-Type, while AddHeader appends. deviceId is added
        // only when configured, so an empty or null id sends no such header.
        req.SetHeader("Content-Type", "application/json");
        if (!string.IsNullOrEmpty(ApplicationConfig.DeviceId))
            req.AddHeader("deviceId", ApplicationConfig.DeviceId);

        // The body must be set on RawData before Send; without this the POST would go out empty.
        var raw = JsonConvert.SerializeObject(data);
        req.RawData = System.Text.Encoding.UTF8.GetBytes(raw);
        // Lets the request follow up to six redirects. GetAllDomainUsers, GetAllDomainUsersPaged,
        // FetchUsers, GetUser and GetCurrentUser do not set this.
        req.MaxRedirects = 6;
        req.Send();

        return deferred.Promise;
    }

    public static Promise<Procedure> GetConnectedProcedureById(string id, string mainProcedureId, string domain = null)
    {
        var deferred = new Deferred<Procedure>();

        // Only a null domain falls back to ActiveDomain. An empty string is kept, giving a path
        // such as "ProcedureManagment/published//abc/ConnectedProcedure/xyz".
        var dom = domain ?? ApplicationConfig.ActiveDomain;
        var url =
            $"ProcedureManagment/published/{dom}/{id}/ConnectedProcedure/{mainProcedureId}";
        // Logs the relative path, not a full URL, because the base is not added here.
        UnityEngine.Debug.Log("UserNetworkManager.GetConnectedProcedureById():  Procedure path for web request: " + url);
        NetworkManager.Instance.WebRequestGet<Procedure>(url, null, null, false, false).Then((res) =>
        {
            // A null result rejects with "fail" rather than resolving with null, so a resolved
            // Procedure is never null.
            if (res != null)
            {
                deferred.Resolve(res);
                return;
            }

            deferred.Reject("fail");
        }).Fail((err) =>
        {
            // The failure value is read as the UnityWebRequest, so the reason reads "Fail
            // <status>, <error>, <body>", for example "Fail 404, ..." for a missing procedure.
            UnityWebRequest errReq = (UnityWebRequest)err;
            deferred.Reject($"Fail {errReq.responseCode}, {errReq.error}, {errReq.downloadHandler.text}");
        });
        return deferred.Promise;
    }
    
    public static Promise<Procedure> GetProcedureById(string id, string domain = null)
    {
        var deferred = new Deferred<Procedure>();
        
        var dom = domain ?? ApplicationConfig.ActiveDomain;
        var url =
            $"ProcedureManagment/published/{dom}/{id}";
        // The permission-workspace header repeats the same resolved domain that is in the path.
        // GetConnectedProcedureById passes null headers instead.
        Dictionary<string,string> headers = null;
        headers = new Dictionary<string, string>()
        {
            { "permission-workspace", dom }
        };

        NetworkManager.Instance.WebRequestGet<Procedure>(url, null, headers, false, false).Then((res) =>
        {
            if (res != null)
            {
                deferred.Resolve(res);
                return;
            }

            deferred.Reject("fail");
        }).Fail((err) =>
        {
            UnityWebRequest errReq = (UnityWebRequest)err;
            deferred.Reject($"Fail {errReq.responseCode}, {errReq.error}, {errReq.downloadHandler.text}");
        });
        return deferred.Promise;
    }

    /// <summary>
    /// POST body for GetAttached3DProcedures. The field names become the JSON keys twoDProcedureId,
    /// threeDIds and isPublished.
    /// </summary>
    private class GetAttached3DProceduresData
    {
        public string twoDProcedureId;
        public List<string> threeDIds;
        public bool isPublished;
    }

    /// <summary>
    /// Always uses ActiveDomain, with no override parameter. By default (published = true) the
    /// published form of the attached items is asked for.
    /// </summary>
    public static Promise<List<Procedure>> GetAttached3DProcedures(string twoDProcedureId, List<string> threeDProcedureIds, bool published = true)
    {
        GetAttached3DProceduresData data = new GetAttached3DProceduresData();
        data.twoDProcedureId = twoDProcedureId;
        // The caller's list is put in the body as given; a null list is serialized as JSON null.
        data.threeDIds = threeDProcedureIds;
        data.isPublished = published;

        var deferred = new Deferred<List<Procedure>>();

        var url =
            $"ProjectManagment/{ApplicationConfig.ActiveDomain}/get-attached-3d-items";
        NetworkManager.Instance.WebRequestPost<List<Procedure>>(url, data, null, false, false).Then((res) =>
        {
            if (res != null)
            {
                deferred.Resolve(res);
                return;
            }

            deferred.Reject("fail");
        }).Fail((err) =>
        {
            UnityWebRequest errReq = (UnityWebRequest)err;
            deferred.Reject($"Fail {errReq.responseCode}, {errReq.error}, {errReq.downloadHandler.text}");
        });
        return deferred.Promise;
    }

    /// <summary>
    /// Posts with no body and no token or deviceId header; the validation id in the path is the
    /// only credential sent. A status of 200 or 304 resolves true. Any other status that passes
    /// IsSuccess resolves false. No response or an error status rejects with "fail".
    /// </summary>
    public static Promise<bool> ValidateUser(string validationId, string domain)
    {
        var deferred = new Deferred<bool>();

        var req = new HTTPRequest(new Uri($"{ApplicationConfig.ServerEndPoint}/users/{domain}/{validationId}"), HTTPMethods.Post, (req, res) =>
        {
            if (res == null)
            {
                deferred.Reject("fail");
                return;
            }
            if (res.IsSuccess)
            {
                deferred.Resolve(res.StatusCode == 200 || res.StatusCode == 304);
            }
            else
            {
                deferred.Reject("fail");
            }
        });

        req.SetHeader("Content-Type", "application/json");
        req.MaxRedirects = 6;
        req.Send();
        return deferred.Promise;
    }

    /// <summary>
    /// Resolves with the response body as plain text; it is not JSON-decoded. The two rejection
    /// reasons differ: "fail" means no response or an error status, and "failed" means a success
    /// status other than 200 or 304.
    /// </summary>
    public static Promise<string> GetProjectFromId(string projectId)
    {
        var deferred = new Deferred<string>();
        var req = new HTTPRequest(new Uri($"{ApplicationConfig.ServerEndPoint}/ProjectManagment/{ApplicationConfig.ActiveDomain}/{projectId}/GetProjectName"), HTTPMethods.Get, (req, res) =>
        {
            if (res == null)
            {
                deferred.Reject("fail");
                return;
            }
            if (res.IsSuccess)
            {
                if (res.StatusCode == 200 || res.StatusCode == 304)
                {

                    deferred.Resolve(res.DataAsText);
                }
                else
                    deferred.Reject("failed");
            }
            else
            {
                deferred.Reject("fail");
            }
        });
        req.SetHeader("Content-Type", "application/json");
        // This request and the other collaborator and device calls send the application token and
        // platform headers so the server can identify the caller.
        req.AddHeader("token", ApplicationConfig.ApplicationToken);
        req.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        if (!string.IsNullOrEmpty(ApplicationConfig.DeviceId))
            req.AddHeader("deviceId", ApplicationConfig.DeviceId);

        req.MaxRedirects = 6;
        req.Send();
        return deferred.Promise;
    }

    /// <summary>
    /// A PUT with no body; the collaborator id in the path is all the server gets. It resolves with
    /// the fixed string "ok", not the body. The rejection reasons follow the same "fail"/"failed"
    /// split as GetProjectFromId.
    /// </summary>
    public static Promise<string> JoinCollaborator(string collaboratorId)
    {
        var deferred = new Deferred<string>();
        var req = new HTTPRequest(new Uri($"{ApplicationConfig.ServerEndPoint}/ProjectManagment/{ApplicationConfig.ActiveDomain}/{collaboratorId}/JoinCollaborator"), HTTPMethods.Put, (req, res) =>
        {
            if (res == null)
            {
                deferred.Reject("fail");
                return;
            }
            if (res.IsSuccess)
            {
                if (res.StatusCode == 200 || res.StatusCode == 304)
                {
                    deferred.Resolve("ok");
                }
                else
                    deferred.Reject("failed");
            }
            else
            {
                deferred.Reject("fail");
            }
        });
        req.SetHeader("Content-Type", "application/json");
        req.AddHeader("token", ApplicationConfig.ApplicationToken);
        req.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        if (!string.IsNullOrEmpty(ApplicationConfig.DeviceId))
            req.AddHeader("deviceId", ApplicationConfig.DeviceId);
        req.MaxRedirects = 6;
        req.Send();
        return deferred.Promise;
    }

    /// <summary>
    /// Shape of the GetInviteEmail response. A key missing from the JSON leaves email null and
    /// isUser false.
    /// </summary>
    public class InviteMailRet
    {
        public string email;
        public bool isUser;
    }

    /// <summary>
    /// Sends no token, because the domain and validation id in the path select the invite.
    /// </summary>
    public static Promise<InviteMailRet> GetInviteEmail(string domain , string ValidationId)
    {
       
        // This starting instance is replaced by the deserialized one before it is resolved; it is
        // never returned as it is.
        InviteMailRet ret = new InviteMailRet();
        var url = $"{ApplicationConfig.ServerEndPoint}/users/{domain}/GetInviteEmail/{ValidationId}";
        var deferred = new Deferred<InviteMailRet>();
        var req = new HTTPRequest(new Uri(url), HTTPMethods.Get, (req, res) =>
        {
            if (res == null)
            {
                deferred.Reject("fail");
                return;
            }
            if (res.IsSuccess)
            {
                if (res.StatusCode == 200 || res.StatusCode == 304)
                {
                    // A body of "null" deserializes to null, and the promise resolves with null.
                    ret = JsonConvert.DeserializeObject<InviteMailRet>(res.DataAsText);
                    deferred.Resolve(ret);
                }
                else
                    deferred.Reject("fail");
            }
            else
            {
                deferred.Reject("fail");
            }
        });
        req.SetHeader("Content-Type", "application/json");
        req.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        if (!string.IsNullOrEmpty(ApplicationConfig.DeviceId))
            req.AddHeader("deviceId", ApplicationConfig.DeviceId);
        req.MaxRedirects = 6;
        req.Send();
        return deferred.Promise;
    }

    /// <summary>
    /// Sends an HTTP DELETE to DeletePendingCollaborator. Its status handling matches
    /// JoinCollaborator, resolving "ok" on 200 or 304.
    /// </summary>
    public static Promise<string> DeleteCollaborator(string collaboratorId)
    {
        var deferred = new Deferred<string>();
        var req = new HTTPRequest(new Uri($"{ApplicationConfig.ServerEndPoint}/ProjectManagment/{ApplicationConfig.ActiveDomain}/{collaboratorId}/DeletePendingCollaborator"), HTTPMethods.Delete, (req, res) =>
        {
            if (res == null)
            {
                deferred.Reject("fail");
                return;
            }
            if (res.IsSuccess)
            {
                if(res.StatusCode == 200 || res.StatusCode == 304)
                {
                    deferred.Resolve("ok");
                }
                else
                    deferred.Reject("failed");
            }
            else
            {
                deferred.Reject("fail");
            }
        });
        req.SetHeader("Content-Type", "application/json");
        req.AddHeader("token", ApplicationConfig.ApplicationToken);
        req.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        if (!string.IsNullOrEmpty(ApplicationConfig.DeviceId))
            req.AddHeader("deviceId", ApplicationConfig.DeviceId);
        req.MaxRedirects = 6;
        req.Send();
        return deferred.Promise;
    }

    /// <summary>
    /// The account email and password go in the JSON body, with deviceIdx naming which device to
    /// disconnect; no deviceId header is sent. The promise resolves with a string either way: "ok"
    /// on 200 or 304, otherwise the body of the response. Callers should therefore compare the
    /// result with "ok". An error status rejects with the HTTPResponse object itself, not a string.
    /// </summary>
    public static Promise<string> DisconnectDevice(string username, string password, int deviceIdx)
    {
        var deferred = new Deferred<string>();

        var url = $"{ApplicationConfig.ServerEndPoint}/users/DisconnectDevice";
        var data = new DisconnectDeviceInfo();
        data.email = username;
        data.password = password;
        data.deviceIndex = deviceIdx;
        var req = new HTTPRequest(new Uri(url), HTTPMethods.Post, (req, res) =>
        {
            if (res == null)
            {

                deferred.Reject("fail");
                return;
            }
            if (res.IsSuccess)
            {
                // Logs the body followed directly by the status, for example "...200".
                UnityEngine.Debug.Log(res.DataAsText + res.StatusCode.ToString());
                if (res.StatusCode == 200  || res.StatusCode == 304)
                {
                    try
                    {
                        deferred.Resolve("ok");
                    }
                    catch (Exception ex)
                    {
                        deferred.Resolve(res.DataAsText + res.StatusCode.ToString());
                        UnityEngine.Debug.LogError(ex);
                    }
                }
                else
                    deferred.Resolve(res.DataAsText);
            }
            else
            {
                deferred.Reject(res);
            }
        });

        req.SetHeader("Content-Type", "application/json");
        req.AddHeader("token", ApplicationConfig.ApplicationToken);
        req.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        var raw = JsonConvert.SerializeObject(data);
        req.RawData = System.Text.Encoding.UTF8.GetBytes(raw);
        req.MaxRedirects = 6;
        req.Send();
        return deferred.Promise;
    }

    /// <summary>
    /// No body: the device to disconnect is the caller's own, named by the token and deviceId
    /// headers. Results follow DisconnectDevice: "ok" on 200 or 304, the body on other success
    /// statuses, and the HTTPResponse on error statuses.
    /// </summary>
    public static Promise<string> DisconnectMyDevice()
    {
        var deferred = new Deferred<string>();

        var url = $"{ApplicationConfig.ServerEndPoint}/users/{ApplicationConfig.ActiveDomain}/DisconnectMyDevice";
        
        var req = new HTTPRequest(new Uri(url), HTTPMethods.Post, (req, res) =>
        {
            if (res == null)
            {

                deferred.Reject("fail");
                return;
            }
            if (res.IsSuccess)
            {
                UnityEngine.Debug.Log(res.DataAsText + res.StatusCode.ToString());
                if (res.StatusCode == 200 || res.StatusCode == 304)
                {
                    deferred.Resolve("ok");
                }
                else
                    deferred.Resolve(res.DataAsText);
            }
            else
            {
                deferred.Reject(res);
            }
        });
        
        req.SetHeader("Content-Type", "application/json");
        req.AddHeader("token", ApplicationConfig.ApplicationToken);
        if (!string.IsNullOrEmpty(ApplicationConfig.DeviceId))
            req.AddHeader("deviceId", ApplicationConfig.DeviceId);

        req.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        req.MaxRedirects = 6;
        req.Send();

        return deferred.Promise;
    }

    /// <summary>
    /// Asks the server whether this session must be forcibly disconnected.
    /// ApplicationConfig.ActiveUser must be set before the call, since its id is read while
    /// building the URL. The promise resolves with forceDisconnect. No response or an error status
    /// rejects with the value false.
    /// </summary>
    public static Promise<bool> DataPoll()
    {
        var deferred = new Deferred<bool>();

        var url = $"{ApplicationConfig.ServerEndPoint}/users/{ApplicationConfig.ActiveDomain}/{ApplicationConfig.ActiveUser.id}/dataPoll";
        var req = new HTTPRequest(new Uri(url), HTTPMethods.Post, (req, res) =>
        {
            if (res == null)
            {
                deferred.Reject(false);
                return;
            }
            if (res.IsSuccess)
            {
                if (res.StatusCode == 200 || res.StatusCode == 304)
                {
                    try
                    {
                        // If the body is "null", ret is null and reading forceDisconnect throws.
                        // The catch below turns that case, and any parse error, into a resolved
                        // false.
                        var ret = JsonConvert.DeserializeObject<DataPollInfo>(res.DataAsText);
                        deferred.Resolve(ret.forceDisconnect);
                    }
                    catch (Exception ex)
                    {
                        deferred.Resolve(false);
                        UnityEngine.Debug.LogError(ex);
                    }
                }
                else
                    deferred.Resolve(false);
            }
            else
            {
                deferred.Reject(false);
            }
        });

        req.SetHeader("Content-Type", "application/json");
        req.AddHeader("token", ApplicationConfig.ApplicationToken);
        req.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        if (!string.IsNullOrEmpty(ApplicationConfig.DeviceId))
            req.AddHeader("deviceId", ApplicationConfig.DeviceId);
        req.MaxRedirects = 6;
        req.Send();
        return deferred.Promise;
    }

    public static Promise<List<AppUser>> GetAllDomainUsers()
    {
        var deferred = new Deferred<List<AppUser>>();

        var url = $"{ApplicationConfig.ServerEndPoint}/users/{ApplicationConfig.ActiveDomain}/GetAllDomainUsers";
        var req = new HTTPRequest(new Uri(url), HTTPMethods.Get, (req, res) =>
        {
            if (res == null)
            {
                // Offline fallback. If the cache exists it is returned; otherwise the promise
                // resolves with an empty list, not a rejection, so callers never see a transport
                // failure here.
                if (UnifiedIO.File.Exists(DomainUsersPath))
                {
                    UnityEngine.Debug.Log("Loading users from local storage");
                    var users = JsonConvert.DeserializeObject<List<AppUser>>(UnifiedIO.File.ReadText(DomainUsersPath));
                    deferred.Resolve(users);
                }
                else
                    deferred.Resolve(new List<AppUser>()); 
                return;
            }

            if (res.IsSuccess)
            {
                try
                {
                    UnityEngine.Debug.Log(res.DataAsText);
                    // The cache is written before parsing, so a body that fails to parse still
                    // replaces the cached list and then rejects.
                    UnifiedIO.File.WriteText(DomainUsersPath,res.DataAsText);
                    var dele = JsonConvert.DeserializeObject<List<AppUser>>(res.DataAsText);
                    deferred.Resolve(dele);
                }
                catch(Exception e)
                {
                    deferred.Reject(res.DataAsText);
                }
            }
            else
            {
                deferred.Reject(res.DataAsText);
            }
        });       
        req.SetHeader("Content-Type", "application/json");
        req.AddHeader("token", ApplicationConfig.ApplicationToken);
        req.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        UnityEngine.Debug.Log(url);
        req.Send();
        return deferred.Promise;
    }


    /// <summary>
    /// The path puts maxCount before pageId: pageId 2 with maxCount 50 gives ".../get-users/50/2".
    /// </summary>
    public static Promise<List<AppUser>> GetAllDomainUsersPaged(int pageId, int maxCount)
    {
        var deferred = new Deferred<List<AppUser>>();

        var url = $"{ApplicationConfig.ServerEndPoint}/users/{ApplicationConfig.ActiveDomain}/get-users/{maxCount}/{pageId}";
        var req = new HTTPRequest(new Uri(url), HTTPMethods.Get, (req, res) =>
        {
            if (res == null)
            {
                // The cache holds whatever list was last written. This may be a different page, or
                // the full list from GetAllDomainUsers, because both methods share
                // DomainUsersPath.
                if (UnifiedIO.File.Exists(DomainUsersPath))
                {
                    UnityEngine.Debug.Log("Loading users from local storage");

                    var users = JsonConvert.DeserializeObject<List<AppUser>>(UnifiedIO.File.ReadText(DomainUsersPath));
                    deferred.Resolve(users);
                }
                else
                    deferred.Resolve(new List<AppUser>());
                return;
            }

            if (res.IsSuccess)
            {
                try
                {
                    UnityEngine.Debug.Log("User lis is = " + res.DataAsText);
                    var dele = JsonConvert.DeserializeObject<List<AppUser>>(res.DataAsText);
                    // Here the body is parsed before the cache is written, so a body that fails to
                    // parse leaves the previous cache in place.
                    UnifiedIO.File.WriteText(DomainUsersPath, res.DataAsText);
                    deferred.Resolve(dele);
                }
                catch (Exception e)
                {
                    deferred.Reject(res.DataAsText);
                }
            }
            else
            {
                UnityEngine.Debug.LogError(res.DataAsText);
                deferred.Reject(res.DataAsText);
            }
        });
        req.SetHeader("Content-Type", "application/json");
        req.AddHeader("token", ApplicationConfig.ApplicationToken);
        req.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        UnityEngine.Debug.Log(url);
        req.Send();
        return deferred.Promise;
    }

    /// <summary>
    /// POST body for GetSupportARUsersPagedWithSearch. Its field names become the JSON keys.
    /// </summary>
    private struct UsersSearchData
    {
        public int pageSize;
        public int pageNumber;
        public string searchStr;
        public string[] ignoredIds;
    }

    /// <summary>
    /// One page of the domain's users whose name or email holds searchStr, leaving out
    /// ignoredIds. Rejects with the response (null when none came).
    /// </summary>
    public static Promise<List<AppUser>> GetSupportARUsersPagedWithSearch(int pageNumber, int pageSize, string searchStr, string[] ignoredIds)
    {
        var deferred = new Deferred<List<AppUser>>();
        // GenericNetwork takes, in order: the success callback, the failure callback, the path
        // relative to the server and the body. The Deferred's Resolve is passed directly as the
        // success callback.
        GenericNetwork<List<AppUser>>.Post(
            deferred.Resolve,
            response => deferred.Reject(response),
            $"users/{ApplicationConfig.ActiveDomain}/get-users-with-search",
            new UsersSearchData
            {
                pageNumber = pageNumber,
                pageSize = pageSize,
                searchStr = searchStr,
                ignoredIds = ignoredIds
            });
        return deferred.Promise;
    }

    /// <summary>
    /// The users with the given ids, as the server finds them.
    /// </summary>
    public static Promise<List<AppUser>> GetMany(List<string> ids)
    {
        var deferred = new Deferred<List<AppUser>>();
        // The id list itself is the body, serialized as a JSON array.
        GenericNetwork<List<AppUser>>.Post(
            deferred.Resolve,
            response => deferred.Reject(response),
            $"users/{ApplicationConfig.ActiveDomain}/GetManyUsers",
            ids);
        return deferred.Promise;
    }

    /// <summary>
    /// GET by id under the active domain. A failure rejects with the response that GenericNetwork
    /// hands to the failure callback.
    /// </summary>
    public static Promise<AppUser> GetUserById(string id)
    {
        var deferred = new Deferred<AppUser>();
        GenericNetwork<AppUser>.Get(
            deferred.Resolve,
            response => deferred.Reject(response),
            $"users/{ApplicationConfig.ActiveDomain}/GetUserById/{id}");
        return deferred.Promise;
    }
    /// <summary>
    /// The search text is placed in the path, not sent as a query parameter. With no response the
    /// promise resolves with an empty list, and unlike the domain listings it reads no cache. An
    /// unparsable body or an error status rejects with the body text.
    /// </summary>
    public static Promise<List<AppUser>> FetchUsers(string name)
    {
        var deferred = new Deferred<List<AppUser>>();

        var url = $"{ApplicationConfig.ServerEndPoint}/TaskManagement/{ApplicationConfig.ActiveDomain}/{name}/SearchUser";
        var req = new HTTPRequest(new Uri(url), HTTPMethods.Get, (req, res) =>
        {
            if (res == null)
            {
                deferred.Resolve(new List<AppUser>());
                return;
            }
            
            if (res.IsSuccess)
            {
                try
                {
                    UnityEngine.Debug.Log(res.DataAsText);
                    var users = JsonConvert.DeserializeObject<List<AppUser>>(res.DataAsText);
                    deferred.Resolve(users);
                }
                catch(Exception e)
                {
                    deferred.Reject(res.DataAsText);
                }
            }
            else
            {
                deferred.Reject(res.DataAsText);
            }
        });       
        req.SetHeader("Content-Type", "application/json");
        req.AddHeader("token", ApplicationConfig.ApplicationToken);
        req.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        req.Send();
        return deferred.Promise;
    }

    public static Promise<AppUser> GetUser(string identifier)
    {
        var deferred = new Deferred<AppUser>();

        var url = $"{ApplicationConfig.ServerEndPoint}/users/{ApplicationConfig.ActiveDomain}/GetUser";
        // Only Email is filled in; any other AppUser members are serialized with their default
        // values.
        AppUser data = new AppUser()
        {
            Email = identifier
        };
        
        // Sends no token header, so the user is looked up by the identifier in the body alone.
        var req = new HTTPRequest(new Uri(url), HTTPMethods.Post, (req, res) =>
        {
            if (res == null)
            {
                deferred.Reject("fail");
                return;
            }
            if (res.IsSuccess)
            {
                try
                {
                    var user = JsonConvert.DeserializeObject<AppUser>(res.DataAsText);
                    // Logs the AppUser object itself, so the log shows whatever its ToString
                    // returns.
                    UnityEngine.Debug.Log(user);
                    deferred.Resolve(user);
                }
                catch (Exception ex)
                {
                    deferred.Reject(res.DataAsText);
                }
            }
            else
            {
                deferred.Reject(res.DataAsText);
            }
        });

        req.SetHeader("Content-Type", "application/json");
        req.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        var raw = JsonConvert.SerializeObject(data);
        req.RawData = System.Text.Encoding.UTF8.GetBytes(raw);
        req.Send();

        return deferred.Promise;
    }

    /// <summary>
    /// The user the current token belongs to, for a login that came with a token only (a deep
    /// link). Rejects when there is no response or it cannot be read.
    /// </summary>
    public static Promise<AppUser> GetCurrentUser()
    {
        var deferred = new Deferred<AppUser>();

        var url = $"{ApplicationConfig.ServerEndPoint}/users/{ApplicationConfig.ActiveDomain}/GetCurrentUser";
        // A GET with no body; the token header is what identifies the user.
        var req = new HTTPRequest(new Uri(url), HTTPMethods.Get, (req, res) =>
        {
            if (res == null)
            {
                deferred.Reject("fail");
                return;
            }
            if (res.IsSuccess)
            {
                try
                {
                    var user = JsonConvert.DeserializeObject<AppUser>(res.DataAsText);
                    deferred.Resolve(user);
                }
                catch (Exception ex)
                {
                    deferred.Reject(res.DataAsText);
                }
            }
            else
            {
                deferred.Reject(res.DataAsText);
            }
        });

        req.SetHeader("Content-Type", "application/json");
        req.AddHeader("token", ApplicationConfig.ApplicationToken);
        req.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        req.Send();

        return deferred.Promise;
    }

    /// <summary>
    /// A workspace user by the id the server gave it (AppUser.id), the form in which collaborators
    /// and chat senders name users. A failure rejects with the HTTPResponse.
    /// </summary>
    #region Moved from the namespaced copy
    // Members callers use that only SELVEVIK.NetworkManager.UserNetworkManager (037) held; that
    // copy is left out, since this one is built.
    public class LoginRequest {
        /// <summary>
        /// Login body. domain carries the workspace, and deviceType is set by Login.
        /// </summary>
        public string domain;
        public string email;
        public string password;
        public bool isChangeEmail;
        public string deviceType;
    }

    /// <summary>
    /// Shape of a successful login reply, read by Login for its user.
    /// </summary>
    public class LoginResponse {
        public AppUser user;
    }

    /// <summary>
    /// Uses ActiveWorkspace, not ActiveDomain, as the login domain, and identifies the client with
    /// deviceType "SDK". The promise carries no value; success is seen through
    /// ApplicationConfig.ActiveUser and RuntimeApplicationToken.
    /// </summary>
    public static Promise Login(string username, string password) {
        var deferred = new Deferred();
        var loginRequest = new LoginRequest() {
            email = username,
            password = password,
            domain = ApplicationConfig.ActiveWorkspace,
            deviceType = "SDK",
        };
        GenericNetwork<LoginResponse>.Login(response => {
                // The signed-in user is stored globally, and mirrored into FusionInfo.Instance
                // when that instance tests true.
                ApplicationConfig.ActiveUser = response.user;
                if (FusionInfo.Instance) {FusionInfo.Instance.ActiveUser = response.user;}
                deferred.Resolve();
            },
            res => {
                // Status 428 logs a request to confirm the login by email, then still rejects with
                // the response like any other failure.
                if (res.StatusCode == 428) {
                    UnityEngine.Debug.LogError("Power user, please confirm login in email");
                }

                deferred.Reject(res);
            },
            "users/Login",
            loginRequest,
            (res) => {
                // The first value of the "token" response header becomes the runtime token that
                // later requests can use.
                ApplicationConfig.RuntimeApplicationToken = res.GetHeaderValues("token")[0];
            });
        return deferred.Promise;      
    }

    /// <summary>
    /// Builds an absolute URL under ActiveWorkspace. unpublished = false, the default, selects the
    /// published-only endpoint.
    /// </summary>
    public static Promise<ModelProceduresAndFolders> GetModelRelatedProceduresAndFolders(string projectIdentifier, string modelIdentifier, bool unpublished = false) {
        var deferred = new Deferred<ModelProceduresAndFolders>();
        string urlPostfix = unpublished ? "get-all-procedures-and-folders-for-model" : "get-all-published-procedures-and-folders-for-model";
        var uwrRequest = NetworkManager.GenerateUnityWebRequest($"{ApplicationConfig.ServerEndPoint}/ProcedureManagment/{ApplicationConfig.ActiveWorkspace}/{projectIdentifier}/{modelIdentifier}/{urlPostfix}");
        NetworkManager.Instance.ProcessUnityWebRequestAction(uwrRequest, (webRequest) => {
                // Network errors and HTTP error statuses are rejected here before the body
                // checks.
                if ( webRequest.isNetworkError || webRequest.isHttpError) {
                    deferred.Reject(webRequest.error);
                    return;
                }
                // An empty body rejects with "empty" before any JSON parse is tried on it.
                if ( webRequest.downloadHandler.text == "") {
                    deferred.Reject("empty");
                    return ;
                }
                // A body that is not empty is parsed straight into ModelProceduresAndFolders and
                // resolved.
                var options = JsonConvert.DeserializeObject<ModelProceduresAndFolders>(webRequest.downloadHandler.text);
                deferred.Resolve(options);
            });
        return deferred.Promise;
    }

    /// <summary>
    /// Same request flow as GetModelRelatedProceduresAndFolders, but parses a list of procedures.
    /// unPublished = false selects "GetAllPublishProcedures".
    /// </summary>
    public static Promise<List<Procedure>> GetAllProcedures_UWR(string projectIdentifier, bool unPublished = false) {
        var deferred = new Deferred<List<Procedure>>();
        string urlPostfix = unPublished ? "GetAllProcedures" : "GetAllPublishProcedures";
        var uwrRequest = NetworkManager.GenerateUnityWebRequest(string.Format($"{ApplicationConfig.ServerEndPoint}/ProcedureManagment/{ApplicationConfig.ActiveWorkspace}/{projectIdentifier}/{urlPostfix}"));
        NetworkManager.Instance.ProcessUnityWebRequestAction(uwrRequest, (webRequest) => {
                // Transport errors and HTTP error statuses reject with the request's error text.
                // An empty body rejects with "empty".
                if ( webRequest.isNetworkError || webRequest.isHttpError) {
                    deferred.Reject(webRequest.error);
                    return;
                }
                if ( webRequest.downloadHandler.text == "") {
                    deferred.Reject("empty");
                    return ;
                }
                var options = JsonConvert.DeserializeObject<List<Procedure>>(webRequest.downloadHandler.text);
                deferred.Resolve(options);
            });
        return deferred.Promise;
    }

    /// <summary>
    /// Builds a relative path through GenericNetwork, as the non-_UWR form of GetAllProcedures_UWR.
    /// A null workspace falls back to ActiveWorkspace. The trailing arguments true, -1, null and
    /// 20000 are passed through unchanged to GenericNetwork.Get.
    /// </summary>
    public static Promise<List<Procedure>> GetAllProcedures(string projectIdentifier, string workspace = null, bool unPublished = false) {
        var deferred = new Deferred<List<Procedure>>();
        string urlPostfix = unPublished ? "GetAllProcedures" : "GetAllPublishProcedures";
        GenericNetwork<List<Procedure>>.Get(
            serverProcedures => {
                deferred.Resolve(serverProcedures);
            },
            response => {
                // Rejects with no reason, so callers cannot see which status or error caused the
                // failure.
                deferred.Reject();
            },
            $"ProcedureManagment/{workspace ?? ApplicationConfig.ActiveWorkspace}/{projectIdentifier}/{urlPostfix}"
            , true
            , -1 
            , null 
            , 20000);
        return deferred.Promise;
    }
    #endregion
}
