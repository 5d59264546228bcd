// Stand-in for BestHTTP's Socket.IO 3 ConnectResponse: what the server answers a socket's connect with.
namespace BestHTTP.SocketIO3.Events
{
    public sealed class ConnectResponse
    {
        /// <summary>The socket's id on the server.</summary>
        public string sid;
    }
}
