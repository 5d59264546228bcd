/*
 * Wraps three procedure-session server calls in uPromise promises. Each method builds a BestHTTP
 * request whose URL starts with ApplicationConfig's server endpoint and active workspace, adds the
 * token header when one is configured, adds a platform header, sends the request, and returns the
 * promise of a Deferred that the response callback settles. Success bodies are parsed with
 * Newtonsoft JSON. On failure the rejection carries the response text, or the request's State name
 * when no response arrived. The methods read ApplicationConfig when they are called, so those
 * values must be set before the call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using Newtonsoft.Json;
using SELVEVIK.Static;
using uPromise;
using UnityEngine;
using Debug = UnityEngine.Debug;
using ProcedureSession = SELVEVIK.Data.ProcedureSession;

namespace SELVEVIK.NetworkManager {
    public class ProcedureSessionSessionNetworkManager {
        /// <summary>
        /// Serializes the whole session to JSON and sends it as the PUT body, then resolves with
        /// the ProcedureSession parsed from the reply body.
        /// </summary>
        public static Promise<ProcedureSession> UpdateProcedureSession(ProcedureSession projectInfo) {
            var deferred = new Deferred<ProcedureSession>();
            var req = new HTTPRequest(
                new Uri($"{ApplicationConfig.ServerEndPoint}/ProcedureSessions/{ApplicationConfig.ActiveWorkspace}/UpdateProcedureSession"),
                HTTPMethods.Put,
                (req, res) => {
                    // A null response means no answer came back, so the rejection reason falls
                    // back to the request State name instead of a body.
                    if (res != null && res.IsSuccess) {
                        var options = JsonConvert.DeserializeObject<ProcedureSession>(res.DataAsText);
                        deferred.Resolve(options);
                    } else {
                        deferred.Reject(res != null ? res.DataAsText : req.State.ToString());
                    }
                });
            // Declares the raw UTF-8 bytes assigned to RawData below as JSON.
            req.SetHeader("Content-Type", "application/json");
            // The token header is added only when a token is configured; otherwise the request
            // goes out without it.
            if ( ! string.IsNullOrEmpty(ApplicationConfig.ApplicationToken)) {
                req.AddHeader("token", ApplicationConfig.ApplicationToken);
            }
            req.AddHeader("platform", NetworkManager.GetOperationSystem());
            var info = JsonConvert.SerializeObject(projectInfo);
            req.RawData = Encoding.UTF8.GetBytes(info);
            Debug.Log($"Sending request: {req.Uri}");
            req.Send();
            return deferred.Promise;
        }

        /// <summary>
        /// Lists the sessions of the active project. ApplicationConfig.ActiveProject is
        /// dereferenced while the URL is built, so it must be non-null before this call.
        /// </summary>
        public static Promise<List<ProcedureSession>> GetAllProcedureSessions() {
            var deferred = new Deferred<List<ProcedureSession>>();
            var req = new HTTPRequest(
                new Uri(
                    $"{ApplicationConfig.ServerEndPoint}/ProcedureSessions/{ApplicationConfig.ActiveWorkspace}/{ApplicationConfig.ActiveProject.ProjectIdentifier}/GetAllProcedureSessions"),
                HTTPMethods.Get,
                (req, res) => {
                    if (res != null && res.IsSuccess) {
                        var options = JsonConvert.DeserializeObject<List<ProcedureSession>>(res.DataAsText);
                        deferred.Resolve(options);
                    } else {
                        deferred.Reject(res != null ? res.DataAsText : req.State.ToString());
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
        /// Deletes with a GET to the Delete route, placing the argument in the URL as the id
        /// segment, and resolves with the raw response text.
        /// </summary>
        public static Promise<string> DeleteProcedureSession(string projectID) {
            var deferred = new Deferred<string>();
            var req = new HTTPRequest(
                new Uri($"{ApplicationConfig.ServerEndPoint}/ProcedureSessions/{ApplicationConfig.ActiveWorkspace}/{projectID}/Delete"),
                HTTPMethods.Get,
                (req, res) => {
                    if (res != null && res.IsSuccess) {
                        deferred.Resolve(res.DataAsText);
                    } else {
                        deferred.Reject(res != null ? res.DataAsText : req.State.ToString());
                    }
                });
            if ( ! string.IsNullOrEmpty(ApplicationConfig.ApplicationToken)) {
                req.AddHeader("token", ApplicationConfig.ApplicationToken);
            }
            req.AddHeader("platform", NetworkManager.GetOperationSystem());
            req.Send();
            return deferred.Promise;
        }
    }
}
