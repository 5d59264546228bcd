// Stand-in for BestHTTP's Socket.IO SocketIOCallback: an event handler, given the socket, the packet
// and the event's arguments (a string as a string, a number as a long or double, a JSON object or
// array as a Json.NET token, binary data as byte[]).
namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}
