// Stand-in for BestHTTP's Socket.IO Socket: one namespace of a SocketManager's connection. On adds
// handlers by event name, Emit sends an event (queued until connected), and the handlers run on the
// main thread. A handler that throws is logged and reported to the "error" handlers as a User error.
using System;
using System.Collections.Generic;
using BestHTTP.SocketIO.Events;
using UnityEngine;

namespace BestHTTP.SocketIO
{
    public sealed class Socket
    {
        private readonly Dictionary<string, List<SocketIOCallback>> m_Handlers = new Dictionary<string, List<SocketIOCallback>>();

        internal Socket(string nsp, SocketManager manager)
        {
            Namespace = nsp;
            Manager = manager;
        }

        public SocketManager Manager { get; private set; }

        public string Namespace { get; private set; }

        /// <summary>The id the server gave this socket when it connected; null before.</summary>
        public string Id { get; internal set; }

        public bool IsOpen { get; internal set; }

        public void On(string eventName, SocketIOCallback callback)
        {
            List<SocketIOCallback> handlers;
            if (!m_Handlers.TryGetValue(eventName, out handlers))
            {
                m_Handlers[eventName] = handlers = new List<SocketIOCallback>();
            }
            handlers.Add(callback);
        }

        public void On(SocketIOEventTypes type, SocketIOCallback callback)
        {
            On(NameOf(type), callback);
        }

        /// <summary>Removes every handler of the event.</summary>
        public void Off(string eventName)
        {
            m_Handlers.Remove(eventName);
        }

        /// <summary>Removes one handler of the event.</summary>
        public void Off(string eventName, SocketIOCallback callback)
        {
            List<SocketIOCallback> handlers;
            if (m_Handlers.TryGetValue(eventName, out handlers))
            {
                handlers.Remove(callback);
            }
        }

        public Socket Emit(string eventName, params object[] args)
        {
            Manager.Transport.Emit(eventName, args);
            return this;
        }

        internal static string NameOf(SocketIOEventTypes type)
        {
            switch (type)
            {
                case SocketIOEventTypes.Connect:
                    return "connect";
                case SocketIOEventTypes.Disconnect:
                    return "disconnect";
                case SocketIOEventTypes.Error:
                    return "error";
                default:
                    return type.ToString().ToLowerInvariant();
            }
        }

        internal void Raise(SocketIOEventTypes type, string eventName, object[] args)
        {
            List<SocketIOCallback> handlers;
            if (!m_Handlers.TryGetValue(eventName, out handlers))
            {
                return;
            }
            var packet = new Packet(type, Namespace, eventName, args);
            foreach (SocketIOCallback handler in handlers.ToArray())
            {
                try
                {
                    handler(this, packet, args);
                }
                catch (Exception exception)
                {
                    Debug.LogError(exception);
                    if (eventName != "error")
                    {
                        Raise(SocketIOEventTypes.Error, "error", new object[] { new Error(SocketIOErrors.User, exception.Message) });
                    }
                }
            }
        }
    }
}
