// Stand-in for the company's REST backend (ApplicationConfig.ServerEndPoint). Plain HTTP on
// 127.0.0.1; the routes the project's network classes call, one file per group (UserRoutes,
// WorkspaceRoutes, ProjectRoutes, ProcedureRoutes, FileRoutes, NotificationRoutes, TaskRoutes,
// RoomRoutes, ChatRoutes, BookmarkRoutes, MaterialEditorRoutes; and TextToSpeechRoutes, the cloud speech
// service's stand-in), answered from the Store (Store.cs), which seed.json fills.
// Paths match without regard to case, as the server's do. A login answers a session token in the
// "token" header; the other routes want it back in theirs (else 401), and a route of a workspace
// wants the session's user to belong to it (else 533). Errors answer the server's codes: 531
// DUPLICATE, 532 NOT_EXISTS, 533 NO_PERMISSION, 534 ILLEGAL_ACTION, with a text body.
// Settings: FRONTLINE_BACKEND_PORT (5200), FRONTLINE_BACKEND_SEED (seed.json beside the program),
// FRONTLINE_BACKEND_STORE (a file that holds the store between runs; none when unset),
// FRONTLINE_SOCKET_PORT (the socket stand-in the config names).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public sealed class BackendHost : IDisposable
    {
        /// <summary>The port when FRONTLINE_BACKEND_PORT does not name one.</summary>
        public const int DefaultPort = 5200;

        private readonly List<Route> m_Routes = new List<Route>();
        private HttpListener m_Listener;
        private CancellationTokenSource m_Stop;
        private int m_Serving;

        /// <summary>The port of the setting FRONTLINE_BACKEND_PORT, else DefaultPort.</summary>
        public static int PortFromSettings()
        {
            int port;
            return int.TryParse(Environment.GetEnvironmentVariable("FRONTLINE_BACKEND_PORT"), out port) ? port : DefaultPort;
        }

        /// <summary>Reads the seed (FRONTLINE_BACKEND_SEED, else seed.json beside the program) unless
        /// the store file (FRONTLINE_BACKEND_STORE) already holds a store.</summary>
        public BackendHost(string seedPath = null, string storePath = null)
        {
            seedPath = seedPath ?? Environment.GetEnvironmentVariable("FRONTLINE_BACKEND_SEED");
            if (string.IsNullOrEmpty(seedPath))
            {
                seedPath = Path.Combine(AppContext.BaseDirectory, "seed.json");
            }
            storePath = storePath ?? Environment.GetEnvironmentVariable("FRONTLINE_BACKEND_STORE");
            Store = Store.Load(seedPath, string.IsNullOrEmpty(storePath) ? null : storePath);
            UserRoutes.Map(this);
            DeviceLoginRoutes.Map(this);
            InteractiveIoRoutes.Map(this);
            WorkspaceRoutes.Map(this);
            ProjectRoutes.Map(this);
            ProcedureRoutes.Map(this);
            FileRoutes.Map(this);
            NotificationRoutes.Map(this);
            TaskRoutes.Map(this);
            RoomRoutes.Map(this);
            ChatRoutes.Map(this);
            BookmarkRoutes.Map(this);
            MaterialEditorRoutes.Map(this);
            TextToSpeechRoutes.Map(this);
            UserRoutes.MapLast(this);
        }

        public Store Store { get; }

        public int Port { get; private set; }

        public bool IsRunning => m_Listener != null;

        /// <summary>http://127.0.0.1:port, the value for ApplicationConfig.ServerEndPoint.</summary>
        public string Address => "http://127.0.0.1:" + Port;

        /// <summary>Gets a line for each request and for what the server would mail; null for silence.</summary>
        public Action<string> Log { get; set; }

        /// <summary>Listens on 127.0.0.1 at the port.</summary>
        public void Start(int port)
        {
            if (m_Listener != null)
            {
                throw new InvalidOperationException("The backend is already running on port " + Port);
            }
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Port = port;
            m_Listener = listener;
            FileRoutes.LinkStoredFiles(Store, Address);
            m_Stop = new CancellationTokenSource();
            Task.Run(() => AcceptLoopAsync(listener, m_Stop.Token));
            Log?.Invoke("Backend listening on " + Address);
        }

        /// <summary>Stops listening; the replies already under way are sent first, as a server
        /// shutting down sends them.</summary>
        public void Stop()
        {
            HttpListener listener = m_Listener;
            if (listener == null)
            {
                return;
            }
            m_Listener = null;
            m_Stop.Cancel();
            SpinWait.SpinUntil(() => Volatile.Read(ref m_Serving) == 0, 2000);
            listener.Close();
            Log?.Invoke("Backend stopped");
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>Adds a route: its method and its path, with {name} for a part the call reads.
        /// An open route is served without a session.</summary>
        internal void Map(string method, string pattern, Func<Call, Reply> handler, bool open = false)
        {
            m_Routes.Add(new Route { Method = method, Parts = pattern.Split('/'), Handler = handler, Open = open });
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
                Interlocked.Increment(ref m_Serving);
                _ = Task.Run(() =>
                {
                    try
                    {
                        Serve(context);
                    }
                    finally
                    {
                        Interlocked.Decrement(ref m_Serving);
                    }
                });
            }
        }

        private void Serve(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                reply = Answer(context.Request, body.ToArray());
            }
            catch (Exception e)
            {
                reply = Reply.Error(500, e.Message);
            }
            Log?.Invoke(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " -> " + reply.Status);
            try
            {
                HttpListenerResponse response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = reply.ContentType;
                foreach (KeyValuePair<string, string> header in reply.Headers)
                {
                    response.AddHeader(header.Key, header.Value);
                }
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception)
            {
            }
        }

        private Reply Answer(HttpListenerRequest request, byte[] body)
        {
            string[] parts = request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            foreach (Route route in m_Routes)
            {
                Dictionary<string, string> values = route.Match(request.HttpMethod, parts);
                if (values == null)
                {
                    continue;
                }
                lock (Store)
                {
                    var call = new Call(this, request, body, values);
                    if (!route.Open)
                    {
                        if (call.Session == null)
                        {
                            return Reply.Error(401, "Unauthorized");
                        }
                        string workspace;
                        if (values.TryGetValue("ws", out workspace) && !Store.IsMember(call.User, workspace))
                        {
                            return Reply.Error(533, "No permission for workspace " + workspace);
                        }
                    }
                    Reply reply = route.Handler(call);
                    Store.Save();
                    return reply;
                }
            }
            return Reply.Error(404, "Cannot " + request.HttpMethod + " " + request.Url.AbsolutePath);
        }

        private sealed class Route
        {
            public string Method;
            public string[] Parts;
            public Func<Call, Reply> Handler;
            public bool Open;

            public Dictionary<string, string> Match(string method, string[] parts)
            {
                if (!string.Equals(method, Method, StringComparison.OrdinalIgnoreCase) || parts.Length != Parts.Length)
                {
                    return null;
                }
                var values = new Dictionary<string, string>();
                for (int i = 0; i < parts.Length; i++)
                {
                    if (Parts[i].StartsWith("{"))
                    {
                        values[Parts[i].Trim('{', '}')] = parts[i];
                    }
                    else if (!string.Equals(Parts[i], parts[i], StringComparison.OrdinalIgnoreCase))
                    {
                        return null;
                    }
                }
                return values;
            }
        }
    }

    /// <summary>One request as a route reads it: the path's values, the body, the session.</summary>
    public sealed class Call
    {
        private readonly Dictionary<string, string> m_Values;
        private JToken m_Json;
        private Dictionary<string, Part> m_Form;

        internal Call(BackendHost host, HttpListenerRequest request, byte[] body, Dictionary<string, string> values)
        {
            Host = host;
            Request = request;
            Body = body;
            m_Values = values;
            Token = request.Headers["token"];
            Session = string.IsNullOrEmpty(Token) ? null : host.Store.Session(Token);
            User = Session == null ? null : host.Store.UserById((string)Session["UserId"]);
            if (User == null)
            {
                Session = null;
            }
        }

        public BackendHost Host { get; }

        public Store Store => Host.Store;

        public HttpListenerRequest Request { get; }

        public byte[] Body { get; }

        public string Token { get; }

        /// <summary>The session of the token header: UserId, Workspace; null without one.</summary>
        public JObject Session { get; private set; }

        /// <summary>The session's user as stored, null without a session.</summary>
        public JObject User { get; }

        public string this[string name] => m_Values[name];

        /// <summary>A value of the path, null when the route has none of that name.</summary>
        public string Value(string name)
        {
            string value;
            return m_Values.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>The body as JSON (dates kept as the client wrote them); null when empty.</summary>
        public JToken Json
        {
            get
            {
                if (m_Json == null && Body.Length > 0)
                {
                    using (var reader = new JsonTextReader(new StringReader(Encoding.UTF8.GetString(Body))) { DateParseHandling = DateParseHandling.None })
                    {
                        m_Json = JToken.Load(reader);
                    }
                }
                return m_Json;
            }
        }

        /// <summary>The body as a JSON object, an empty one when it is none.</summary>
        public JObject Object => Json as JObject ?? new JObject();

        /// <summary>The address the client reached this server at, for the links it answers.</summary>
        public string Origin => "http://" + (Request.Headers["Host"] ?? "127.0.0.1:" + Host.Port);

        /// <summary>A part of a multipart/form-data body by its field name, null when absent.</summary>
        public Part Form(string name)
        {
            if (m_Form == null)
            {
                m_Form = Part.Parse(Request.ContentType, Body);
            }
            Part part;
            return m_Form.TryGetValue(name, out part) ? part : null;
        }
    }

    /// <summary>One field of a multipart/form-data body.</summary>
    public sealed class Part
    {
        public string FileName;
        public byte[] Data;

        public string Text => Encoding.UTF8.GetString(Data);

        internal static Dictionary<string, Part> Parse(string contentType, byte[] body)
        {
            var parts = new Dictionary<string, Part>(StringComparer.OrdinalIgnoreCase);
            Match boundary = Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)\"?");
            if (!boundary.Success)
            {
                return parts;
            }
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary.Groups[1].Value);
            int start = IndexOf(body, delimiter, 0);
            while (start >= 0)
            {
                int headersStart = start + delimiter.Length + 2;
                int next = IndexOf(body, delimiter, headersStart);
                if (next < 0)
                {
                    break;
                }
                int headersEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), headersStart);
                if (headersEnd > 0 && headersEnd < next)
                {
                    string headers = Encoding.UTF8.GetString(body, headersStart, headersEnd - headersStart);
                    Match name = Regex.Match(headers, "[; ]name=\"?([^\";\r\n]+)\"?");
                    Match fileName = Regex.Match(headers, "filename=\"?([^\";\r\n]+)\"?");
                    int dataStart = headersEnd + 4;
                    var data = new byte[Math.Max(0, next - 2 - dataStart)];
                    Array.Copy(body, dataStart, data, 0, data.Length);
                    parts[name.Groups[1].Value] = new Part { FileName = fileName.Success ? fileName.Groups[1].Value : null, Data = data };
                }
                start = next;
            }
            return parts;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    /// <summary>What a route answers: a status, a body and headers.</summary>
    public sealed class Reply
    {
        public int Status = 200;
        public byte[] Body = new byte[0];
        public string ContentType = "application/json; charset=utf-8";
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();

        public static Reply Json(JToken json)
        {
            return new Reply { Body = Encoding.UTF8.GetBytes(json.ToString(Formatting.None)) };
        }

        public static Reply Text(string text, int status = 200)
        {
            return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(text), ContentType = "text/plain; charset=utf-8" };
        }

        public static Reply Ok()
        {
            return Text("OK");
        }

        public static Reply Error(int status, string message)
        {
            return Text(message, status);
        }

        public static Reply Bytes(byte[] data, string contentType)
        {
            return new Reply { Body = data, ContentType = contentType };
        }
    }
}
