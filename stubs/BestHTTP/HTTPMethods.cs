// Stand-in for BestHTTP's HTTPMethods: the verbs a request can be sent with.
namespace BestHTTP
{
    public enum HTTPMethods : byte
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch,
        Merge,
        Options,
        Connect
    }
}
