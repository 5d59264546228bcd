// Stand-in for BestHTTP's Socket.IO SocketManager: the connection to a Socket.IO server, here the
// socket-server stand-in (see Transports/EventTransport.cs), and its root socket ("/"). Managers still
// open when the engine stand-in's player is reset are closed with it.
using System;
using System.Collections.Generic;
using BestHTTP.SocketIO.Transports;

namespace BestHTTP.SocketIO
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
                EventReceived = (eventName, args) => Socket.Raise(SocketIOEventTypes.Event, eventName, args),
                Disconnected = OnDisconnected,
                Failed = reason => Socket.Raise(SocketIOEventTypes.Error, "error", new object[] { new Error(SocketIOErrors.Internal, reason) }),
                Reconnecting = attempt => Socket.Raise(SocketIOEventTypes.Event, "reconnect_attempt", new object[] { attempt })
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

        /// <summary>Emits the event on every socket of the manager.</summary>
        public void EmitAll(string eventName, params object[] args)
        {
            Socket.Emit(eventName, args);
        }

        private IEnumerable<KeyValuePair<string, string>> Query()
        {
            var query = new List<KeyValuePair<string, string>>();
            if (Options.AdditionalQueryParams != null)
            {
                query.AddRange(Options.AdditionalQueryParams);
            }
            query.Add(new KeyValuePair<string, string>("ns", Socket.Namespace));
            return query;
        }

        private void OnConnected(string sid)
        {
            Socket.Id = sid;
            Socket.IsOpen = true;
            Socket.Raise(SocketIOEventTypes.Connect, "connect", new object[0]);
        }

        private void OnDisconnected()
        {
            Socket.IsOpen = false;
            Socket.Raise(SocketIOEventTypes.Disconnect, "disconnect", new object[0]);
        }
    }
}
