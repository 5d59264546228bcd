// Stand-in for BestHTTP's Socket.IO 3 Socket: one namespace of a SocketManager's connection. Handlers
// are typed: a parameter of type SocketManager or Socket gets the manager or this socket, the others
// take the event's arguments in order, converted to their types (a JSON argument through Json.NET).
// Handlers run on the main thread; one that throws is logged.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace BestHTTP.SocketIO3
{
    public sealed class Socket
    {
        private readonly Dictionary<string, List<Action<object[]>>> m_Handlers = new Dictionary<string, List<Action<object[]>>>();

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

        public void On(SocketIOEventTypes type, Action callback)
        {
            Add(NameOf(type), args => callback());
        }

        public void On<T>(SocketIOEventTypes type, Action<T> callback)
        {
            Add(NameOf(type), args =>
            {
                int next = 0;
                callback((T)ArgumentFor(typeof(T), args, ref next));
            });
        }

        public void On<T1, T2, T3>(string eventName, Action<T1, T2, T3> callback)
        {
            Add(eventName, args =>
            {
                int next = 0;
                var first = (T1)ArgumentFor(typeof(T1), args, ref next);
                var second = (T2)ArgumentFor(typeof(T2), args, ref next);
                var third = (T3)ArgumentFor(typeof(T3), args, ref next);
                callback(first, second, third);
            });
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

        internal void Raise(string eventName, object[] args)
        {
            List<Action<object[]>> handlers;
            if (!m_Handlers.TryGetValue(eventName, out handlers))
            {
                return;
            }
            foreach (Action<object[]> handler in handlers.ToArray())
            {
                try
                {
                    handler(args);
                }
                catch (Exception exception)
                {
                    Debug.LogError(exception);
                }
            }
        }

        private void Add(string eventName, Action<object[]> handler)
        {
            List<Action<object[]>> handlers;
            if (!m_Handlers.TryGetValue(eventName, out handlers))
            {
                m_Handlers[eventName] = handlers = new List<Action<object[]>>();
            }
            handlers.Add(handler);
        }

        private object ArgumentFor(Type type, object[] args, ref int next)
        {
            if (type == typeof(SocketManager))
            {
                return Manager;
            }
            if (type == typeof(Socket))
            {
                return this;
            }
            object arg = next < args.Length ? args[next++] : null;
            if (arg == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(arg))
            {
                return arg;
            }
            JToken token = arg as JToken ?? JToken.FromObject(arg);
            if (type == typeof(string))
            {
                return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
            }
            return token.ToObject(type);
        }
    }
}
