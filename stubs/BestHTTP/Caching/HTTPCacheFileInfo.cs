// Stand-in for BestHTTP's HTTPCacheFileInfo: where a cached response body is stored on disk.
// A GET answered with 200 and a validator (ETag, Last-Modified, Expires or a max-age) is written to
// <HTTPManager.RootCacheFolderProvider()>/HTTPCache/<hash of the address>; nothing is served from
// there by the stand-in.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BestHTTP.Caching
{
    public class HTTPCacheFileInfo
    {
        internal HTTPCacheFileInfo(Uri uri)
        {
            Uri = uri;
            ConstructedPath = Path.Combine(HTTPManager.RootCacheFolderProvider(), "HTTPCache", HashOf(uri));
        }

        /// <summary>The address the cached body was fetched from.</summary>
        public Uri Uri { get; private set; }

        /// <summary>The file that holds the body.</summary>
        public string ConstructedPath { get; private set; }

        internal static bool IsCacheable(HTTPMethods method, HTTPResponse response)
        {
            if (method != HTTPMethods.Get || response.StatusCode != 200)
            {
                return false;
            }
            string cacheControl = response.GetFirstHeaderValue("cache-control") ?? string.Empty;
            if (cacheControl.IndexOf("no-store", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return false;
            }
            bool maxAge = cacheControl.IndexOf("max-age", StringComparison.OrdinalIgnoreCase) >= 0
                          && cacheControl.IndexOf("max-age=0", StringComparison.OrdinalIgnoreCase) < 0;
            return maxAge
                   || response.GetFirstHeaderValue("etag") != null
                   || response.GetFirstHeaderValue("last-modified") != null
                   || response.GetFirstHeaderValue("expires") != null;
        }

        internal void Store(byte[] body)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConstructedPath));
            File.WriteAllBytes(ConstructedPath, body ?? new byte[0]);
        }

        private static string HashOf(Uri uri)
        {
            using (var md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(uri.ToString()));
                var name = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    name.Append(b.ToString("x2"));
                }
                return name.ToString();
            }
        }
    }
}
