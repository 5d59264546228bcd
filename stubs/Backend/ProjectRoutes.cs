// Stand-in for the company backend's project routes (ProjectManagment/*): projects, their
// collaborators and folders, and each user's favourite and recently viewed items.
// Callers: ProjectNetworkManager (both copies), KnowledgeBaseNetworkService, UserNetworkManager
// (GetProjectFromId, GetAttached3DProcedures, the collaboration link's JoinCollaborator and
// DeletePendingCollaborator), FavoritsAndRecentlyViewdController.
// A project is seen by the members of its workspace when it is public, else by its owner and its
// collaborators.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal static class ProjectRoutes
    {
        private const int RecentCount = 20;

        public static void Map(BackendHost host)
        {
            host.Map("POST", "ProjectManagment/{ws}/GetAllProjects", GetAllProjects);
            host.Map("PUT", "ProjectManagment/{ws}/UpdateProject", UpdateProject);
            host.Map("GET", "ProjectManagment/{ws}/get-project-by/{id}", GetProject);
            host.Map("POST", "ProjectManagment/{ws}/get-attached-3d-items", GetAttached3DItems);
            host.Map("POST", "ProjectManagment/{ws}/{userId}/GetUserCollaboratorProjects", GetUserCollaboratorProjects);
            host.Map("PUT", "ProjectManagment/{ws}/changeFolderParent/{folder}/{parent}", call => ChangeFolder(call, "ParentFolder", call["parent"]));
            host.Map("PUT", "ProjectManagment/{ws}/RenameFolder/{folder}/{name}", call => ChangeFolder(call, "FolderName", call["name"]));
            host.Map("GET", "ProjectManagment/{ws}/DeleteFolder/{folder}", DeleteFolder);
            host.Map("GET", "ProjectManagment/{ws}/{id}/GetProjectName", call => WithProject(call, project => Reply.Text((string)project["ProjectName"])));
            host.Map("GET", "ProjectManagment/{ws}/{id}/Delete", DeleteProject);
            host.Map("GET", "ProjectManagment/{ws}/{id}/GetProjectCollborators", call => WithProject(call, project => Reply.Json(project["ProjectCollaborators"] ?? new JArray())));
            host.Map("PUT", "ProjectManagment/{ws}/{id}/UpdateCollaborator", UpdateCollaborator);
            host.Map("GET", "ProjectManagment/{ws}/{id}/{userId}/DeleteCollaborator", DeleteCollaborator);
            host.Map("PUT", "ProjectManagment/{ws}/{id}/JoinCollaborator", call => WithPendingCollaborator(call, collaborator => collaborator["Validated"] = true));
            host.Map("DELETE", "ProjectManagment/{ws}/{id}/DeletePendingCollaborator", call => WithPendingCollaborator(call, collaborator => collaborator.Remove()));
            host.Map("GET", "ProjectManagment/{ws}/{id}/GetAllFolders", call => WithProject(call, project => Reply.Json(new JArray(Folders(call, (string)project["ProjectIdentifier"])))));
            host.Map("PUT", "ProjectManagment/{ws}/{id}/UpdateFolder", UpdateFolder);
            host.Map("GET", "ProjectManagment/{ws}/{id}", GetProject);
            host.Map("GET", "ProcedureManagment/{ws}/favorite-items/get", call => Reply.Json(QuickAccess(call, "favorites")));
            host.Map("POST", "ProcedureManagment/{ws}/favorite-items/add", AddFavorite);
            host.Map("DELETE", "ProcedureManagment/{ws}/favorite-items/{id}/remove", RemoveFavorite);
            host.Map("GET", "ProcedureManagment/{ws}/recent-items/get", call => Reply.Json(QuickAccess(call, "recent")));
        }

        #region Projects
        public static JObject Project(Call call, string id)
        {
            return call.Store.Find("projects", project => Store.Is(project, "ProjectIdentifier", id) && Store.Is(project, "Workspace", call["ws"]));
        }

        private static bool Sees(JObject user, JObject project)
        {
            string id = (string)user["_id"];
            return (bool)(project["IsPublic"] ?? true)
                   || Store.Is(project["ProjectOwner"] as JObject ?? new JObject(), "_id", id)
                   || (project["ProjectCollaborators"] as JArray ?? new JArray()).OfType<JObject>().Any(c => Store.Is(c, "UserId", id));
        }

        /// <summary>The project as answered: with the number of its items.</summary>
        private static JObject Answer(Call call, JObject project)
        {
            var copy = (JObject)project.DeepClone();
            copy["NumberOfProcedures"] = ProcedureRoutes.Items(call, "items", (string)project["ProjectIdentifier"]).Count();
            return copy;
        }

        private static Reply WithProject(Call call, Func<JObject, Reply> answer)
        {
            JObject project = Project(call, call["id"]);
            return project == null || !Sees(call.User, project) ? Reply.Error(532, "No project " + call["id"]) : answer(project);
        }

        private static Reply GetAllProjects(Call call)
        {
            return Reply.Json(new JArray(call.Store.All("projects")
                .Where(project => Store.Is(project, "Workspace", call["ws"]) && Sees(call.User, project))
                .Select(project => Answer(call, project))));
        }

        private static Reply GetProject(Call call)
        {
            return WithProject(call, project => Reply.Json(Answer(call, project)));
        }

        /// <summary>Stores the project as sent; a new one gets an identifier and the caller as owner.</summary>
        private static Reply UpdateProject(Call call)
        {
            JObject project = call.Object;
            if (string.IsNullOrEmpty((string)project["ProjectIdentifier"]))
            {
                project["ProjectIdentifier"] = Guid.NewGuid().ToString();
            }
            JObject old = Project(call, (string)project["ProjectIdentifier"]);
            if (old != null && !Sees(call.User, old))
            {
                return Reply.Error(533, "No permission for project");
            }
            if (project["ProjectOwner"] == null || project["ProjectOwner"].Type == JTokenType.Null)
            {
                project["ProjectOwner"] = old?["ProjectOwner"] ?? Store.Public(call.User);
            }
            project["Workspace"] = call["ws"];
            project["ProjectLastUpdate"] = Store.Now();
            call.Store.Remove("projects", p => p == old);
            call.Store.Add("projects", project);
            return Reply.Json(Answer(call, project));
        }

        /// <summary>The 3D items the body names, published or as edited.</summary>
        private static Reply GetAttached3DItems(Call call)
        {
            string list = (bool)(call.Object["isPublished"] ?? true) ? "published" : "items";
            return Reply.Json(new JArray((call.Object["threeDIds"] as JArray ?? new JArray())
                .Select(id => ProcedureRoutes.Item(call, list, (string)id)).Where(item => item != null)));
        }

        private static Reply DeleteProject(Call call)
        {
            return WithProject(call, project =>
            {
                project.Remove();
                return Reply.Ok();
            });
        }
        #endregion

        #region Collaborators
        private static Reply GetUserCollaboratorProjects(Call call)
        {
            return Reply.Json(new JArray(call.Store.All("projects")
                .Where(project => Store.Is(project, "Workspace", call["ws"]))
                .SelectMany(project => (project["ProjectCollaborators"] as JArray ?? new JArray()).OfType<JObject>())
                .Where(collaborator => Store.Is(collaborator, "UserId", call["userId"]))));
        }

        private static Reply UpdateCollaborator(Call call)
        {
            return WithProject(call, project =>
            {
                JObject collaborator = call.Object;
                collaborator["ProjectRef"] = project["ProjectIdentifier"];
                var list = project["ProjectCollaborators"] as JArray;
                if (list == null)
                {
                    project["ProjectCollaborators"] = list = new JArray();
                }
                list.OfType<JObject>().Where(c => Store.Is(c, "UserId", (string)collaborator["UserId"])).ToList().ForEach(c => c.Remove());
                list.Add(collaborator);
                return Reply.Json(collaborator);
            });
        }

        /// <summary>The collaborator a collaboration link names by its validation id, not yet joined, in a project of the workspace.</summary>
        private static Reply WithPendingCollaborator(Call call, Action<JObject> act)
        {
            JObject collaborator = call.Store.All("projects")
                .Where(project => Store.Is(project, "Workspace", call["ws"]))
                .SelectMany(project => (project["ProjectCollaborators"] as JArray ?? new JArray()).OfType<JObject>())
                .FirstOrDefault(c => Store.Is(c, "ValidationId", call["id"]) && !(bool)(c["Validated"] ?? false));
            if (collaborator == null)
            {
                return Reply.Error(532, "No pending collaborator " + call["id"]);
            }
            act(collaborator);
            return Reply.Ok();
        }

        private static Reply DeleteCollaborator(Call call)
        {
            return WithProject(call, project =>
            {
                (project["ProjectCollaborators"] as JArray ?? new JArray()).OfType<JObject>()
                    .Where(c => Store.Is(c, "UserId", call["userId"])).ToList().ForEach(c => c.Remove());
                return Reply.Ok();
            });
        }
        #endregion

        #region Folders
        public static System.Collections.Generic.IEnumerable<JObject> Folders(Call call, string projectId)
        {
            return call.Store.All("folders").Where(folder => Store.Is(folder, "Workspace", call["ws"]) && Store.Is(folder, "ProjectRef", projectId));
        }

        private static JObject Folder(Call call)
        {
            return call.Store.Find("folders", folder => Store.Is(folder, "Workspace", call["ws"]) && Store.Is(folder, "FolderIdentifier", call["folder"]));
        }

        private static Reply UpdateFolder(Call call)
        {
            return WithProject(call, project =>
            {
                JObject folder = call.Object;
                if (string.IsNullOrEmpty((string)folder["FolderIdentifier"]))
                {
                    folder["FolderIdentifier"] = Guid.NewGuid().ToString();
                    folder["DateCreated"] = Store.Now();
                }
                folder["ProjectRef"] = project["ProjectIdentifier"];
                folder["Workspace"] = call["ws"];
                folder["LastUpdate"] = Store.Now();
                call.Store.Remove("folders", f => Store.Is(f, "FolderIdentifier", (string)folder["FolderIdentifier"]) && Store.Is(f, "Workspace", call["ws"]));
                call.Store.Add("folders", folder);
                return Reply.Json(folder);
            });
        }

        private static Reply ChangeFolder(Call call, string field, string value)
        {
            JObject folder = Folder(call);
            if (folder == null)
            {
                return Reply.Error(532, "No folder " + call["folder"]);
            }
            folder[field] = value;
            folder["LastUpdate"] = Store.Now();
            return Reply.Json(folder);
        }

        /// <summary>The folder goes; what it held moves to its parent.</summary>
        private static Reply DeleteFolder(Call call)
        {
            JObject folder = Folder(call);
            if (folder == null)
            {
                return Reply.Error(532, "No folder " + call["folder"]);
            }
            foreach (JObject child in call.Store.All("folders").Concat(call.Store.All("items")).Concat(call.Store.All("published"))
                         .Where(child => Store.Is(child, "ParentFolder", call["folder"])))
            {
                child["ParentFolder"] = folder["ParentFolder"];
            }
            folder.Remove();
            return Reply.Ok();
        }
        #endregion

        #region Favourites and recent items
        /// <summary>The user's favourite or recent items of the workspace, newest first, as the quick
        /// access panel reads them; items since deleted are left out.</summary>
        private static JArray QuickAccess(Call call, string list)
        {
            var answer = new JArray();
            foreach (JObject entry in call.Store.All(list).Reverse().Where(e => Mine(call, e)))
            {
                JObject item = ProcedureRoutes.Item(call, "published", (string)entry["ProcedureIdentifier"]) ?? ProcedureRoutes.Item(call, "items", (string)entry["ProcedureIdentifier"]);
                if (item == null)
                {
                    continue;
                }
                answer.Add(new JObject
                {
                    ["ProjectRef"] = item["ProjectRef"],
                    ["ProjectName"] = Project(call, (string)item["ProjectRef"])?["ProjectName"],
                    ["ProcedureIdentifier"] = item["ProcedureIdentifier"],
                    ["ProcedureName"] = item["ProcedureName"],
                    ["DateCreated"] = item["DateCreated"],
                    ["ProcedureType"] = item["ProcedureType"] ?? 0
                });
            }
            return answer;
        }

        private static bool Mine(Call call, JObject entry)
        {
            return Store.Is(entry, "UserId", (string)call.User["_id"]) && Store.Is(entry, "Workspace", call["ws"]);
        }

        private static Reply AddFavorite(Call call)
        {
            string id = (string)call.Object["itemId"];
            if (ProcedureRoutes.Item(call, "items", id) == null && ProcedureRoutes.Item(call, "published", id) == null)
            {
                return Reply.Error(532, "No item " + id);
            }
            if (call.Store.Find("favorites", e => Mine(call, e) && Store.Is(e, "ProcedureIdentifier", id)) != null)
            {
                return Reply.Error(531, "Already a favourite");
            }
            call.Store.Add("favorites", new JObject { ["UserId"] = call.User["_id"], ["Workspace"] = call["ws"], ["ProcedureIdentifier"] = id, ["ProjectRef"] = call.Object["currentProjectId"] });
            return Reply.Ok();
        }

        private static Reply RemoveFavorite(Call call)
        {
            return call.Store.Remove("favorites", e => Mine(call, e) && Store.Is(e, "ProcedureIdentifier", call["id"])) == 0
                ? Reply.Error(532, "Not a favourite")
                : Reply.Ok();
        }

        /// <summary>Puts the item first in the user's recent items.</summary>
        public static void Viewed(Call call, JObject item)
        {
            if (call.User == null)
            {
                return;
            }
            call.Store.Remove("recent", e => Mine(call, e) && Store.Is(e, "ProcedureIdentifier", (string)item["ProcedureIdentifier"]));
            call.Store.Add("recent", new JObject { ["UserId"] = call.User["_id"], ["Workspace"] = call["ws"], ["ProcedureIdentifier"] = item["ProcedureIdentifier"] });
            JObject[] mine = call.Store.All("recent").Where(e => Mine(call, e)).ToArray();
            for (int i = 0; i < mine.Length - RecentCount; i++)
            {
                mine[i].Remove();
            }
        }
        #endregion
    }
}
