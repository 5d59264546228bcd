// Stand-in for BestHTTP's Socket.IO SocketOptions: how a SocketManager connects.
using System;
using BestHTTP.SocketIO.Transports;
using PlatformSupport.Collections.ObjectModel;

namespace BestHTTP.SocketIO
{
    public sealed class SocketOptions
    {
        /// <summary>The stand-in always connects over a WebSocket, whatever this says.</summary>
        public TransportTypes ConnectWith { get; set; } = TransportTypes.Polling;

        /// <summary>Connect as soon as the manager is made (the handlers added in the same frame still get the connect).</summary>
        public bool AutoConnect { get; set; } = true;

        /// <summary>Sent in the query of the connection's address.</summary>
        public ObservableDictionary<string, string> AdditionalQueryParams { get; set; }

        /// <summary>Try again after a lost or refused connection.</summary>
        public bool Reconnection { get; set; } = true;

        public TimeSpan ReconnectionDelay { get; set; } = TimeSpan.FromSeconds(1);

        public TimeSpan ReconnectionDelayMax { get; set; } = TimeSpan.FromSeconds(5);

        /// <summary>How long connecting may take.</summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);
    }
}
