/*
 * Network storage service members that need no request: digital-twin maps come back from the
 * in-memory dictionary one frame later, and single-item lookups are scoped to the active
 * workspace. OnSuccess builds the callback that turns a fetched list into a dictionary keyed by
 * identifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Tools;
using uPromise;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Services/Knowledge Base Network Service")]
public partial class KnowledgeBaseNetworkService : ScriptableObject, IKnowledgeBaseStorageService
{
    private const string projectManagement = "ProjectManagment";

    [SerializeField] private ScriptableVariable<Workspace> activeWorkspace;
    [SerializeField] private ScriptableVariable<AppUser> activeUser;
    [SerializeField] private ScriptableVariable<bool> viewUnpublishedData;
    [SerializeField] private ScriptableVariable<Dictionary<string, FrontlineDigitalTwinMap>> activeProjectDigitalTwinMaps;

    private string workspace => activeWorkspace.Value.Name;

    public Promise<Dictionary<string, FrontlineDigitalTwinMap>> GetAllDigitalTwinMapsInProject(string projectIdentifier)
    {
        Deferred<Dictionary<string, FrontlineDigitalTwinMap>> deferred = new();
        Functions.instance.CallInXFrames(() =>
        {
            // No copy is made; the caller receives the shared dictionary object itself.
            deferred.Resolve(activeProjectDigitalTwinMaps.Value);
        }, 1);
        return deferred.Promise;
    }
    
    public Promise<Procedure> GetItemById(string itemIdentifier)
    {
        return GetItemById(itemIdentifier, workspace);
    }

    private Action<List<T>> OnSuccess<T>(Deferred<Dictionary<string, T>> deferred, Func<T, string> getIdentifier)
    {
        return projects =>
        {
            // Null entries are dropped, and duplicate identifiers keep their first occurrence
            // instead of making ToDictionary throw. Ids [a, b, a] give {a: first, b}, while the
            // local list reader keeps the last.
            deferred.Resolve(projects
                .Where(p => p != null)
                .GroupBy(getIdentifier)
                .ToDictionary(g => g.Key, g => g.First()));
        };
    }
}
