// Stand-in for the company's socket server (the Socket.IO server behind
// ApplicationConfig.SocketServerEndPoint and the media socket server). It speaks the stand-in framing
// of stubs/BestHTTP/SocketIO/Transports/EventTransport.cs over plain WebSockets on 127.0.0.1: one JSON
// text frame per event, {"event": name, "args": [...]}. On connecting, a client gets the event
// "connect" with its id ({"sid": id}) and is in the room named by that id. Clients are grouped by the
// namespace in their address's query (ns=..., "/" by default), and within it by rooms:
//   JoinRoom(room) / LeaveRoom(room)  join or leave a room (not relayed);
//   any other event                   relayed as it came to every client of the room that its first
//                                     argument names in a "roomId" field (a JSON object, or a string
//                                     holding one), the sender included; without such a field, to
//                                     every client sharing a room with the sender (its own id's
//                                     room aside), the sender included;
//   DataMessage-<room>(bytes)          as the media server does: to every client of <room>, as
//                                     "OnDataMessage";
//   dynamic<sid><res>(bytes)           a client's video at one resolution: to every client of the
//                                     room of that name, as "GetTexture";
//   toServer/*                         the one-to-one chat (SocketServerChat.cs): answered, not relayed.
// Nothing else is kept but the chat's conversations and messages; no tokens checked but the chat's.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SocketServer
{
    public sealed partial class SocketServerHost : IDisposable
    {
        /// <summary>The port when FRONTLINE_SOCKET_PORT does not name one.</summary>
        public const int DefaultPort = 5100;

        private readonly object m_Lock = new object();
        private readonly Dictionary<string, HashSet<Client>> m_Rooms = new Dictionary<string, HashSet<Client>>();
        private readonly ConcurrentDictionary<string, Client> m_Clients = new ConcurrentDictionary<string, Client>();
        private HttpListener m_Listener;
        private CancellationTokenSource m_Stop;

        /// <summary>The port of the setting FRONTLINE_SOCKET_PORT, else DefaultPort.</summary>
        public static int PortFromSettings()
        {
            int port;
            return int.TryParse(Environment.GetEnvironmentVariable("FRONTLINE_SOCKET_PORT"), out port) ? port : DefaultPort;
        }

        public int Port { get; private set; }

        public bool IsRunning => m_Listener != null;

        /// <summary>ws://127.0.0.1:port/ (a client may use http:// as well).</summary>
        public string Address => "http://127.0.0.1:" + Port + "/";

        /// <summary>Gets a line for each connection, room change and relayed event; null for silence.</summary>
        public Action<string> Log { get; set; }

        /// <summary>Raised for each event a client sends: the client's id, the event's name, its arguments.</summary>
        public event Action<string, string, JArray> EventReceived;

        /// <summary>The ids of the connected clients.</summary>
        public IReadOnlyCollection<string> ClientIds => m_Clients.Keys.ToArray();

        /// <summary>Listens on 127.0.0.1 at the port.</summary>
        public void Start(int port)
        {
            if (m_Listener != null)
            {
                throw new InvalidOperationException("The socket server is already running on port " + Port);
            }
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Port = port;
            m_Listener = listener;
            m_Stop = new CancellationTokenSource();
            Task.Run(() => AcceptLoopAsync(listener, m_Stop.Token));
            Log?.Invoke("Socket server listening on " + Address);
        }

        /// <summary>Stops listening and drops every client.</summary>
        public void Stop()
        {
            HttpListener listener = m_Listener;
            if (listener == null)
            {
                return;
            }
            m_Listener = null;
            m_Stop.Cancel();
            foreach (Client client in m_Clients.Values)
            {
                client.Socket.Abort();
            }
            m_Clients.Clear();
            lock (m_Lock)
            {
                m_Rooms.Clear();
            }
            listener.Close();
            Log?.Invoke("Socket server stopped");
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>The ids of the clients in a room of the namespace.</summary>
        public IReadOnlyCollection<string> MembersOf(string room, string nsp = "/")
        {
            lock (m_Lock)
            {
                HashSet<Client> members;
                return m_Rooms.TryGetValue(RoomKey(nsp, room), out members) ? members.Select(member => member.Id).ToArray() : new string[0];
            }
        }

        /// <summary>Sends an event from the server to every client of a room of the namespace.</summary>
        public void Emit(string room, string eventName, params object[] args)
        {
            var frame = new JObject
            {
                ["event"] = eventName,
                ["args"] = JArray.FromObject(args ?? new object[0])
            };
            string text = frame.ToString(Formatting.None);
            foreach (Client client in Members(RoomKey("/", room)))
            {
                client.Send(text);
            }
        }

        private async Task AcceptLoopAsync(HttpListener listener, CancellationToken stop)
        {
            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => ServeAsync(context, stop));
            }
        }

        private async Task ServeAsync(HttpListenerContext context, CancellationToken stop)
        {
            if (!context.Request.IsWebSocketRequest)
            {
                context.Response.StatusCode = 426;
                context.Response.Close();
                return;
            }
            WebSocketContext webSocketContext;
            try
            {
                webSocketContext = await context.AcceptWebSocketAsync(null).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return;
            }
            string nsp = context.Request.QueryString["ns"];
            var client = new Client(Guid.NewGuid().ToString("N").Substring(0, 20), string.IsNullOrEmpty(nsp) ? "/" : nsp, webSocketContext.WebSocket) { Token = context.Request.QueryString["token"] };
            m_Clients[client.Id] = client;
            Join(client, client.Id);
            Log?.Invoke("Connected " + client.Id + " on " + client.Namespace);
            client.Send(new JObject { ["event"] = "connect", ["args"] = new JArray(new JObject { ["sid"] = client.Id }) }.ToString(Formatting.None));
            try
            {
                var buffer = new byte[16 * 1024];
                var message = new MemoryStream();
                while (!stop.IsCancellationRequested)
                {
                    WebSocketReceiveResult result = await client.Socket.ReceiveAsync(new ArraySegment<byte>(buffer), stop).ConfigureAwait(false);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        await client.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).ConfigureAwait(false);
                        break;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage)
                    {
                        continue;
                    }
                    string text = Encoding.UTF8.GetString(message.ToArray());
                    message.SetLength(0);
                    if (result.MessageType == WebSocketMessageType.Text)
                    {
                        OnFrame(client, text);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Leave(client);
                m_Clients.TryRemove(client.Id, out _);
                client.Socket.Dispose();
                Log?.Invoke("Disconnected " + client.Id);
            }
        }

        private void OnFrame(Client sender, string text)
        {
            JObject frame;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
                {
                    frame = JToken.Load(reader) as JObject;
                }
            }
            catch (JsonReaderException)
            {
                return;
            }
            string eventName = (string)frame?["event"];
            if (eventName == null)
            {
                return;
            }
            JArray args = frame["args"] as JArray ?? new JArray();
            EventReceived?.Invoke(sender.Id, eventName, args);

            string firstString = args.Count > 0 && args[0].Type == JTokenType.String ? (string)args[0] : null;
            if (eventName == "JoinRoom" && firstString != null)
            {
                Join(sender, firstString);
                return;
            }
            if (eventName == "LeaveRoom" && firstString != null)
            {
                Leave(sender, firstString);
                return;
            }
            if (eventName.StartsWith("toServer/"))
            {
                OnChatEvent(sender, eventName, firstString);
                return;
            }

            string mediaRoom = eventName.StartsWith("DataMessage-") ? eventName.Substring("DataMessage-".Length) : eventName.StartsWith("dynamic") ? eventName : null;
            if (mediaRoom != null)
            {
                frame["event"] = eventName.StartsWith("dynamic") ? "GetTexture" : "OnDataMessage";
                text = frame.ToString(Formatting.None);
                foreach (Client target in Members(RoomKey(sender.Namespace, mediaRoom)))
                {
                    target.Send(text);
                }
                return;
            }

            string roomId = RoomIdOf(args);
            IEnumerable<Client> targets = roomId != null ? Members(RoomKey(sender.Namespace, roomId)) : RoomMatesOf(sender);
            Log?.Invoke("Relay " + eventName + " from " + sender.Id + (roomId != null ? " to room " + roomId : " to its rooms"));
            foreach (Client target in targets)
            {
                target.Send(text);
            }
        }

        /// <summary>The "roomId" of the first argument: a JSON object, or a string holding one.</summary>
        private static string RoomIdOf(JArray args)
        {
            if (args.Count == 0)
            {
                return null;
            }
            JToken first = args[0];
            if (first.Type == JTokenType.String)
            {
                string text = ((string)first).Trim();
                if (!text.StartsWith("{"))
                {
                    return null;
                }
                try
                {
                    using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
                    {
                        first = JToken.Load(reader);
                    }
                }
                catch (JsonReaderException)
                {
                    return null;
                }
            }
            JToken roomId = (first as JObject)?["roomId"];
            string room = roomId != null && roomId.Type == JTokenType.String ? (string)roomId : null;
            return string.IsNullOrEmpty(room) ? null : room;
        }

        private static string RoomKey(string nsp, string room)
        {
            return nsp + "\n" + room;
        }

        private void Join(Client client, string room)
        {
            lock (m_Lock)
            {
                string key = RoomKey(client.Namespace, room);
                HashSet<Client> members;
                if (!m_Rooms.TryGetValue(key, out members))
                {
                    m_Rooms[key] = members = new HashSet<Client>();
                }
                members.Add(client);
                client.Rooms.Add(room);
            }
            Log?.Invoke(client.Id + " joined " + room);
        }

        private void Leave(Client client, string room)
        {
            lock (m_Lock)
            {
                string key = RoomKey(client.Namespace, room);
                HashSet<Client> members;
                if (m_Rooms.TryGetValue(key, out members))
                {
                    members.Remove(client);
                    if (members.Count == 0)
                    {
                        m_Rooms.Remove(key);
                    }
                }
                client.Rooms.Remove(room);
            }
            Log?.Invoke(client.Id + " left " + room);
        }

        private void Leave(Client client)
        {
            string[] rooms;
            lock (m_Lock)
            {
                rooms = client.Rooms.ToArray();
            }
            foreach (string room in rooms)
            {
                Leave(client, room);
            }
        }

        private Client[] Members(string key)
        {
            lock (m_Lock)
            {
                HashSet<Client> members;
                return m_Rooms.TryGetValue(key, out members) ? members.ToArray() : new Client[0];
            }
        }

        private Client[] RoomMatesOf(Client sender)
        {
            lock (m_Lock)
            {
                var mates = new HashSet<Client>();
                foreach (string room in sender.Rooms.Where(room => room != sender.Id))
                {
                    mates.UnionWith(m_Rooms[RoomKey(sender.Namespace, room)]);
                }
                return mates.ToArray();
            }
        }

        private sealed class Client
        {
            private readonly object m_SendLock = new object();
            private Task m_SendChain = Task.CompletedTask;

            public Client(string id, string nsp, WebSocket socket)
            {
                Id = id;
                Namespace = nsp;
                Socket = socket;
            }

            public string Id { get; private set; }

            public string Namespace { get; private set; }

            public WebSocket Socket { get; private set; }

            /// <summary>The session token its address's query gave (the app socket's sign-in).</summary>
            public string Token { get; set; }

            /// <summary>The signed-in user, once a chat asked for it (guarded by the host's lock).</summary>
            public JObject User { get; set; }

            /// <summary>The chat's conversation open on it (guarded by the host's lock).</summary>
            public string Conversation { get; set; }

            /// <summary>The rooms joined (guarded by the host's lock).</summary>
            public HashSet<string> Rooms { get; } = new HashSet<string>();

            /// <summary>Sends in order; a client gone meanwhile is skipped.</summary>
            public void Send(string text)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                lock (m_SendLock)
                {
                    m_SendChain = m_SendChain.ContinueWith(async _ =>
                    {
                        try
                        {
                            if (Socket.State == WebSocketState.Open)
                            {
                                await Socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None).ConfigureAwait(false);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }).Unwrap();
                }
            }
        }
    }
}
