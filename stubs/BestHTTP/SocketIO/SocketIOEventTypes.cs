// Stand-in for BestHTTP's Socket.IO SocketIOEventTypes: On(type, ...) listens to the event of that
// type: Connect to "connect", Disconnect to "disconnect", Error to "error".
namespace BestHTTP.SocketIO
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
