// Stand-in for BestHTTP's Socket.IO TransportTypes. The stand-in always talks over a WebSocket.
namespace BestHTTP.SocketIO.Transports
{
    public enum TransportTypes
    {
        Polling,
        WebSocket
    }
}
