// Stand-in for BestHTTP's HTTPRequestStates: where a request is in its life.
namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        /// <summary>Created, not sent yet.</summary>
        Initial,

        /// <summary>Sent, waiting for a connection.</summary>
        Queued,

        /// <summary>On the wire.</summary>
        Processing,

        /// <summary>A response came back (whatever its status code).</summary>
        Finished,

        /// <summary>No response: the exception on the request says why.</summary>
        Error,

        /// <summary>The connection could not be made within HTTPManager.ConnectTimeout.</summary>
        ConnectionTimedOut,

        /// <summary>No response within the request's Timeout.</summary>
        TimedOut
    }
}
