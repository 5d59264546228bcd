// Stand-in for the company backend's material editor routes (MaterialEditorManagment/*): the
// workspace's shared materials and each model's own material list, kept as the client sends them
// (type-named JSON strings). A model's list is kept as edited ("un_publish"); publishing the model's
// item copies it over its published one ("publish"). Caller: MaterialEditorNetworkManager
// (MaterialOverrideLoader loads, MaterialEditorSaveController saves).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal static class MaterialEditorRoutes
    {
        private const string Root = "MaterialEditorManagment/{ws}";

        public static void Map(BackendHost host)
        {
            host.Map("POST", Root + "/workspace-material", PostWorkspaceMaterial);
            host.Map("DELETE", Root + "/workspace-material/{id}", call =>
                call.Store.Remove("workspaceMaterials", m => Store.Is(m, "Workspace", call["ws"]) && Store.Is(m, "materialId", call["id"])) > 0
                    ? Reply.Json(new JValue("OK"))
                    : Reply.Error(532, "No workspace material " + call["id"]));
            host.Map("POST", Root + "/{model}/local-materials", call =>
            {
                Keep(call.Store, call["ws"], call["model"], "un_publish", (string)call.Object["localMaterialDataListAsString"]);
                return Reply.Json(new JValue("OK"));
            });
            host.Map("GET", Root + "/{model}/{state}", GetMaterials);
        }

        /// <summary>Copies the model's edited material list over its published one.</summary>
        public static void Publish(Store store, string workspace, string model)
        {
            JObject edited = Find(store, workspace, model, "un_publish");
            if (edited != null)
            {
                Keep(store, workspace, model, "publish", (string)edited["localMaterialDataListAsString"]);
            }
        }

        private static Reply PostWorkspaceMaterial(Call call)
        {
            JObject body = call.Object;
            call.Store.Remove("workspaceMaterials", m => Store.Is(m, "Workspace", call["ws"]) && Store.Is(m, "materialId", (string)body["materialId"]));
            call.Store.Add("workspaceMaterials", new JObject
            {
                ["Workspace"] = call["ws"],
                ["materialId"] = body["materialId"],
                ["materialDataAsString"] = body["materialDataAsString"]
            });
            return Reply.Json(new JValue("OK"));
        }

        /// <summary>The workspace's materials, the model's list in the state asked for, no library.</summary>
        private static Reply GetMaterials(Call call)
        {
            var workspaceMaterials = call.Store.All("workspaceMaterials").Where(m => Store.Is(m, "Workspace", call["ws"])).Select(m => m["materialDataAsString"]);
            return Reply.Json(new JObject
            {
                ["workSpaceMaterialDataList"] = new JArray(workspaceMaterials),
                ["localMaterialDataListAsString"] = Find(call.Store, call["ws"], call["model"], call["state"])?["localMaterialDataListAsString"],
                ["libraryMaterialDataDictionaryAsString"] = null
            });
        }

        private static JObject Find(Store store, string workspace, string model, string state)
        {
            return store.Find("modelMaterials", m => Store.Is(m, "Workspace", workspace) && Store.Is(m, "ModelId", model) && Store.Is(m, "State", state));
        }

        private static void Keep(Store store, string workspace, string model, string state, string list)
        {
            store.Remove("modelMaterials", m => Store.Is(m, "Workspace", workspace) && Store.Is(m, "ModelId", model) && Store.Is(m, "State", state));
            store.Add("modelMaterials", new JObject { ["Workspace"] = workspace, ["ModelId"] = model, ["State"] = state, ["localMaterialDataListAsString"] = list });
        }
    }
}
