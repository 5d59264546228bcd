// Stand-in for BestHTTP's Socket.IO 3 SocketManager: the connection to a Socket.IO server, here the
// socket-server stand-in (see ../SocketIO/Transports/EventTransport.cs), and its root socket ("/").
// Managers still open when the engine stand-in's player is reset are closed with it.
using System;
using System.Collections.Generic;
using BestHTTP.JSON;
using BestHTTP.SocketIO.Transports;
using Newtonsoft.Json.Linq;

namespace BestHTTP.SocketIO3
{
    public sealed class SocketManager
    {
        private static readonly List<SocketManager> s_Open = new List<SocketManager>();

        static SocketManager()
        {
            UnityEngine.StandIn.Player.Resetting += () =>
            {
                foreach (SocketManager manager in s_Open.ToArray())
                {
                    manager.Close();
                }
            };
        }

        public SocketManager(Uri uri, SocketOptions options)
        {
            Uri = uri;
            Options = options ?? new SocketOptions();
            Socket = new Socket("/", this);
            Transport = new EventTransport(uri, Query)
            {
                Reconnection = Options.Reconnection,
                ReconnectionDelay = Options.ReconnectionDelay,
                ReconnectionDelayMax = Options.ReconnectionDelayMax,
                Timeout = Options.Timeout,
                Connected = OnConnected,
                EventReceived = (eventName, args) => Socket.Raise(eventName, args),
                Disconnected = OnDisconnected,
                Failed = reason => Socket.Raise("error", new object[] { reason }),
                Reconnecting = attempt => Socket.Raise("reconnect_attempt", new object[] { attempt })
            };

            if (Options.AutoConnect)
            {
                Open();
            }
        }

        public Uri Uri { get; private set; }

        public SocketOptions Options { get; private set; }

        /// <summary>The root namespace's socket.</summary>
        public Socket Socket { get; private set; }

        internal EventTransport Transport { get; private set; }

        /// <summary>Connects, unless already connecting or open.</summary>
        public void Open()
        {
            if (!s_Open.Contains(this))
            {
                s_Open.Add(this);
            }
            Transport.Open();
        }

        /// <summary>Ends the connection; no event follows.</summary>
        public void Close()
        {
            s_Open.Remove(this);
            Transport.Close();
            Socket.IsOpen = false;
        }

        private IEnumerable<KeyValuePair<string, string>> Query()
        {
            var query = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("ns", Socket.Namespace) };
            if (Options.Auth != null)
            {
                try
                {
                    query.Add(new KeyValuePair<string, string>("auth", Json.Encode(Options.Auth(this, Socket))));
                }
                catch (Exception exception)
                {
                    UnityEngine.Debug.LogError(exception);
                }
            }
            return query;
        }

        private void OnConnected(string sid)
        {
            Socket.Id = sid;
            Socket.IsOpen = true;
            Socket.Raise("connect", new object[] { new JObject { ["sid"] = sid } });
        }

        private void OnDisconnected()
        {
            Socket.IsOpen = false;
            Socket.Raise("disconnect", new object[0]);
        }
    }
}
