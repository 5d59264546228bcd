// Stand-in for Crosstales OnlineCheck's CTWebClientNotCached: a WebClient with a timeout, a bound on
// connections and no caching. It never reaches the internet: a request for another host than this
// machine goes to RedirectBase (setting FRONTLINE_WEB_REDIRECT, http://127.0.0.1 when unset) with the
// same path and query.
using System;
using System.Net;
using System.Net.Cache;

namespace Crosstales.OnlineCheck.Util
{
    public class CTWebClientNotCached : WebClient
    {
        public CTWebClientNotCached(int timeout, int connectionLimit)
        {
            Timeout = timeout;
            ConnectionLimit = connectionLimit;
            CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
        }

        /// <summary>Where requests for other hosts go (setting FRONTLINE_WEB_REDIRECT).</summary>
        public static Uri RedirectBase { get; set; } = new Uri(Environment.GetEnvironmentVariable("FRONTLINE_WEB_REDIRECT") ?? "http://127.0.0.1");

        /// <summary>Milliseconds a request may take.</summary>
        public int Timeout { get; set; }

        public int ConnectionLimit { get; set; }

        protected override WebRequest GetWebRequest(Uri address)
        {
            if (!address.IsLoopback)
            {
                address = new Uri(RedirectBase, address.PathAndQuery);
            }
            WebRequest request = base.GetWebRequest(address);
            request.Timeout = Timeout;
            var http = request as HttpWebRequest;
            if (http != null)
            {
                http.ServicePoint.ConnectionLimit = ConnectionLimit;
            }
            return request;
        }
    }
}
