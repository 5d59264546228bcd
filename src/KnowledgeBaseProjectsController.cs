/*
 * Supplies the user's project list for the knowledge base, preferring the server and falling back
 * to a JSON cache on disk keyed by domain and user id. GetAllAvailableProjects asks the network
 * layer, writes the result to the cache for non-guest sessions, and passes the data to the
 * caller's callback. When offline, or after a failed fetch, it reads the cache through
 * TryLoadLocalProjects. InitProjects then labels each project as owned or collaborated by
 * comparing its owner with the active user.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Static;
using Frontline.ScriptableData;
using Frontline.PagesSystem;
using UnifiedIO;
using Frontline.ScriptableData.Variables;

public class KnowledgeBaseProjectsController : FrontlineUIController
{
    /// <summary>
    /// retrieves all user-available projects from the server
    /// </summary>
    public void GetAllAvailableProjects(Action<List<Project>> callback)
    {  
        // The parts are joined with no separator, so domain "d/" and user id "42" give
        // "d/42Projects".
        string localProjectsPath = ApplicationConfig.ActiveDomain + ApplicationConfig.ActiveUser.id + "Projects";
        // if no internet, try to load local projects
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Offline, the callback fires exactly once with cached data and never with null.
            var localProjects = TryLoadLocalProjects(localProjectsPath);
            callback?.Invoke(localProjects);
            return;
        }

        // On a successful fetch the callback fires once from Then with server data. On failure it
        // gets null, then the cache. Guests get exactly one call.
        var serverProjectsDelivered = false;
        ProjectNetworkManager.GetAllProjects()
            .Then(projects =>
            {
                // save projects to local
                if (!ApplicationConfig.IsLoggedAsGuest)
                {
                    // Results fetched by a guest are not cached.
                    SaveProjects(localProjectsPath, projects);
                }

                serverProjectsDelivered = true;
                callback?.Invoke(projects);
            })
            .Fail(() =>
            {
                Debug.LogError("Failed to get projects from the server.");
                callback?.Invoke(null);
            })
            .Finally(() =>
            {
                // Skipped when Then already delivered server data, so the cache is read here only
                // after a failure.
                if (ApplicationConfig.IsLoggedAsGuest || serverProjectsDelivered) 
                    return;

                var localProjects = TryLoadLocalProjects(localProjectsPath);
                callback?.Invoke(localProjects);
            });
    }

    private static void SaveProjects(string localProjectsPath, List<Project> projects)
    {
        try
        {
            File.WriteText(localProjectsPath, Newtonsoft.Json.JsonConvert.SerializeObject(projects));
        }
        catch (Exception e)
        {
            Debug.Log($"Failed to save projects to local cache.\nError: {e}");
        }
    }

    private static List<Project> TryLoadLocalProjects(string localProjectsPath)
    {
        var wasLoggedInAsGuest = false;
        // The flag stays false when the variable cannot be found; a guest flag that is set yields
        // an empty list instead of cached data.
        GlobalScriptableData.GetScriptableVariable<bool>("Was Logged In As Guest").Do(variable => wasLoggedInAsGuest = variable.Value);
        if (wasLoggedInAsGuest)
        {
            return new List<Project>();
        }

        List<Project> localProjects = null;
        if (File.Exists(localProjectsPath))
        {
            // If reading fails the text stays empty, and deserializing it either returns null or
            // throws, so the list stays null and the caller still gets an empty list.
            string json = "";
            try
            {
                json = File.ReadText(localProjectsPath);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

            try
            {
                localProjects = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Project>>(json);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to deserialize local projects json.\nError: {e}\nJson: {json}");
            }
        }

        // No file, an unreadable file and bad JSON all end as an empty list.
        localProjects ??= new List<Project>();
        return localProjects;
    }

    public void InitProjects(List<Project> allProjects)
    {
        foreach (var project in allProjects)
        {
            // A project with no owner counts as a Collaborator.
            if (project.ProjectOwner != null &&
                project.ProjectOwner.id == ApplicationConfig.ActiveUser.id)
            {
                project.UserRole = "Owner";
            }
            else
            {
                project.UserRole = "Collaborator";
            }
        }
    }
}
