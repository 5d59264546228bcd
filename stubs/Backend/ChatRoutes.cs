// Stand-in for the company backend's chat route: the user's conversations of a workspace, with
// their users and messages (the messages themselves travel through the socket server).
// Caller: ChatNetworkManager.GetMyConversations (ContactsManager).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal static class ChatRoutes
    {
        public static void Map(BackendHost host)
        {
            host.Map("GET", "chat/{ws}/getAllConversations", GetMyConversations);
        }

        /// <summary>The conversations of the workspace that hold the user (by id or e-mail).</summary>
        private static Reply GetMyConversations(Call call)
        {
            return Reply.Json(new JArray(call.Store.All("conversations").Where(conversation =>
                Store.Is(conversation, "Workspace", call["ws"])
                && (conversation["Users"] as JArray ?? new JArray()).OfType<JObject>().Any(user =>
                    Store.Is(user, "_id", (string)call.User["_id"]) || Store.Is(user, "Email", (string)call.User["Email"])))));
        }
    }
}
