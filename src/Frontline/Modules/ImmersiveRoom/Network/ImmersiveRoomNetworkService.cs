/*
 * Wraps the server's REST calls for immersive rooms and their scene objects in the active
 * workspace, and turns each callback-based GenericNetwork request into a promise. A successful
 * request resolves the promise, and a failed one rejects it with the HTTP response. Every URL is
 * built from the workspace name at call time, so activeWorkspace must hold a value before any
 * call. Scene objects go up with type names attached, and they come back through a converter.
 * GetAllProjects first loads all projects, then fetches each project's procedures, and settles
 * once every fetch has reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BestHTTP;
using SELVEVIK.Data.KnowledgeBase;
using SELVEVIK.Data.Procedures;
using Frontline.Data;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using uPromise;
using UnityEngine;
using SELVEVIK.Data.Users;
using SELVEVIK.NetworkManager;
using SELVEVIK.NetworkManagement.Core;


namespace Frontline.Modules.ImmersiveRoom.Network
{
    [CreateAssetMenu(menuName = "Scriptable Data/Services/Immersion Room Network Service")]
    public class ImmersiveRoomNetworkService : ScriptableObject
    {
        /// <summary>
        /// Used only when uploading scene objects: TypeNameHandling.All writes a "$type" entry for
        /// each serialized object, and the names are resolved through KnownTypesBinder.Instance.
        /// </summary>
        private static readonly JsonSerializerSettings jsonSerializerSettings = new()
        {
            TypeNameHandling = TypeNameHandling.All,
            SerializationBinder = KnownTypesBinder.Instance,
        };

        /// <summary>
        /// Its Value.Name becomes a URL segment, so a null Value throws when any request path is
        /// built.
        /// </summary>
        [SerializeField] private ScriptableVariable<Workspace> activeWorkspace;
        [SerializeField] private ScriptableVariable<string> applicationServerEndpoint;

        [SerializeField] private ScriptableVariable<string> getAllProjectsShortUrl;

        /// <summary>
        /// For a workspace named "Alpha", room calls go to "room-management/immersive-rooms/Alpha"
        /// and then to "/{roomId}" below it.
        /// </summary>
        private const string immersiveRoomPath = "room-management/immersive-rooms";

        /// <summary>
        /// Shape of the list-rooms response; the field name AllRooms has to match the JSON key for
        /// deserialization to fill it.
        /// </summary>
        public class AllImmersiveRoomsData
        {
            public List<ImmersiveRoomPropertiesShortData> AllRooms;
        }

        public class GetAllProjectsShortBody
        {
            public bool IsPublished;
            public bool ShowEmptyProjects;
            public List<ProcedureTypeEnum> ProcedureTypes;
        }

        /// <summary>
        /// The converter on the list reads each element as the concrete type it was stored as, not
        /// as the interface.
        /// </summary>
        private sealed class SceneObjectsResponse
        {
            [JsonConverter(typeof(IPersistentDataListConverter))]
            public List<IPersistentSyncData> sceneObjects;
        }

        /// <summary>
        /// Request body for the scene-object upload; its field name becomes the JSON key
        /// "sceneObjects".
        /// </summary>
        private sealed record SceneObjectsToUpdate
        {
            public List<IPersistentSyncData> sceneObjects;
        }

        /// <summary>
        /// Request body for the delete call, which carries only identifiers and not whole objects.
        /// </summary>
        private sealed class SceneObjectsToDelete
        {
            public List<string> sceneObjectsIds;
        }

        /// <summary>
        /// Evaluated on every access, so changing the active workspace redirects all later requests
        /// without rebuilding anything.
        /// </summary>
        private string WorkspaceRoomsPath => $"{immersiveRoomPath}/{activeWorkspace.Value.Name}";

        #region Rooms

        /// <summary>
        /// The rooms of the active workspace, in short form.
        /// </summary>
        public Promise<AllImmersiveRoomsData> GetAllImmersiveRooms()
        {
            Deferred<AllImmersiveRoomsData> deferred = new Deferred<AllImmersiveRoomsData>();
            GenericNetwork<AllImmersiveRoomsData>.Get
            (
                onSubmitResult: deferred.Resolve,
                onError: OnFail(deferred),
                url: WorkspaceRoomsPath
            );
            return deferred.Promise;
        }

        public Promise<ImmersiveRoomProperties> GetImmersiveRoom(string roomId)
        {
            Deferred<ImmersiveRoomProperties> deferred = new Deferred<ImmersiveRoomProperties>();
            GenericNetwork<ImmersiveRoomProperties>.Get
            (
                onSubmitResult: deferred.Resolve,
                onError: OnFail(deferred),
                url: $"{WorkspaceRoomsPath}/{roomId}"
            );
            return deferred.Promise;
        }

        /// <summary>
        /// Stores the room under its RoomId: a new id creates the room, a known one replaces it.
        /// </summary>
        public Promise UpdateImmersiveRoom(ImmersiveRoomProperties room)
        {
            Deferred deferred = new Deferred();
            // The response type is HTTPResponse and the callback ignores it: success only resolves
            // the untyped promise.
            GenericNetwork<HTTPResponse>.Put
            (
                onSubmitResults: _ => deferred.Resolve(),
                onError: OnFail(deferred),
                url: $"{WorkspaceRoomsPath}/{room.RoomId}",
                objectToUpload: room
            );
            return deferred.Promise;
        }

        public Promise DeleteImmersiveRoom(string roomId)
        {
            Deferred deferred = new Deferred();
            GenericNetwork<HTTPResponse>.Delete
            (
                onSubmitResult: _ => deferred.Resolve(),
                onError: OnFail(deferred),
                url: $"{WorkspaceRoomsPath}/{roomId}"
            );
            return deferred.Promise;
        }

        #endregion

        #region Scene Objects

        /// <summary>
        /// The objects stored for the room, each read as the type its "$type" names.
        /// </summary>
        public Promise<List<IPersistentSyncData>> GetAllSceneObjects(string roomId)
        {
            Deferred<List<IPersistentSyncData>> deferred = new Deferred<List<IPersistentSyncData>>();
            GenericNetwork<SceneObjectsResponse>.Get
            (
                onSubmitResult: response => deferred.Resolve(response.sceneObjects),
                onError: OnFail(deferred),
                url: $"{WorkspaceRoomsPath}/{roomId}/scene-objects"
            );
            return deferred.Promise;
        }

        /// <summary>
        /// Sent with the type of every object, so they read back as the types they were.
        /// </summary>
        public Promise UpdateSceneObjects(string roomId, IEnumerable<IPersistentSyncData> sceneObjects)
        {
            Deferred deferred = new Deferred();
            // ToList copies the sequence once, at call time, so later changes to the caller's
            // collection do not alter the body.
            SceneObjectsToUpdate body = new SceneObjectsToUpdate { sceneObjects = sceneObjects.ToList() };
            GenericNetwork<HTTPResponse>.Put
            (
                onSubmitResults: _ => deferred.Resolve(),
                onError: OnFail(deferred),
                url: $"{WorkspaceRoomsPath}/{roomId}/scene-objects",
                objectToUpload: JObject.FromObject(body, JsonSerializer.Create(jsonSerializerSettings))
            );
            return deferred.Promise;
        }

        public Promise DeleteSceneObjects(string roomId, IEnumerable<IPersistentSyncData> sceneObjects)
        {
            Deferred deferred = new Deferred();
            SceneObjectsToDelete body = new SceneObjectsToDelete
            {
                sceneObjectsIds = sceneObjects.Select(data => data.SceneObjectIdentifier).ToList()
            };
            // Deletion is a POST to a "/delete" path, with the id list in the body, rather than an
            // HTTP DELETE.
            GenericNetwork<HTTPResponse>.Post
            (
                onSubmitResult: _ => deferred.Resolve(),
                onError: OnFail(deferred),
                url: $"{WorkspaceRoomsPath}/{roomId}/scene-objects/delete",
                objectToUpload: body
            );
            return deferred.Promise;
        }

        #endregion

        /// <summary>
        /// Failures reject with the server's response (null when none came).
        /// </summary>
        private static Action<HTTPResponse> OnFail(Deferred deferred)
        {
            // Accepts the generic deferreds as well, so this one helper serves every request
            // above.
            return response => deferred.Reject(response);
        }

        /// <summary>
        /// The projects in short form, each with its augmented-video items only.
        /// </summary>
        public Promise<List<ProjectShortData>> GetAllProjects()
        {
            Deferred<List<ProjectShortData>> deferred = new Deferred<List<ProjectShortData>>();
            // The promise is returned right away and settles only after every per-project
            // procedure request has reported.
            FakeGetShortProject(deferred);
            return deferred.Promise;
        }

        private void FakeGetShortProject(Deferred<List<ProjectShortData>> deferred)
        {
            ProjectNetworkManager.GetAllProjects().Then((List<Project> allProjects) =>
            {
                // Holds only projects that have at least one augmented-video procedure, each
                // mapped to its full procedure list.
                var allProjectsData = new Dictionary<Project, List<Procedure>>();
                // Counts finished procedure requests, successful or failed, to detect when the
                // last one is in.
                int count = 0;

                // With no projects, no procedure callback would ever run and the promise would
                // never settle, so it resolves empty here.
                if (allProjects.Count == 0)
                {
                    deferred.Resolve(new List<ProjectShortData>());
                    return;
                }

                foreach (var project in allProjects)
                {
                    // Each lambda captures its own project, since foreach gives a fresh variable
                    // per iteration.
                    Action<List<Procedure>> onProcedures = (List<Procedure> proceduresList) =>
                    {
                        // Counted before filtering, so projects without augmented video still move
                        // the total toward completion. Example: 3 projects, one has augmented
                        // video, one has none, and one request fails; count reaches 3 and the
                        // result holds a single project.
                        count++;
                        if (proceduresList.Any(p => p.ProcedureType == ProcedureTypeEnum.AugmentedVideo))
                        {
                            allProjectsData[project] = proceduresList;
                        }
                        // Only the callback that brings the count up to the number of projects
                        // resolves the promise.
                        if (count >= allProjects.Count)
                        {
                            deferred.Resolve(allProjectsData.Keys.Select(key =>
                            new ProjectShortData
                            {
                                ProjectName = key.ProjectName,
                                ProjectIdentifier = key.ProjectIdentifier,
                                ThumbnailUrl = key.ProjectCoverImageThumb,
                                KnowledgeBaseItems = allProjectsData[key]
                                    .Where(p => p.ProcedureType == ProcedureTypeEnum.AugmentedVideo)
                                    .Select(p => new KnowledgeBaseItemShortData
                                    {
                                        ProjectIdentifier = p.ProjectRef,
                                        ThumbnailUrl = p.coverImg,
                                        ItemIdentifier = p.ProcedureIdentifier,
                                        ItemName = p.ProcedureName
                                    }).ToList()
                            }).ToList());
                        }
                    };
                    // On failure the same callback runs with an empty list, so the project still
                    // counts but is left out of the result.
                    NetworkManager.GetAllProcedures(project.ProjectIdentifier).Then(onProcedures).Fail(() => onProcedures(new List<Procedure>()));
                }
            });
        }
    }
}
