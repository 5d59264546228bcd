// Stand-in for BestHTTP's Socket.IO 3 TransportTypes. The stand-in always talks over a WebSocket.
namespace BestHTTP.SocketIO3.Transports
{
    public enum TransportTypes
    {
        Polling,
        WebSocket
    }
}
