// Stand-in for BestHTTP's Socket.IO Error and SocketIOErrors: what an "error" event carries as its
// first argument.
namespace BestHTTP.SocketIO
{
    public enum SocketIOErrors
    {
        Unknown = 0,
        UnknownTransport = 1,
        UnknownSid = 2,
        BadHandshakeMethod = 3,
        BadRequest = 4,

        /// <summary>The connection failed or broke.</summary>
        Internal = 5,

        /// <summary>An event handler of the application threw.</summary>
        User = 6,

        Custom = 7
    }

    public sealed class Error
    {
        public Error(SocketIOErrors code, string message)
        {
            Code = code;
            Message = message;
        }

        public SocketIOErrors Code { get; private set; }

        public string Message { get; private set; }

        public override string ToString()
        {
            return string.Format("Code: {0} Message: \"{1}\"", Code, Message);
        }
    }
}
