/*
 * Keeps a per-user JSON file cache of knowledge-base projects, folders, procedures and
 * digital-twin maps, and serves it back through promises. Each Save method flattens a dictionary
 * to a JSON array of its values through SaveLocalList. Each load goes through LoadLocalList, which
 * a frame later runs TryToDeserializeLocalList. That method streams an array file item by item
 * into a dictionary keyed by a caller-supplied identifier, or falls back to parsing a dictionary
 * object. GetProject and GetItemById read in-memory scriptable variables, not files.
 * SaveDigitalTwinMap updates the shared map dictionary and then writes it out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Tools;
using UnityEngine;
using Newtonsoft.Json;
using Cysharp.Threading.Tasks;
using Debug = UnityEngine.Debug;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;

[CreateAssetMenu(menuName = "Scriptable Services/Knowledge Base Local Service")]
public class KnowledgeBaseLocalService : ScriptableObject, IKnowledgeBaseStorageService
{
    /// <summary>
    /// GetProject looks projects up in this table, not in the cached file; GetAllProjects does not
    /// assign it.
    /// </summary>
    [SerializeField] private ScriptableVariable<Dictionary<string, Project>> allProjects;
    /// <summary>
    /// GetItemById reads this table, so it finds only procedures already placed in it.
    /// </summary>
    [SerializeField] private ScriptableVariable<Dictionary<string, Procedure>> activeProjectItems;
    [SerializeField] private ScriptableVariable<Workspace> activeWorkspace;
    [SerializeField] private ScriptableVariable<AppUser> activeUser;
    /// <summary>
    /// SaveDigitalTwinMap changes this shared dictionary in place before writing it to disk.
    /// </summary>
    [SerializeField] private ScriptableVariable<Dictionary<string, FrontlineDigitalTwinMap>> activeProjectDigitalTwinMaps;


    /// <summary>
    /// Both values are part of every cache key, so the active workspace and user must be set before
    /// any path is built, and each user gets their own files.
    /// </summary>
    private string workspace => activeWorkspace.Value.Name;
    private string userId => activeUser.Value.id;

    public uPromise.Promise<Dictionary<string, Project>> GetAllProjects()
    {
        // Projects are keyed by ProjectIdentifier; the key stored in the file is not used when it
        // holds a JSON array.
        return LoadLocalList<Project>(GetAllProjectsPath(), project => project.ProjectIdentifier);
    }

    public uPromise.Promise<Project> GetProject(string projectIdentifier)
    {
        uPromise.Deferred<Project> deferred = new uPromise.Deferred<Project>();
        // The lookup runs one frame later, so the promise never settles inside this call; a
        // missing key takes Match's second branch and rejects, and any exception thrown also
        // rejects.
        Functions.instance.CallInXFrames(() =>
        {
            try
            {
                allProjects.Value.LookUp(projectIdentifier).Match(deferred.Resolve, deferred.Reject);
            }
            catch (Exception e)
            {
                deferred.Reject(e);
            }
        }, 1);
        return deferred.Promise;
    }

    public uPromise.Promise<Dictionary<string, Folder>> GetAllFoldersInProject(string projectIdentifier)
    {
        return LoadLocalList<Folder>(GetAllFoldersPath(projectIdentifier), folder => folder.FolderIdentifier);
    }

    public uPromise.Promise<Dictionary<string, Procedure>> GetAllItemsInProject(string projectIdentifier)
    {
        return LoadLocalList<Procedure>(GetAllItemsPath(projectIdentifier), item => item.ProcedureIdentifier);
    }

    public uPromise.Promise<Dictionary<string, FrontlineDigitalTwinMap>> GetAllDigitalTwinMapsInProject(string projectIdentifier)
    {
        // Maps are keyed by ProcedureId, the same key SaveDigitalTwinMap uses for the in-memory
        // dictionary.
        return LoadLocalList<FrontlineDigitalTwinMap>(GetAllDigitalTwinMapsPath(projectIdentifier), item => item.ProcedureId);
    }

    public uPromise.Promise<Procedure> GetItemById(string itemIdentifier)
    {
        uPromise.Deferred<Procedure> deferred = new uPromise.Deferred<Procedure>();
        // Same one-frame deferral and reject-on-miss behaviour as GetProject, against the item
        // table.
        Functions.instance.CallInXFrames(() =>
        {
            try
            {
                activeProjectItems.Value.LookUp(itemIdentifier).Match(deferred.Resolve, deferred.Reject);
            }
            catch (Exception e)
            {
                deferred.Reject(e);
            }
        }, 1);
        return deferred.Promise;
    }

    public void SaveAllProjects(Dictionary<string, Project> dictionary)
    {
        // Overwrites the whole file; only the values are written, and on load the keys are rebuilt
        // from each item.
        SaveLocalList(GetAllProjectsPath(), dictionary);
    }

    public void SaveAllProjectFolders(string projectIdentifier, Dictionary<string, Folder> dictionary)
    {
        SaveLocalList(GetAllFoldersPath(projectIdentifier), dictionary);
    }

    public void SaveAllProjectItems(string projectIdentifier, Dictionary<string, Procedure> dictionary)
    {
        SaveLocalList(GetAllItemsPath(projectIdentifier), dictionary);
    }

    public void SaveAllDigitalTwinMaps(string projectIdentifier, Dictionary<string, FrontlineDigitalTwinMap> dictionary)
    {
        SaveLocalList(GetAllDigitalTwinMapsPath(projectIdentifier), dictionary);
    }

    private string GetAllItemsPath(string projectId)
    {
        // Parts are joined with no separator: project "P1" and user "u7" give "P1u7Procedures".
        return $"{projectId}{userId}Procedures";
    }

    private string GetAllFoldersPath(string projectId)
    {
        return $"{projectId}{userId}Folders";
    }

    private string GetAllProjectsPath()
    {
        // Project lists are scoped by workspace instead of project: workspace "Main" and user "u7"
        // give "Mainu7Projects".
        return $"{workspace}{userId}Projects";
    }
    private string GetAllDigitalTwinMapsPath(string projectId)
    {
        return $"{projectId}{userId}FrontlineDigitalTwinMap";
    }

    private uPromise.Promise<Dictionary<string, T>> LoadLocalList<T>(string path, Func<T, string> getIdentifier)
    {
        uPromise.Deferred<Dictionary<string, T>> deferred = new uPromise.Deferred<Dictionary<string, T>>();
        // A missing cache rejects with "File not found" rather than resolving an empty dictionary,
        // so a first load with no cache reaches the caller's Fail handler.
        if (!UnifiedIO.File.Exists(path))
        {
            Functions.instance.CallInXFrames(() => deferred.Reject(new Exception("File not found")), 1);
            return deferred.Promise;
        }

        Functions.instance.CallInXFrames(() => TryToDeserializeLocalList(path, getIdentifier, deferred), 1);

        return deferred.Promise;
    }

    private void TryToDeserializeLocalList<T>(string path, Func<T, string> getIdentifier, uPromise.Deferred<Dictionary<string, T>> deferred)
    {
        try
        {
            // Read errors skip both parsers and reach the outer catch, which rejects with the
            // original exception.
            string jsonString = UnifiedIO.File.ReadAllText(path);
            try
            {
                // Only the first non-whitespace character is checked; this throw is what sends any
                // non-array text to the dictionary parse in the catch below.
                if (!jsonString.TrimStart().StartsWith("[", StringComparison.Ordinal))
                {
                    throw new JsonSerializationException("Cache file is not a JSON array");
                }
                if (UnifiedIO.File.Exists(path))
                {
                    // The list reader is fire-and-forget and rejects the promise itself on
                    // failure. A file that is not a JSON array falls through to the dictionary parse.
                    TryDeserializeAsList(getIdentifier, deferred, path).Forget();
                }
            }
            catch (Exception)
            {
                try
                {
                    // A JsonSerializationException here rejects with a message naming both
                    // formats. Other exceptions, such as a JsonReaderException from malformed
                    // text, escape to the outer catch and reject as themselves.
                    TryDeserializeAsDict(deferred, jsonString);
                }
                catch (JsonSerializationException)
                {
                    deferred.Reject(new JsonSerializationException("Failed to deserialize JSON as List<T> or Dictionary<string, T>"));
                }
            }
        }
        catch (Exception e)
        {
            deferred.Reject(e);
        }
    }

    private void TryDeserializeAsDict<T>(uPromise.Deferred<Dictionary<string, T>> deferred, string json)
    {
        // Keys come from the file itself here, not from getIdentifier.
        var allItemsDict = JsonConvert.DeserializeObject<Dictionary<string, T>>(json);
        if (allItemsDict != null)
        {
            deferred.Resolve(allItemsDict);
        }
    }

    /// <summary>
    /// Reads tokens up to the first StartArray, deserializes each object inside it, keys it with
    /// getIdentifier and reports progress. It resolves after the matching EndArray or the end of
    /// input, and yields every five stored items so a long file is spread over frames.
    /// </summary>
    public async UniTaskVoid TryDeserializeAsList<T>(Func<T, string> getIdentifier, uPromise.Deferred<Dictionary<string, T>> deferred, string filePath)
    {
        // A repeated identifier overwrites the earlier entry, so the last item with that id in the
        // file wins.
        var allItems = new Dictionary<string, T>(StringComparer.Ordinal);
        try
        {
        // The path is resolved against Application.persistentDataPath for this stream.
        using (var fileStream = System.IO.File.OpenRead(System.IO.Path.Combine(Application.persistentDataPath, filePath)))
        using (var streamReader = new System.IO.StreamReader(fileStream))
        using (var reader = new JsonTextReader(streamReader))
        {
            JsonSerializer serializer = new JsonSerializer();

            var totalBytes = fileStream.Length;
            int counter = 0;
            while (reader.Read())
            {
                if (reader.TokenType == JsonToken.StartArray)
                {
                    while (reader.Read())
                    {
                        // Non-object elements such as nulls or numbers are skipped; Deserialize
                        // leaves the reader on the object's end, so the next Read moves to the
                        // following element.
                        if (reader.TokenType == JsonToken.StartObject)
                        {
                            var item = serializer.Deserialize<T>(reader);
                            // Items that deserialize to null are neither stored nor counted.
                            if (item != null)
                            {
                                var id = getIdentifier(item);
                                allItems[id] = item;
                                counter++;
                                // Progress is the share of the stream consumed: Position 2,500 of
                                // 10,000 bytes notifies 25. Position follows the StreamReader's
                                // buffered reads, so it rises in steps.
                                var progress = (int)(100f * (fileStream.Position / (float)totalBytes));
                                deferred.Notify(progress);
                                // Hands control back to the player loop after every fifth stored
                                // item.
                                if (counter % 5 == 0)
                                    await UniTask.Yield();
                            }
                        }
                        else if (reader.TokenType == JsonToken.EndArray)
                        {
                            break;
                        }
                    }
                    // Only the first top-level array is read; any tokens after it are ignored.
                    break;
                }
            }

            // An array with no objects resolves an empty dictionary.
            deferred.Resolve(allItems);
        }
        }
        catch (Exception e)
        {
            // The method is fire-and-forget, so this catch is the only way its failures reach the
            // caller's promise.
            deferred.Reject(e);
        }
    }

    private void SaveLocalList<T>(string path, Dictionary<string, T> dictionary)
    {
        try
        {
            // Writes values as a JSON array, the shape the streaming reader expects. Any
            // serialization or write error is only logged, so callers get no failure signal.
            string jsonString = JsonConvert.SerializeObject(dictionary.Values.ToList());
            UnifiedIO.File.WriteText(path, jsonString);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    public void SaveDigitalTwinMap(Project project, Procedure digitalTwin, FileData fileData)
    {
        // An existing map for this procedure only gets a new LastFileId and keeps its old
        // LastFileTimeStamp.
        activeProjectDigitalTwinMaps.Value.LookUp(digitalTwin.ProcedureIdentifier).Match(map =>
            {
                map.LastFileId = fileData;
            },
            () =>
            {
                // A new map takes its timestamp from DateTime.Parse of LastUpdate, which throws if
                // that string is not a parseable date.
                activeProjectDigitalTwinMaps.Value[digitalTwin.ProcedureIdentifier] = new FrontlineDigitalTwinMap()
                {
                    ProcedureId = digitalTwin.ProcedureIdentifier,
                    LastFileId = fileData,
                    LastFileTimeStamp = DateTime.Parse(digitalTwin.LastUpdate),
                };
            });
        // Writes the whole shared dictionary under this project's path, including every entry it
        // currently holds.
        SaveLocalList(GetAllDigitalTwinMapsPath(project.ProjectIdentifier), activeProjectDigitalTwinMaps.Value);
    }
}
