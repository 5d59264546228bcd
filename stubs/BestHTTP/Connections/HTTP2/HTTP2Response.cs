// Stand-in for BestHTTP's HTTP2Response: the response type of a request answered over HTTP/2.
using System;

namespace BestHTTP.Connections.HTTP2
{
    public sealed class HTTP2Response : HTTPResponse
    {
        internal HTTP2Response(HTTPRequest request, int statusCode, string message, Version version)
            : base(request, statusCode, message, version)
        {
        }
    }
}
