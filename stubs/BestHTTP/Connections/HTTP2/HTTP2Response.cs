// Stand-in for BestHTTP's HTTP2Response: the response type of a request answered over HTTP/2.
namespace BestHTTP.Connections.HTTP2
{
    public sealed class HTTP2Response : HTTPResponse
    {
        internal HTTP2Response(int statusCode, string message)
            : base(statusCode, message)
        {
        }
    }
}
