/*
 * Three static calls wrap the server's interactive IO routes. Each one builds a BestHTTP request
 * from ApplicationConfig's endpoint and active domain, adds the token and platform headers, and
 * sends the request. It then returns a uPromise promise, which the response callback later
 * resolves or rejects. Failures reject with the raw response text.
 */
using BestHTTP;
using Newtonsoft.Json;
using SELVEVIK.NetworkManager;
using System;
using System.Collections.Generic;
using System.Text;
using uPromise;
using UnityEngine;
using SELVEVIK.Static;

/// <summary>
/// Contains network methods regarding interactive IO objects
/// </summary>
public class InteractiveIONetworkManager : MonoBehaviour
{
    /// <summary>
    /// Updates interactive IO object
    /// </summary>
    public static Promise<InteractiveIO> UpdateInteractiveIO(InteractiveIO projectInfo)
    {
        // The deferred is settled only inside the response callback, so the promise returned below
        // is still pending when the caller gets it.
        Deferred<InteractiveIO> deferred = new Deferred<InteractiveIO>();
        // The URL and headers take ApplicationConfig values at call time, so a later change of
        // domain or token doesn't affect a request already built.
        var request = new HTTPRequest(new Uri($"{ApplicationConfig.ServerEndPoint}/InteractiveIOManagment/{ApplicationConfig.ActiveDomain}/UpdateInteractiveIO"), HTTPMethods.Put, (req, res) =>
        {
            if (res.IsSuccess)
            {
                // A success body is parsed as a single InteractiveIO, the object as the server
                // returns it.
                var JSONResult = JsonConvert.DeserializeObject<InteractiveIO>(res.DataAsText);
                deferred.Resolve(JSONResult);
            }
            else
            {
                // No parsing happens on failure; the caller receives the body text as the
                // rejection reason.
                deferred.Reject(res.DataAsText);
            }
        });
        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", NetworkManager.GetOperationSystem());
        // The whole object is serialized to JSON and sent as a UTF-8 byte body.
        var json = JsonConvert.SerializeObject(projectInfo);
        request.RawData = Encoding.UTF8.GetBytes(json);
        request.Send();
        return deferred.Promise;
    }

    /// <summary>
    /// Gets all interactiveIOs
    /// </summary>
    public static Promise<List<InteractiveIO>> GetAllInteractiveIOs()
    {
        Deferred<List<InteractiveIO>> deferred = new Deferred<List<InteractiveIO>>();
        // ApplicationConfig.ActiveProject is dereferenced here, so an active project must be set
        // before calling; the list covers that project within the active domain.
        var request = new HTTPRequest(new Uri($"{ApplicationConfig.ServerEndPoint}/InteractiveIOManagment/{ApplicationConfig.ActiveDomain}/{ApplicationConfig.ActiveProject.ProjectIdentifier}/GetAllInteractiveIOs"), HTTPMethods.Get, (req, res) =>
        {
            if (res.IsSuccess)
            {
                var JSONResult = JsonConvert.DeserializeObject<List<InteractiveIO>>(res.DataAsText);
                deferred.Resolve(JSONResult);
            }
            else
            {
                deferred.Reject(res.DataAsText);
            }
        });
        request.SetHeader("Content-Type", "application/json");
        request.AddHeader("token", ApplicationConfig.ApplicationToken);
        request.AddHeader("platform", NetworkManager.GetOperationSystem());
        request.Send();
        return deferred.Promise;
    }


    /// <summary>
    /// Deletes Interactive IO by id
    /// </summary>
    public static Promise<string> DeleteInteractiveIO(string projectID)
    {
        Deferred<string> deferred = new Deferred<string>();
        // Deletion goes over GET with the id in the path, and success resolves with the unparsed
        // body text.
        var request = new HTTPRequest(new Uri($"{ApplicationConfig.ServerEndPoint}/InteractiveIOManagment/{ApplicationConfig.ActiveDomain}/{projectID}/Delete"), HTTPMethods.Get, (req, res) =>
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
        request.AddHeader("platform", NetworkManager.GetOperationSystem());
        request.Send();
        return deferred.Promise;
    }
}
