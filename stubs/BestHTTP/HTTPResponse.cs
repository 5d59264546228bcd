// Stand-in for BestHTTP's HTTPResponse: what the server answered to a request, read whole.
using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP.Caching;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private string m_DataAsText;

        internal HTTPResponse(int statusCode, string message)
        {
            StatusCode = statusCode;
            Message = message;
            Headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        }

        public int StatusCode { get; private set; }

        /// <summary>The reason phrase of the status line ("OK", "Not Found"...).</summary>
        public string Message { get; private set; }

        /// <summary>A 2xx status, or 304 (not modified).</summary>
        public bool IsSuccess => (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304;

        /// <summary>The headers by name as the server wrote them (looked up without regard to case), each with its values in order.</summary>
        public Dictionary<string, List<string>> Headers { get; private set; }

        /// <summary>The body's bytes (empty when the response had none).</summary>
        public byte[] Data { get; internal set; }

        /// <summary>The body as UTF-8 text.</summary>
        public string DataAsText
        {
            get
            {
                if (Data == null)
                {
                    return string.Empty;
                }
                return m_DataAsText ?? (m_DataAsText = Encoding.UTF8.GetString(Data));
            }
        }

        /// <summary>Where the body was stored in the cache; null when it was not cacheable.</summary>
        public HTTPCacheFileInfo CacheFileInfo { get; internal set; }

        /// <summary>Every value of a header, or null when the response has no such header.</summary>
        public List<string> GetHeaderValues(string name)
        {
            List<string> values;
            return Headers.TryGetValue(name, out values) && values.Count > 0 ? values : null;
        }

        /// <summary>The first value of a header, or null.</summary>
        public string GetFirstHeaderValue(string name)
        {
            List<string> values = GetHeaderValues(name);
            return values == null ? null : values[0];
        }

        internal void AddHeader(string name, string value)
        {
            List<string> values;
            if (!Headers.TryGetValue(name, out values))
            {
                Headers[name] = values = new List<string>();
            }
            values.Add(value);
        }
    }
}
