// Stand-in for the connection under BestHTTP's Socket.IO managers (SocketIO and SocketIO3). It is not
// the Socket.IO wire protocol: it talks to the socket-server stand-in (stubs/SocketServer) over a
// plain WebSocket, one JSON text frame per event: {"event": name, "args": [...]}, a byte[] argument
// written as {"$binary": "<base64>"}. The server opens with the event "connect" and the socket's id
// ({"sid": id}). The socket's namespace goes in the query as ns=..., with the options' extra query
// parameters. A lost or refused connection is tried again after a delay, until Close.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BestHTTP.Extensions;
using BestHTTP.JSON;
using Newtonsoft.Json.Linq;

namespace BestHTTP.SocketIO.Transports
{
    internal sealed class EventTransport
    {
        private const string BinaryKey = "$binary";

        private readonly Uri m_ServerUri;
        private readonly Func<IEnumerable<KeyValuePair<string, string>>> m_Query;
        private readonly Queue<string> m_Pending = new Queue<string>();
        private readonly object m_Lock = new object();
        private BestHTTP.WebSocket.WebSocket m_WebSocket;
        private bool m_Closed = true;
        private int m_Attempts;

        /// <param name="serverUri">The server's address as the code gives it (http, https, ws or wss).</param>
        /// <param name="query">The query parameters added to the address, read at each attempt to connect.</param>
        public EventTransport(Uri serverUri, Func<IEnumerable<KeyValuePair<string, string>>> query)
        {
            m_ServerUri = serverUri;
            m_Query = query;
        }

        /// <summary>The server accepted the socket and gave it this id.</summary>
        public Action<string> Connected;

        /// <summary>An event came from the server, its arguments decoded.</summary>
        public Action<string, object[]> EventReceived;

        /// <summary>An open connection ended.</summary>
        public Action Disconnected;

        /// <summary>The connection failed or broke, with the reason.</summary>
        public Action<string> Failed;

        /// <summary>A new try to connect starts, with its number.</summary>
        public Action<int> Reconnecting;

        public bool Reconnection { get; set; } = true;

        public TimeSpan ReconnectionDelay { get; set; } = TimeSpan.FromSeconds(1);

        public TimeSpan ReconnectionDelayMax { get; set; } = TimeSpan.FromSeconds(5);

        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);

        public bool IsOpen { get; private set; }

        /// <summary>Connects, unless it is already connecting or open.</summary>
        public void Open()
        {
            if (!m_Closed)
            {
                return;
            }
            m_Closed = false;
            m_Attempts = 0;
            Connect();
        }

        public void Close()
        {
            BestHTTP.WebSocket.WebSocket webSocket;
            lock (m_Lock)
            {
                m_Closed = true;
                IsOpen = false;
                m_Pending.Clear();
                webSocket = m_WebSocket;
                m_WebSocket = null;
            }
            webSocket?.Close();
        }

        /// <summary>Sends the event now, or once connected (from any thread).</summary>
        public void Emit(string eventName, object[] args)
        {
            var frame = new JObject
            {
                ["event"] = eventName,
                ["args"] = new JArray((args ?? new object[0]).Select(Encode))
            };
            string text = frame.ToString(Newtonsoft.Json.Formatting.None);
            lock (m_Lock)
            {
                if (IsOpen)
                {
                    m_WebSocket.Send(text);
                }
                else if (!m_Closed)
                {
                    m_Pending.Enqueue(text);
                }
            }
        }

        private void Connect()
        {
            var webSocket = new BestHTTP.WebSocket.WebSocket(BuildUri()) { ConnectTimeout = Timeout };
            webSocket.OnMessage = (socket, text) => OnFrame(socket, text);
            webSocket.OnClosed = (socket, code, reason) => OnLost(socket, null);
            webSocket.OnError = (socket, reason) => OnLost(socket, reason);
            m_WebSocket = webSocket;
            webSocket.Open();
        }

        private Uri BuildUri()
        {
            var builder = new UriBuilder(m_ServerUri);
            builder.Scheme = m_ServerUri.Scheme == "https" || m_ServerUri.Scheme == "wss" ? "wss" : "ws";
            string extra = string.Join("&", m_Query().Select(pair => Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value ?? string.Empty)));
            string existing = builder.Query.TrimStart('?');
            builder.Query = string.IsNullOrEmpty(existing) ? extra : existing + "&" + extra;
            return builder.Uri;
        }

        private void OnFrame(BestHTTP.WebSocket.WebSocket socket, string text)
        {
            if (socket != m_WebSocket)
            {
                return;
            }
            JObject frame;
            try
            {
                frame = Parse(text) as JObject;
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                return;
            }
            if (frame == null)
            {
                return;
            }
            string eventName = (string)frame["event"];
            object[] args = (frame["args"] as JArray ?? new JArray()).Select(Decode).ToArray();
            if (eventName == "connect" && !IsOpen)
            {
                lock (m_Lock)
                {
                    IsOpen = true;
                    while (m_Pending.Count > 0)
                    {
                        socket.Send(m_Pending.Dequeue());
                    }
                }
                m_Attempts = 0;
                string sid = (args.FirstOrDefault() as JObject)?["sid"]?.ToString();
                Connected?.Invoke(sid);
                return;
            }
            EventReceived?.Invoke(eventName, args);
        }

        private void OnLost(BestHTTP.WebSocket.WebSocket socket, string reason)
        {
            if (socket != m_WebSocket)
            {
                return;
            }
            bool wasOpen;
            lock (m_Lock)
            {
                wasOpen = IsOpen;
                IsOpen = false;
                m_WebSocket = null;
            }
            if (reason != null)
            {
                Failed?.Invoke(reason);
            }
            if (wasOpen)
            {
                Disconnected?.Invoke();
            }
            if (!Reconnection || m_Closed)
            {
                m_Closed = true;
                return;
            }
            m_Attempts++;
            double delay = Math.Min(ReconnectionDelay.TotalMilliseconds * m_Attempts, ReconnectionDelayMax.TotalMilliseconds);
            int generation = MainThread.Generation;
            Task.Delay(TimeSpan.FromMilliseconds(delay)).ContinueWith(_ => MainThread.Post(() =>
            {
                if (!m_Closed && m_WebSocket == null && generation == MainThread.Generation)
                {
                    Reconnecting?.Invoke(m_Attempts);
                    Connect();
                }
            }));
        }

        /// <summary>Reads JSON text with strings kept as strings (no dates).</summary>
        private static JToken Parse(string json)
        {
            using (var reader = new Newtonsoft.Json.JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = Newtonsoft.Json.DateParseHandling.None })
            {
                return JToken.Load(reader);
            }
        }

        private static JToken Encode(object arg)
        {
            switch (arg)
            {
                case null:
                    return JValue.CreateNull();
                case byte[] bytes:
                    return new JObject { [BinaryKey] = Convert.ToBase64String(bytes) };
                case JToken token:
                    return token;
                case string text:
                    return new JValue(text);
                default:
                    return Parse(Json.Encode(arg));
            }
        }

        /// <summary>A string stays a string, a number a long or double; an object or array stays a JSON token (its ToString is the JSON).</summary>
        private static object Decode(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    JToken binary = token[BinaryKey];
                    if (binary != null && binary.Type == JTokenType.String && ((JObject)token).Count == 1)
                    {
                        return Convert.FromBase64String((string)binary);
                    }
                    return token;
                case JTokenType.Array:
                    return token;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
