// Stand-in for BestHTTP's Socket.IO Packet: the event that reached a handler, as it came.
namespace BestHTTP.SocketIO
{
    public sealed class Packet
    {
        internal Packet(SocketIOEventTypes socketIOEvent, string nsp, string eventName, object[] args)
        {
            SocketIOEvent = socketIOEvent;
            Namespace = nsp;
            EventName = eventName;
            Args = args;
        }

        public SocketIOEventTypes SocketIOEvent { get; private set; }

        public string Namespace { get; private set; }

        public string EventName { get; private set; }

        /// <summary>The event's decoded arguments, as the handler gets them.</summary>
        public object[] Args { get; private set; }

        public override string ToString()
        {
            return Namespace + " " + EventName;
        }
    }
}
