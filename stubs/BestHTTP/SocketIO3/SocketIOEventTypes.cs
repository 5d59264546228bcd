// Stand-in for BestHTTP's Socket.IO 3 SocketIOEventTypes: On(type, ...) listens to the connection's
// own events (Connect, Disconnect, Error).
namespace BestHTTP.SocketIO3
{
    public enum SocketIOEventTypes
    {
        Unknown = -1,
        Connect = 0,
        Disconnect = 1,
        Event = 2,
        Ack = 3,
        Error = 4,
        BinaryEvent = 5,
        BinaryAck = 6
    }
}
