/*
 * Promise wrappers around BestHTTP calls for procedure sessions and support sessions. Each method
 * builds a URL from ApplicationConfig's server endpoint and active domain, adds the token and
 * platform headers, sends the request and settles a Deferred from the response callback. Success
 * resolves with a parsed object, the raw text or true; failure rejects with the response body, or
 * with the request's state name when no response arrived.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using BestHTTP;
using Newtonsoft.Json;
using uPromise;
using SELVEVIK.Data;
using SELVEVIK.Static;

public class ProcedureSessionSessionNetworkManager
{
    /// <summary>
    /// Sends the whole session as a UTF-8 JSON body in a PUT and resolves with the session parsed
    /// from the response body.
    /// </summary>
    public static Promise<ProcedureSession> UpdateProcedureSession(ProcedureSession projectInfo)
    {
        var def = new Deferred<ProcedureSession>();
        var request = new HTTPRequest(new Uri($"{ApplicationConfig.ServerEndPoint}/ProcedureSessions/{ApplicationConfig.ActiveDomain}/UpdateProcedureSession"), HTTPMethods.Put, (req, res) =>
        {
            if (res != null && res.IsSuccess)
            {
                var result = JsonConvert.DeserializeObject<ProcedureSession>(res.DataAsText);
                def.Resolve(result);
            }
            else
            {
                // res is null when no response arrived, e.g. on a connection failure, so the
                // rejection uses the request state's name, such as "Error" or "TimedOut".
                def.Reject(res != null ? res.DataAsText : req.State.ToString());
            }
        });
        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());
        var json = JsonConvert.SerializeObject(projectInfo);
        request.RawData = Encoding.UTF8.GetBytes(json);

        request.Send();
        return def.Promise;

    }
    public static Promise<List<ProcedureSession>> GetAllProcedureSessions()
    {
        var def = new Deferred<List<ProcedureSession>>();
        // The project comes from ApplicationConfig.ActiveProject, which must be set before this
        // call or building the URL throws.
        var request = new HTTPRequest(new Uri($"{ApplicationConfig.ServerEndPoint}/ProcedureSessions/{ApplicationConfig.ActiveDomain}/{ApplicationConfig.ActiveProject.ProjectIdentifier}/GetAllProcedureSessions"), HTTPMethods.Get, (req, res) =>
        {
            if (res != null && res.IsSuccess)
            {
                var result = JsonConvert.DeserializeObject<List<ProcedureSession>>(res.DataAsText);
                def.Resolve(result);
            }
            else
            {
                def.Reject(res != null ? res.DataAsText : req.State.ToString());
            }
        });

        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());

        request.Send();
        return def.Promise;
    }

    public static Promise<string> DeleteProcedureSession(string projectID)
    {
        var def = new Deferred<string>();

        // Deletion uses GET, the same verb as the procedure delete route.
        var request = new HTTPRequest(new Uri($"{ApplicationConfig.ServerEndPoint}/ProcedureSessions/{ApplicationConfig.ActiveDomain}/{projectID}/Delete"), HTTPMethods.Get, (req, res) =>
        {
            if (res != null && res.IsSuccess)
            {
                def.Resolve(res.DataAsText);
            }
            else
            {
                def.Reject(res != null ? res.DataAsText : req.State.ToString());
            }
        });

        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());

        request.Send();
        return def.Promise;
    }

    public static Promise<bool> UpdateSupportSession(SupportSessionInfo supportInfo)
    {
        var def = new Deferred<bool>();

        string url;
        // Without an active domain the domain segment is left out of the route instead of being
        // sent empty, e.g. .../support-session/update-session.
        if (!String.IsNullOrEmpty(ApplicationConfig.ActiveDomain))
            url = ApplicationConfig.ServerEndPoint + "/room-management/support-session/" + ApplicationConfig.ActiveDomain + "/update-session";
        else
            url = ApplicationConfig.ServerEndPoint + "/room-management/support-session/update-session";

        var request = new HTTPRequest(new Uri(url), HTTPMethods.Put, (req, res) =>
        {
            if (res != null && res.IsSuccess)
            {
                def.Resolve(true);
            }
            else
            {
                // The null-conditional operators keep this log from throwing when res is null.
                Debug.LogError($"UpdateSupportSession failed, {res?.StatusCode}, {res?.DataAsText}, {req.State}");
                def.Reject(res != null ? res.DataAsText : req.State.ToString());
            }
        });
        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());

        var json = JsonConvert.SerializeObject(supportInfo);
        request.RawData = Encoding.UTF8.GetBytes(json);

        request.Send();
        return def.Promise;
    }
}
