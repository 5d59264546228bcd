// Stand-in for the company socket server's one-to-one chat, the events ChatSocketManager sends on the
// app socket (SocketIONetworkManager, whose address carries the session token):
//   toServer/initiateConversation {db, recipients | ConversationGuid}
//       opens the conversation of the signed-in user and the recipients (made the first time), or the
//       one of that id; the client joins its room and gets fromServer/initiateConversation with its
//       id, its messages and its users' states. The user is the one the backend answers for the
//       token (users/{db}/GetCurrentUser at FRONTLINE_BACKEND_URL, else 127.0.0.1 at
//       FRONTLINE_BACKEND_PORT, 5200); a token it refuses gets no answer.
//   toServer/AddMessage {db, message: {ConversationGuid, MessageText}}
//       keeps the message, sent by that user, and sends fromServer/addMessage with it and the
//       users' states to the clients that have the conversation open, the sender's included.
//   toServer/CheckConnectivity
//       answers fromServer/CheckConnectivity: whether another user has the client's conversation open.
// The conversations and their messages are kept for the run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SocketServer
{
    public sealed partial class SocketServerHost
    {
        private static readonly HttpClient s_Backend = new HttpClient();

        /// <summary>The conversations by id (guarded by the lock).</summary>
        private readonly Dictionary<string, Conversation> m_Conversations = new Dictionary<string, Conversation>();

        private sealed class Conversation
        {
            public string Id;
            public List<string> UserIds;
            public readonly JArray Messages = new JArray();
        }

        private void OnChatEvent(Client sender, string eventName, string text)
        {
            JObject request = null;
            try
            {
                request = string.IsNullOrEmpty(text) ? new JObject() : JObject.Parse(text);
            }
            catch (JsonReaderException)
            {
                return;
            }
            if (eventName == "toServer/CheckConnectivity")
            {
                Conversation open = ConversationOf(sender);
                string me;
                lock (m_Lock)
                {
                    me = (string)sender.User?["_id"];
                }
                if (open != null)
                {
                    bool connected = States(open, sender.Namespace).Properties().Any(state => state.Name != me && (bool)state.Value["connected"]);
                    SendTo(sender, "fromServer/CheckConnectivity", new JObject { ["IsConnected"] = connected });
                }
                return;
            }
            JObject user = UserOf(sender, (string)request["db"]);
            if (user == null)
            {
                return;
            }
            if (eventName == "toServer/initiateConversation")
            {
                InitiateConversation(sender, (string)user["_id"], request);
            }
            else if (eventName == "toServer/AddMessage")
            {
                AddMessage(sender, user, request["message"] as JObject ?? new JObject());
            }
        }

        private void InitiateConversation(Client sender, string me, JObject request)
        {
            string id = (string)request["ConversationGuid"];
            Conversation conversation;
            lock (m_Lock)
            {
                if (string.IsNullOrEmpty(id))
                {
                    List<string> users = (request["recipients"] as JArray ?? new JArray()).Select(recipient => (string)recipient).Append(me).Distinct().OrderBy(user => user).ToList();
                    conversation = m_Conversations.Values.FirstOrDefault(known => known.UserIds.SequenceEqual(users));
                    if (conversation == null)
                    {
                        conversation = new Conversation { Id = Guid.NewGuid().ToString(), UserIds = users };
                        m_Conversations[conversation.Id] = conversation;
                    }
                }
                else
                {
                    m_Conversations.TryGetValue(id, out conversation);
                }
                if (conversation == null || !conversation.UserIds.Contains(me))
                {
                    return;
                }
                sender.Conversation = conversation.Id;
            }
            Join(sender, conversation.Id);
            JArray messages;
            lock (m_Lock)
            {
                messages = (JArray)conversation.Messages.DeepClone();
            }
            SendTo(sender, "fromServer/initiateConversation", new JObject
            {
                ["ConversationGuid"] = conversation.Id,
                ["lastMessages"] = messages,
                ["userStates"] = States(conversation, sender.Namespace)
            });
        }

        private void AddMessage(Client sender, JObject user, JObject message)
        {
            Conversation conversation;
            lock (m_Lock)
            {
                m_Conversations.TryGetValue((string)message["ConversationGuid"] ?? "", out conversation);
            }
            if (conversation == null || !conversation.UserIds.Contains((string)user["_id"]))
            {
                return;
            }
            var kept = new JObject
            {
                ["_id"] = Guid.NewGuid().ToString("N"),
                ["ConversationGuid"] = conversation.Id,
                ["MessageType"] = 0,
                ["Sender"] = user,
                ["MessageText"] = (string)message["MessageText"],
                ["MessageSentTime"] = DateTime.UtcNow.ToString("o")
            };
            lock (m_Lock)
            {
                conversation.Messages.Add(kept);
            }
            var added = new JObject { ["Message"] = kept, ["userStates"] = States(conversation, sender.Namespace) };
            foreach (Client member in Members(RoomKey(sender.Namespace, conversation.Id)))
            {
                SendTo(member, "fromServer/addMessage", added);
            }
        }

        /// <summary>Each user of the conversation: connected while a client of theirs has it open.</summary>
        private JObject States(Conversation conversation, string nsp)
        {
            Client[] open = Members(RoomKey(nsp, conversation.Id));
            var states = new JObject();
            lock (m_Lock)
            {
                foreach (string user in conversation.UserIds)
                {
                    states[user] = new JObject { ["connected"] = open.Any(client => (string)client.User?["_id"] == user) };
                }
            }
            return states;
        }

        private Conversation ConversationOf(Client client)
        {
            lock (m_Lock)
            {
                Conversation conversation;
                return client.Conversation != null && m_Conversations.TryGetValue(client.Conversation, out conversation) ? conversation : null;
            }
        }

        /// <summary>The user the backend answers for the client's token, asked once.</summary>
        private JObject UserOf(Client client, string workspace)
        {
            lock (m_Lock)
            {
                if (client.User != null)
                {
                    return client.User;
                }
            }
            if (string.IsNullOrEmpty(client.Token) || string.IsNullOrEmpty(workspace))
            {
                return null;
            }
            string backend = Environment.GetEnvironmentVariable("FRONTLINE_BACKEND_URL");
            if (string.IsNullOrEmpty(backend))
            {
                backend = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("FRONTLINE_BACKEND_PORT") ?? "5200");
            }
            var ask = new HttpRequestMessage(HttpMethod.Get, backend.TrimEnd('/') + "/users/" + Uri.EscapeDataString(workspace) + "/GetCurrentUser");
            ask.Headers.Add("token", client.Token);
            try
            {
                HttpResponseMessage answer = s_Backend.SendAsync(ask).GetAwaiter().GetResult();
                if (!answer.IsSuccessStatusCode)
                {
                    return null;
                }
                JObject user = JObject.Parse(answer.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                lock (m_Lock)
                {
                    client.User = user;
                }
                return user;
            }
            catch (Exception exception) when (exception is HttpRequestException || exception is JsonReaderException)
            {
                Log?.Invoke("No user for " + client.Id + ": " + exception.Message);
                return null;
            }
        }

        /// <summary>An event from the server to one client, its argument as JSON text, as the app's own emits are.</summary>
        private static void SendTo(Client client, string eventName, JObject argument)
        {
            client.Send(new JObject { ["event"] = eventName, ["args"] = new JArray(argument.ToString(Formatting.None)) }.ToString(Formatting.None));
        }
    }
}
