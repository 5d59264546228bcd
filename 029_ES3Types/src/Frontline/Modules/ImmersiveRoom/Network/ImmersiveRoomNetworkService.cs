using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data.KnowledgeBase;
using SELVEVIK.Data.Procedures;
using Frontline.Data;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using Newtonsoft.Json;
using uPromise;
using UnityEngine;
using SELVEVIK.Data.Users;
using SELVEVIK.NetworkManager;


namespace Frontline.Modules.ImmersiveRoom.Network
{
    [CreateAssetMenu(menuName = "Scriptable Data/Services/Immersion Room Network Service")]
    public class ImmersiveRoomNetworkService : ScriptableObject
    {
        private static readonly JsonSerializerSettings jsonSerializerSettings = new()
        {
            TypeNameHandling = TypeNameHandling.All,
        };

        [SerializeField] private ScriptableVariable<Workspace> activeWorkspace;
        [SerializeField] private ScriptableVariable<string> applicationServerEndpoint;

        [SerializeField] private ScriptableVariable<string> getAllProjectsShortUrl;

        private const string immersiveRoomPath = "room-management/immersive-rooms";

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

        private sealed class SceneObjectsResponse
        {
            [JsonConverter(typeof(IPersistentDataListConverter))]
            public List<IPersistentSyncData> sceneObjects;
        }

        private sealed record SceneObjectsToUpdate
        {
            public List<IPersistentSyncData> sceneObjects;
        }

        private sealed class SceneObjectsToDelete
        {
            public List<string> sceneObjectsIds;
        }

        /// <summary>
        /// The projects in short form, each with its augmented-video items only.
        /// </summary>
        public Promise<List<ProjectShortData>> GetAllProjects()
        {
            Deferred<List<ProjectShortData>> deferred = new Deferred<List<ProjectShortData>>();
            FakeGetShortProject(deferred);
            return deferred.Promise;
        }

        private void FakeGetShortProject(Deferred<List<ProjectShortData>> deferred)
        {
            ProjectNetworkManager.GetAllProjects().Then((List<Project> allProjects) =>
            {
                var allProjectsData = new Dictionary<Project, List<Procedure>>();
                int count = 0;

                foreach (var project in allProjects)
                {
                    NetworkManager.GetAllProcedures(project.ProjectIdentifier).Then((List<Procedure> proceduresList) =>
                    {
                        count++;
                        if (proceduresList.Any(p => p.ProcedureType == ProcedureTypeEnum.AugmentedVideo))
                        {
                            allProjectsData[project] = proceduresList;
                        }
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
                    }).Fail(() => count++);
                }
            });
        }
    }
}
