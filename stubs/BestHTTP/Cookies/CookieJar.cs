// Stand-in for BestHTTP's CookieJar: the cookies that servers set (Set-Cookie), kept for the whole
// process (until the engine stand-in's player is reset) and sent back with every later request to the
// same site.
using System;
using System.Collections.Generic;
using System.Net;

namespace BestHTTP.Cookies
{
    public static class CookieJar
    {
        private static readonly object s_Lock = new object();
        private static CookieContainer s_Container = new CookieContainer();

        static CookieJar()
        {
            UnityEngine.StandIn.Player.Resetting += Clear;
        }

        /// <summary>Forgets every stored cookie.</summary>
        public static void Clear()
        {
            lock (s_Lock)
            {
                s_Container = new CookieContainer();
            }
        }

        /// <summary>Stores the cookies of a response's Set-Cookie header; a malformed one is skipped.</summary>
        internal static void Set(Uri uri, string setCookieHeader)
        {
            lock (s_Lock)
            {
                try
                {
                    s_Container.SetCookies(uri, setCookieHeader);
                }
                catch (CookieException)
                {
                }
            }
        }

        /// <summary>The stored cookies that apply to the address.</summary>
        internal static List<Cookie> Get(Uri uri)
        {
            var cookies = new List<Cookie>();
            lock (s_Lock)
            {
                foreach (System.Net.Cookie stored in s_Container.GetCookies(uri))
                {
                    cookies.Add(new Cookie(stored.Name, stored.Value, stored.Path, stored.Domain));
                }
            }
            return cookies;
        }
    }
}
