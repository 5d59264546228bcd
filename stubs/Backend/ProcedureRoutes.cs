// Stand-in for the company backend's procedure routes (ProcedureManagment/*): the knowledge-base
// items (procedures, media, 3D models...) of a project, as edited and as published (a twin's parts
// catalog, "CadData", with it: PartsCatalogLists edits the edited one, publishing copies it over).
// Callers: NetworkManager (both copies; UpdateNodeInteractions for AnimationBuilderProcedureService),
// UserNetworkManager (GetProcedureById, GetConnectedProcedureById, GetAllProcedures,
// GetModelRelatedProceduresAndFolders), KnowledgeBaseNetworkService, TasksNetworkManager.GetProcedures,
// DigitalTwinsSelectionViewer, DigitalTwinNetworkService; DeepLinkManager (a short link's target,
// from "shortUrls": token, baseUrl, url, as the web portal stores them);
// ProcedureSessionSessionNetworkManager (ProcedureSessions/*: the record of each run of a procedure)
// and the performance reports a run's timers post (PerformanceReport's Timer).
// An item is kept twice: as edited ("items", UpdateProcedure) and as last published ("published",
// publish copies the edited one over). Opening a published item puts it in the user's recent items;
// publishing one tells the other members of the workspace in a notification.
// A digital twin's object targets (ObjectTargetManagment/*, ObjectTargetNetworkDataManager) are kept
// the same way: the list as last saved ("un_publish"), copied to "publish" when the twin is published.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal static class ProcedureRoutes
    {
        public static void Map(BackendHost host)
        {
            host.Map("GET", "ProcedureManagment/short-url/get/{token}", call =>
            {
                JObject link = call.Store.Find("shortUrls", record => Store.Is(record, "token", call["token"]));
                return link == null ? Reply.Error(532, "No short link " + call["token"])
                    : Reply.Json(new JObject { ["baseUrl"] = link["baseUrl"], ["url"] = link["url"] });
            }, true);
            host.Map("GET", "ProcedureManagment/published/{ws}/{id}", GetPublished);
            host.Map("GET", "ProcedureManagment/published/{ws}/{id}/ConnectedProcedure/{main}", GetPublished);
            host.Map("GET", "ProcedureManagment/{ws}/get-published-cad-data/{id}", GetPublishedCadData);
            host.Map("GET", "ProcedureManagment/{ws}/get-cad-data/{id}", call =>
            {
                JObject item = Item(call, "items", call["id"]);
                return item == null ? Found(null, call["id"]) : Reply.Json(item["CadData"] ?? new JObject());
            });
            host.Map("POST", "ProcedureManagment/{ws}/edit-cad-data", call =>
            {
                JObject item = Item(call, "items", (string)call.Object["procedureId"]);
                if (item == null)
                {
                    return Reply.Error(532, "No item " + call.Object["procedureId"]);
                }
                item["CadData"] = call.Object["cadData"];
                return Reply.Ok();
            });
            host.Map("PUT", "ProcedureManagment/publish/{ws}/{id}", Publish);
            host.Map("PUT", "ProcedureManagment/{ws}/UpdateProcedure", UpdateProcedure);
            host.Map("POST", "ProcedureManagment/{ws}/GetManyPublishedProcedures", GetMany);
            host.Map("PUT", "ProcedureManagment/{ws}/changeFolder/{id}/{folder}", call => Change(call, "ParentFolder", call["folder"]));
            host.Map("PUT", "ProcedureManagment/{ws}/RenameProcedure/{id}/{name}", call => Change(call, "ProcedureName", call["name"]));
            host.Map("PUT", "ProcedureManagment/{ws}/{id}/{node}/update-node-interactions", UpdateNodeInteractions);
            host.Map("GET", "ProcedureManagment/{ws}/{project}/GetAllProcedures", call => Reply.Json(new JArray(Items(call, "items", call["project"]))));
            host.Map("GET", "ProcedureManagment/{ws}/{project}/GetAllPublishProcedures", call => Reply.Json(new JArray(Items(call, "published", call["project"]))));
            host.Map("POST", "ProcedureManagment/{ws}/{project}/get-all-publish-items", GetPublishedOfTypes);
            host.Map("GET", "ProcedureManagment/{ws}/{project}/{model}/get-all-published-procedures-and-folders-for-model", call => ForModel(call, "published"));
            host.Map("GET", "ProcedureManagment/{ws}/{project}/{model}/get-all-procedures-and-folders-for-model", call => ForModel(call, "items"));
            host.Map("GET", "ProcedureManagment/{ws}/{id}/Delete", Delete);
            host.Map("GET", "ProcedureManagment/{ws}/{id}/delete-procedure", Delete);
            host.Map("GET", "ProcedureManagment/{ws}/{id}", call => Found(Item(call, "items", call["id"]), call["id"]));
            host.Map("PUT", "ProcedureSessions/{ws}/UpdateProcedureSession", UpdateSession);
            host.Map("GET", "ObjectTargetManagment/{ws}/{model}/{state}", GetObjectTargets);
            host.Map("POST", "ObjectTargetManagment/{ws}/{model}", SaveObjectTargets);
            host.Map("GET", "ProcedureSessions/{ws}/{project}/GetAllProcedureSessions", call => Reply.Json(new JArray(Sessions(call).Where(s => Store.Is(s, "ProjectRef", call["project"])))));
            host.Map("GET", "ProcedureSessions/{ws}/{id}/Delete", call => call.Store.Remove("procedureSessions", s => IsSession(call, s, call["id"])) == 0 ? Reply.Error(532, "No session " + call["id"]) : Reply.Ok());
            host.Map("POST", "ProcedureSessions/update-performance-session/{ws}", call =>
            {
                JObject report = call.Object;
                report["Workspace"] = call["ws"];
                call.Store.Add("performanceSessions", report);
                return Reply.Ok();
            });
        }

        /// <summary>The items of a project in the workspace from "items" or "published", deleted ones left out.</summary>
        public static IEnumerable<JObject> Items(Call call, string list, string projectId)
        {
            return call.Store.All(list).Where(item => InWorkspace(call, item) && Store.Is(item, "ProjectRef", projectId));
        }

        public static JObject Item(Call call, string list, string id)
        {
            return call.Store.Find(list, item => InWorkspace(call, item) && Store.Is(item, "ProcedureIdentifier", id));
        }

        private static bool InWorkspace(Call call, JObject item)
        {
            return Store.Is(item, "Workspace", call["ws"]) && !(bool)(item["IsDeleted"] ?? false);
        }

        private static Reply Found(JObject item, string id)
        {
            return item == null ? Reply.Error(532, "No item " + id) : Reply.Json(item);
        }

        private static Reply GetPublished(Call call)
        {
            JObject item = Item(call, "published", call["id"]);
            if (item != null)
            {
                ProjectRoutes.Viewed(call, item);
            }
            return Found(item, call["id"]);
        }

        /// <summary>The published item's parts catalog, by part (its "CadData"; none yet: empty).</summary>
        private static Reply GetPublishedCadData(Call call)
        {
            JObject item = Item(call, "published", call["id"]);
            return item == null ? Found(null, call["id"]) : Reply.Json(item["CadData"] ?? new JObject());
        }

        /// <summary>Stores the item as sent; a new one gets its identifiers and creation date.</summary>
        private static Reply UpdateProcedure(Call call)
        {
            JObject item = call.Object;
            if (ProjectRoutes.Project(call, (string)item["ProjectRef"]) == null)
            {
                return Reply.Error(532, "No project " + item["ProjectRef"]);
            }
            JObject old = Item(call, "items", (string)item["ProcedureIdentifier"]);
            if (string.IsNullOrEmpty((string)item["ProcedureIdentifier"]))
            {
                item["ProcedureIdentifier"] = Guid.NewGuid().ToString();
            }
            item["_id"] = old?["_id"] ?? Store.NewId();
            item["DateCreated"] = old?["DateCreated"] ?? item["DateCreated"] ?? Store.Now();
            // An item's LastUpdate in Unix milliseconds, as the knowledge base's rows read it.
            item["LastUpdate"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
            item["Workspace"] = call["ws"];
            old?.Remove();
            call.Store.Add("items", item);
            return Reply.Json(item);
        }

        /// <summary>Puts the body's interaction items on the node of the item as edited.</summary>
        private static Reply UpdateNodeInteractions(Call call)
        {
            JObject node = Item(call, "items", call["id"])?.Descendants().OfType<JObject>()
                .FirstOrDefault(n => Store.Is(n, "Identifier", call["node"]) && (n.Parent?.Parent as JProperty)?.Name == "NestedNodes");
            if (node == null)
            {
                return Reply.Error(532, "No node " + call["node"] + " in item " + call["id"]);
            }
            node["NodeInteractionItems"] = call.Json as JArray ?? new JArray();
            return Reply.Ok();
        }

        /// <summary>Copies the item as edited over its published copy, with the body's version (versionObj: versionNumber, releaseNotes).</summary>
        private static Reply Publish(Call call)
        {
            JObject item = Item(call, "items", call["id"]);
            if (item == null)
            {
                return Reply.Error(532, "No item " + call["id"]);
            }
            item["IsPublished"] = true;
            JToken version = call.Object["versionObj"]?["versionNumber"];
            if (version != null && version.Type != JTokenType.Null)
            {
                item["CurrentVersion"] = version;
            }
            call.Store.Remove("published", p => Store.Is(p, "Workspace", call["ws"]) && Store.Is(p, "ProcedureIdentifier", call["id"]));
            var published = (JObject)item.DeepClone();
            published["ChangeNotes"] = call.Object["versionObj"]?["releaseNotes"];
            call.Store.Add("published", published);
            JObject targets = ObjectTargets(call, "objectTargets", call["id"]);
            call.Store.Remove("publishedObjectTargets", t => Store.Is(t, "Workspace", call["ws"]) && Store.Is(t, "Model", call["id"]));
            if (targets != null)
            {
                call.Store.Add("publishedObjectTargets", (JObject)targets.DeepClone());
            }
            MaterialEditorRoutes.Publish(call.Store, call["ws"], call["id"]);
            foreach (JObject member in call.Store.Members(call["ws"]).Where(m => !Store.Is(m, "_id", (string)call.User["_id"])))
            {
                NotificationRoutes.Notify(call.Store, (string)member["_id"], call["ws"], "knowledge_base", "procedure_published",
                    "New item published", item["ProcedureName"] + " was published", (string)item["ProcedureIdentifier"]);
            }
            return Reply.Ok();
        }

        private static JObject ObjectTargets(Call call, string list, string model)
        {
            return call.Store.Find(list, t => Store.Is(t, "Workspace", call["ws"]) && Store.Is(t, "Model", model));
        }

        /// <summary>The twin's object targets as last saved ("un_publish") or as last published ("publish").</summary>
        private static Reply GetObjectTargets(Call call)
        {
            string list = call["state"] == "publish" ? "publishedObjectTargets" : call["state"] == "un_publish" ? "objectTargets" : null;
            if (list == null)
            {
                return Reply.Error(532, "No publish state " + call["state"]);
            }
            return Reply.Json(ObjectTargets(call, list, call["model"])?["Items"] ?? new JArray());
        }

        /// <summary>The sent list takes the place of the twin's saved object targets.</summary>
        private static Reply SaveObjectTargets(Call call)
        {
            call.Store.Remove("objectTargets", t => Store.Is(t, "Workspace", call["ws"]) && Store.Is(t, "Model", call["model"]));
            call.Store.Add("objectTargets", new JObject { ["Workspace"] = call["ws"], ["Model"] = call["model"], ["Items"] = call.Json as JArray ?? new JArray() });
            return Reply.Text("saved");
        }

        private static Reply GetMany(Call call)
        {
            return Reply.Json(new JArray((call.Json as JArray ?? new JArray()).Select(id => Item(call, "published", (string)id)).Where(item => item != null)));
        }

        /// <summary>The project's published items of the types the body lists (ProcedureTypeEnum values).</summary>
        private static Reply GetPublishedOfTypes(Call call)
        {
            var types = (call.Object["itemTypes"] as JArray ?? new JArray()).Select(type => (int)type).ToList();
            return Reply.Json(new JArray(Items(call, "published", call["project"]).Where(item => types.Contains((int)(item["ProcedureType"] ?? 0)))));
        }

        /// <summary>The project's items connected to the 3D model, and the project's folders.</summary>
        private static Reply ForModel(Call call, string list)
        {
            var items = Items(call, list, call["project"])
                .Where(item => (item["ThreeDModelsConnected"] as JArray ?? new JArray()).Any(model => (string)model == call["model"]));
            return Reply.Json(new JObject
            {
                ["publishedProcedures"] = new JArray(items),
                ["folders"] = new JArray(ProjectRoutes.Folders(call, call["project"]))
            });
        }

        /// <summary>Sets a field of the item, as edited and as published.</summary>
        private static Reply Change(Call call, string field, JToken value)
        {
            JObject[] copies = new[] { Item(call, "items", call["id"]), Item(call, "published", call["id"]) }.Where(item => item != null).ToArray();
            if (copies.Length == 0)
            {
                return Reply.Error(532, "No item " + call["id"]);
            }
            foreach (JObject item in copies)
            {
                item[field] = value;
                item["LastUpdate"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
            }
            return Reply.Ok();
        }

        private static IEnumerable<JObject> Sessions(Call call)
        {
            return call.Store.All("procedureSessions").Where(s => Store.Is(s, "Workspace", call["ws"]));
        }

        private static bool IsSession(Call call, JObject session, string id)
        {
            return Store.Is(session, "Workspace", call["ws"]) && Store.Is(session, "ProcedureSessionId", id);
        }

        /// <summary>Stores the session as sent, over the one with its id; a new one gets its id.</summary>
        private static Reply UpdateSession(Call call)
        {
            JObject session = call.Object;
            if (string.IsNullOrEmpty((string)session["ProcedureSessionId"]))
            {
                session["ProcedureSessionId"] = Guid.NewGuid().ToString();
            }
            session["Workspace"] = call["ws"];
            call.Store.Remove("procedureSessions", s => IsSession(call, s, (string)session["ProcedureSessionId"]));
            call.Store.Add("procedureSessions", session);
            return Reply.Json(session);
        }

        private static Reply Delete(Call call)
        {
            return Change(call, "IsDeleted", true);
        }
    }
}
