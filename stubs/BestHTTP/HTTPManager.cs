// Stand-in for BestHTTP's HTTPManager: the settings shared by every request and the one
// System.Net.Http client that carries them (connections are pooled per server there).
using System;
using System.Net;
using System.Net.Http;

namespace BestHTTP
{
    public static class HTTPManager
    {
        private static readonly object s_Lock = new object();
        private static HttpClient s_Client;
        private static int s_MaxConnectionPerServer = 6;
        private static TimeSpan s_ConnectTimeout = TimeSpan.FromSeconds(20);

        /// <summary>How long making a connection may take before the request fails with ConnectionTimedOut.</summary>
        public static TimeSpan ConnectTimeout
        {
            get { return s_ConnectTimeout; }
            set { lock (s_Lock) { s_ConnectTimeout = value; s_Client = null; } }
        }

        /// <summary>The Timeout a new request starts with.</summary>
        public static TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(60);

        /// <summary>The folder that holds the "HTTPCache" folder of cached responses.</summary>
        public static Func<string> RootCacheFolderProvider { get; set; } = () => UnityEngine.Application.persistentDataPath;

        internal static HttpClient Client
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_Client == null)
                    {
                        var handler = new SocketsHttpHandler
                        {
                            AllowAutoRedirect = false,
                            UseCookies = false,
                            AutomaticDecompression = DecompressionMethods.All,
                            MaxConnectionsPerServer = s_MaxConnectionPerServer,
                            ConnectTimeout = s_ConnectTimeout
                        };
                        s_Client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
                    }
                    return s_Client;
                }
            }
        }
    }
}
