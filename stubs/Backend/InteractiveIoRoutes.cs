// Stand-in for the company backend's interactive IO routes (InteractiveIOManagment/*): the
// interactive actions of a project's digital twins (an animation, a value, a texture by file id).
// Callers: InteractiveIONetworkManager (InteractiveIoListManager), InteractiveIOUI, InteractionNetworkManager;
// CustomInteractionsNetworkManager (a procedure's animation-builder interactions, "userInteractions").
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal static class InteractiveIoRoutes
    {
        public static void Map(BackendHost host)
        {
            host.Map("PUT", "InteractiveIOManagment/{ws}/UpdateInteractiveIO", Update);
            host.Map("GET", "InteractiveIOManagment/{ws}/{project}/GetAllInteractiveIOs", call =>
                Reply.Json(new JArray(call.Store.All("interactiveIOs")
                    .Where(io => Store.Is(io, "Workspace", call["ws"]) && Store.Is(io, "ProjectRef", call["project"]))
                    .Select(Answer))));
            host.Map("GET", "InteractiveIOManagment/{ws}/get-procedure-user-defined-interaction/{project}/{procedure}", call =>
                Reply.Json(new JArray(call.Store.All("userInteractions")
                    .Where(i => Store.Is(i, "Workspace", call["ws"]) && Store.Is(i, "ProjectRef", call["project"]) && Store.Is(i, "ProcedureRef", call["procedure"]))
                    .Select(Answer))));
            host.Map("GET", "InteractiveIOManagment/{ws}/{id}/Delete", call =>
                call.Store.Remove("interactiveIOs", io => Store.Is(io, "Workspace", call["ws"]) && Store.Is(io, "InteractiveStepID", call["id"])) == 0
                    ? Reply.Error(532, "No interactive IO " + call["id"])
                    : Reply.Text(call["id"]));
        }

        private static JObject Answer(JObject io)
        {
            var copy = (JObject)io.DeepClone();
            copy.Remove("Workspace");
            return copy;
        }

        /// <summary>Stores the action under its InteractiveStepID (a new one when it has none) and
        /// answers it as stored.</summary>
        private static Reply Update(Call call)
        {
            JObject io = call.Object;
            if (string.IsNullOrEmpty((string)io["InteractiveStepID"]))
            {
                io["InteractiveStepID"] = Store.NewId();
                io["HasID"] = true;
            }
            io["Workspace"] = call["ws"];
            call.Store.Remove("interactiveIOs", old => Store.Is(old, "Workspace", call["ws"]) && Store.Is(old, "InteractiveStepID", (string)io["InteractiveStepID"]));
            call.Store.Add("interactiveIOs", io);
            return Reply.Json(Answer(io));
        }
    }
}
