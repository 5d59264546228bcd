/*
 * Handles user login and reads procedures and data-poll state from the server, returning uPromise
 * promises. Login, GetAllProcedures and DataPoll go through GenericNetwork, passing success and
 * failure callbacks plus a relative path. The by-id calls use
 * NetworkManager.Instance.WebRequestGet, while the model and _UWR calls build a UnityWebRequest
 * that NetworkManager.Instance processes. Login stores the returned user in ApplicationConfig (and
 * in FusionInfo when present) and saves the response's token header as the runtime token.
 * ActiveUser must be set, as Login does, before DataPoll, which reads its id.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Lists;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Static;
using uPromise;
using UnityEngine;

namespace SELVEVIK.NetworkManager {
    public class UserNetworkManager : MonoBehaviour {

        private class DisconnectDeviceInfo {
            public string email;
            public string password;
            public int deviceIndex;
        }

        /// <summary>
        /// Body posted to users/Login. Login fills every field except isChangeEmail, which keeps
        /// its default of false.
        /// </summary>
        public class LoginRequest {
            public string domain;
            public string email;
            public string password;
            public bool isChangeEmail;
            public string deviceType;
        }

        public class LoginResponse {
            public AppUser user;
        }
        
        public class DomainGetData {
            public string email;
            public string password;
            public bool isSdk;
        }

        public class DomainGetRet {
            public List<DomainGetResponse> domainsDisplayedNames;
        }
        public class DomainGetResponse {
            public enum DomainStatus {
                ACTIVE, INVITED
            }
            public string Workspace;
            public string WorkspaceDisplayedName;
            /// <summary>
            /// Statues is stored as an int. The DomainStatus enum declares ACTIVE and INVITED,
            /// which as enum values are 0 and 1.
            /// </summary>
            public int Statues;
        }

        /// <summary>
        /// Logs in against the active workspace with deviceType fixed to "SDK", and resolves with
        /// no value once the user has been stored.
        /// </summary>
        public static Promise Login(string username, string password) {
            var deferred = new Deferred();
            var loginRequest = new LoginRequest() {
                email = username,
                password = password,
                domain = ApplicationConfig.ActiveWorkspace,
                deviceType = "SDK",
            };
            // The last callback receives the raw response and stores the first value of its
            // "token" header as ApplicationConfig.RuntimeApplicationToken.
            GenericNetwork<LoginResponse>.Login(response => {
                    ApplicationConfig.ActiveUser = response.user;
                    // ApplicationConfig always receives the user. FusionInfo gets the same user
                    // only when its Instance evaluates true.
                    if (FusionInfo.Instance) {FusionInfo.Instance.ActiveUser = response.user;}
                    deferred.Resolve();
                },
                res => {
                    // A 428 status is logged as needing email confirmation, but it still rejects
                    // like any other failure, with the response as the reason.
                    if (res.StatusCode == 428) {
                        Debug.LogError("Power user, please confirm login in email");
                    }

                    deferred.Reject(res);
                },
                "users/Login",
                loginRequest,
                (res) => {
                    ApplicationConfig.RuntimeApplicationToken = res.GetHeaderValues("token")[0];
                });
            return deferred.Promise;      
        }
        
        /// <summary>
        /// Builds the relative path ProcedureManagment/published/{domain}/{id}. For example, id
        /// "p1" with no domain and active workspace "ws" gives
        /// "ProcedureManagment/published/ws/p1".
        /// </summary>
        public static Promise<Procedure> GetProcedureById(string id, string domain = null) {
            var deferred = new Deferred<Procedure>();
            var usedDomain = domain ?? ApplicationConfig.ActiveWorkspace;
            var path = string.Format($"ProcedureManagment/published/"+usedDomain+"/"+id);

            // A null result is rejected with "fail". On failure the error is cast to
            // UnityWebRequest, and the rejection text joins its response code, error and body.
            NetworkManager.Instance.WebRequestGet<Procedure>(path).Then(res =>
            {
                if (res != null){ deferred.Resolve(res);
                }
                else{ deferred.Reject("fail");}
            }).Fail(err =>
            {
                var unityWebRequest = (UnityEngine.Networking.UnityWebRequest) err;
                deferred.Reject($"Fail {unityWebRequest.responseCode}, {unityWebRequest.error}, {unityWebRequest.downloadHandler.text}");
            });

            return deferred.Promise;
        }
        
        /// <summary>
        /// Same flow as GetProcedureById, but appends /ConnectedProcedure/{mainProcedureId} and
        /// logs the path first.
        /// </summary>
        public static Promise<Procedure> GetConnectedProcedureById(string id, string mainProcedureId, string domain = null) {
            var deferred = new Deferred<Procedure>();
            var usedDomain = domain ?? ApplicationConfig.ActiveWorkspace;
            var path = string.Format($"ProcedureManagment/published/"+usedDomain+"/"+id+"/ConnectedProcedure/"+ mainProcedureId);
            Debug.Log("#### "+path);
            
            NetworkManager.Instance.WebRequestGet<Procedure>(path).Then(res =>
            {
                if (res != null){ deferred.Resolve(res);
                }
                else{ deferred.Reject("fail");}
            }).Fail(err =>
            {
                var unityWebRequest = (UnityEngine.Networking.UnityWebRequest) err;
                deferred.Reject($"Fail {unityWebRequest.responseCode}, {unityWebRequest.error}, {unityWebRequest.downloadHandler.text}");
            });

            return deferred.Promise;
        }
        
        public static Promise<ModelProceduresAndFolders> GetModelRelatedProceduresAndFolders(string projectIdentifier, string modelIdentifier, bool unpublished = false) {
            var deferred = new Deferred<ModelProceduresAndFolders>();
            // The default, unpublished = false, selects the published-only route.
            string urlPostfix = unpublished ? "get-all-procedures-and-folders-for-model" : "get-all-published-procedures-and-folders-for-model";
            var uwrRequest = NetworkManager.GenerateUnityWebRequest($"{ApplicationConfig.ServerEndPoint}/ProcedureManagment/{ApplicationConfig.ActiveWorkspace}/{projectIdentifier}/{modelIdentifier}/{urlPostfix}");
            NetworkManager.Instance.ProcessUnityWebRequestAction(uwrRequest, (webRequest) => {
                    // Network errors and HTTP error statuses are rejected here before the body
                    // checks.
                    if ( webRequest.isNetworkError || webRequest.isHttpError) {
                        deferred.Reject(webRequest.error);
                        return;
                    }
                    // An empty body is rejected as "empty" rather than deserialized, because
                    // Newtonsoft returns null for empty input.
                    if ( webRequest.downloadHandler.text == "") {
                        deferred.Reject("empty");
                        return ;
                    }
                    var options = JsonConvert.DeserializeObject<ModelProceduresAndFolders>(webRequest.downloadHandler.text);
                    deferred.Resolve(options);
                });
            return deferred.Promise;
        }

        /// <summary>
        /// UnityWebRequest variant of the procedure list: same route choice as GetAllProcedures,
        /// with the error, empty-body and parse steps of the model call.
        /// </summary>
        public static Promise<List<Procedure>> GetAllProcedures_UWR(string projectIdentifier, bool unPublished = false) {
            var deferred = new Deferred<List<Procedure>>();
            string urlPostfix = unPublished ? "GetAllProcedures" : "GetAllPublishProcedures";
            var uwrRequest = NetworkManager.GenerateUnityWebRequest(string.Format($"{ApplicationConfig.ServerEndPoint}/ProcedureManagment/{ApplicationConfig.ActiveWorkspace}/{projectIdentifier}/{urlPostfix}"));
            NetworkManager.Instance.ProcessUnityWebRequestAction(uwrRequest, (webRequest) => {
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
        /// GenericNetwork variant of the procedure list. The workspace defaults to the active one,
        /// any failure rejects with no reason, and the trailing arguments are passed to
        /// GenericNetwork.Get as given.
        /// </summary>
        public static Promise<List<Procedure>> GetAllProcedures(string projectIdentifier, string workspace = null, bool unPublished = false) {
            var deferred = new Deferred<List<Procedure>>();
            string urlPostfix = unPublished ? "GetAllProcedures" : "GetAllPublishProcedures";
            GenericNetwork<List<Procedure>>.Get(
                serverProcedures => {
                    deferred.Resolve(serverProcedures);
                },
                response => {
                    deferred.Reject();
                },
                $"ProcedureManagment/{workspace ?? ApplicationConfig.ActiveWorkspace}/{projectIdentifier}/{urlPostfix}"
                , true
                , -1 
                , null 
                , 20000);
            return deferred.Promise;
        }
        
        /// <summary>
        /// Reply of dataPoll; only forceDisconnect is read here.
        /// </summary>
        public class DataPollInfo {
            
            public string dataUpdateId;
            public bool forceDisconnect;

        }
        
        /// <summary>
        /// Posts to users/{workspace}/{userId}/dataPoll and resolves true only when the reply asks
        /// for a forced disconnect. None of its callbacks reject, so every failure path shows up as
        /// false.
        /// </summary>
        public static Promise<bool> DataPoll() {
            var deferred = new Deferred<bool>();
            var workspace = ApplicationConfig.ActiveWorkspace;
            var userId = ApplicationConfig.ActiveUser.id;
            var url = $"users/{workspace}/{userId}/dataPoll";
            GenericNetwork<DataPollInfo>.Post(
                res => {
                    deferred.Resolve(res.forceDisconnect);
                },
                failRes => {
                    // Only a 200 or 304 arriving in the failure callback is parsed. For example, a
                    // 304 with {"forceDisconnect":true} resolves true, while a 500 resolves false
                    // without parsing.
                    if( failRes.StatusCode != 200 && failRes.StatusCode != 304) {
                        deferred.Resolve(false);
                        return;
                    }
                    
                    try {
                        var res = JsonConvert.DeserializeObject<DataPollInfo>(failRes.DataAsText);
                        deferred.Resolve(res.forceDisconnect);
                    }catch(Exception) {
                        deferred.Resolve(false);
                    }
                }
                , url, null, true, -1, null, 20000);
            return deferred.Promise;
        }
    }
}
