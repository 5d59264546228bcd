// Stand-in for BestHTTP's HTTPRequest, over System.Net.Http: Send() runs the request on a worker
// thread (headers, cookies from the CookieJar, a raw or form-encoded body, redirects up to
// MaxRedirects, the Timeout), and the callback and progress reports reach the main thread at the next
// frame, where its State and Response change too. A request that gets no response calls back with a
// null response, its State and Exception saying why.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Cookie = BestHTTP.Cookies.Cookie;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Caching;
using BestHTTP.Connections.HTTP2;
using BestHTTP.Cookies;
using BestHTTP.Extensions;
using BestHTTP.Forms;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public delegate void OnProgressDelegate(HTTPRequest originalRequest, long progress, long length);

    public sealed class HTTPRequest
    {
        private const int ChunkSize = 16 * 1024;

        private readonly Dictionary<string, List<string>> m_Headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<HTTPFieldData> m_Fields = new List<HTTPFieldData>();
        private volatile HTTPRequestStates m_State = HTTPRequestStates.Initial;
        private int m_Generation;

        public HTTPRequest(Uri uri)
            : this(uri, HTTPMethods.Get, null)
        {
        }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
            : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public Uri Uri { get; private set; }

        public HTTPMethods MethodType { get; set; }

        /// <summary>Called on the main thread once the request ends, with a null response when none came.</summary>
        public OnRequestFinishedDelegate Callback { get; set; }

        public HTTPRequestStates State => m_State;

        public HTTPResponse Response { get; private set; }

        /// <summary>Why no response came (connection refused, timed out...); null otherwise.</summary>
        public Exception Exception { get; private set; }

        /// <summary>The body sent as it is; when set, fields added with AddField/AddBinaryData are not sent.</summary>
        public byte[] RawData { get; set; }

        public HTTPFormUsage FormUsage { get; set; } = HTTPFormUsage.Automatic;

        /// <summary>How many redirects are followed; past that the redirect response itself is the answer.</summary>
        public int MaxRedirects { get; set; } = 10;

        /// <summary>How long the whole request may take, from Send to the last byte of the body.</summary>
        public TimeSpan Timeout { get; set; } = HTTPManager.RequestTimeout;

        /// <summary>Cookies sent with this request besides those the CookieJar holds for its address.</summary>
        public List<Cookie> Cookies { get; set; } = new List<Cookie>();

        /// <summary>Bytes of the body sent so far, and the body's length.</summary>
        public OnProgressDelegate OnUploadProgress { get; set; }

        /// <summary>Bytes of the response body received so far, and its length (-1 when the server did not say).</summary>
        public OnProgressDelegate OnDownloadProgress { get; set; }

        /// <summary>Adds a value to a header (a header may have several).</summary>
        public void AddHeader(string name, string value)
        {
            List<string> values;
            if (!m_Headers.TryGetValue(name, out values))
            {
                m_Headers[name] = values = new List<string>();
            }
            values.Add(value);
        }

        /// <summary>Sets a header to this one value.</summary>
        public void SetHeader(string name, string value)
        {
            m_Headers[name] = new List<string> { value };
        }

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new HTTPFieldData { Name = fieldName, Text = value, Encoding = Encoding.UTF8 });
        }

        public void AddBinaryData(string fieldName, byte[] content, string fileName = null, string mimeType = null)
        {
            m_Fields.Add(new HTTPFieldData
            {
                Name = fieldName,
                Binary = content,
                FileName = fileName ?? fieldName,
                MimeType = mimeType ?? "application/octet-stream"
            });
        }

        /// <summary>Starts the request; its callback comes on the main thread.</summary>
        public HTTPRequest Send()
        {
            if (m_State != HTTPRequestStates.Initial)
            {
                return this;
            }
            m_State = HTTPRequestStates.Queued;
            m_Generation = MainThread.Generation;
            Task.Run(ProcessAsync);
            return this;
        }

        private async Task ProcessAsync()
        {
            HTTPResponse response = null;
            HTTPRequestStates state;
            using (var timeout = new CancellationTokenSource(Timeout))
            {
                try
                {
                    m_State = HTTPRequestStates.Processing;
                    response = await ExchangeAsync(timeout.Token).ConfigureAwait(false);
                    state = HTTPRequestStates.Finished;
                }
                catch (OperationCanceledException exception) when (timeout.IsCancellationRequested)
                {
                    state = HTTPRequestStates.TimedOut;
                    Exception = new TimeoutException("The request timed out", exception);
                }
                catch (Exception exception)
                {
                    bool connectTimedOut = exception is OperationCanceledException || exception.InnerException is TimeoutException;
                    state = connectTimedOut ? HTTPRequestStates.ConnectionTimedOut : HTTPRequestStates.Error;
                    Exception = exception;
                }
            }
            // The request finishes on the main thread, at the next frame, as the engine's update
            // applies it: code that polls State never sees it finish in the frame it was sent. A
            // request sent before the player was reset finishes in no later run.
            MainThread.Post(() =>
            {
                Response = response;
                m_State = state;
                Callback?.Invoke(this, Response);
            }, m_Generation);
        }

        private async Task<HTTPResponse> ExchangeAsync(CancellationToken token)
        {
            HttpContent body = BuildBody();
            byte[] bodyBytes = body == null ? null : await body.ReadAsByteArrayAsync().ConfigureAwait(false);
            Uri current = Uri;
            HTTPMethods method = MethodType;
            for (int redirects = 0; ; redirects++)
            {
                using (HttpRequestMessage message = BuildMessage(current, method, body, bodyBytes))
                using (HttpResponseMessage answer = await HTTPManager.Client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false))
                {
                    IEnumerable<string> setCookies;
                    if (answer.Headers.TryGetValues("Set-Cookie", out setCookies))
                    {
                        foreach (string setCookie in setCookies)
                        {
                            CookieJar.Set(current, setCookie);
                        }
                    }

                    int code = (int)answer.StatusCode;
                    Uri location = answer.Headers.Location;
                    if (IsRedirect(code) && location != null && redirects < MaxRedirects)
                    {
                        current = location.IsAbsoluteUri ? location : new Uri(current, location);
                        if (code == 303 || ((code == 301 || code == 302) && method == HTTPMethods.Post))
                        {
                            method = HTTPMethods.Get;
                            body = null;
                            bodyBytes = null;
                        }
                        continue;
                    }

                    HTTPResponse response = answer.Version.Major == 2
                        ? new HTTP2Response(code, answer.ReasonPhrase)
                        : new HTTPResponse(code, answer.ReasonPhrase);
                    foreach (KeyValuePair<string, IEnumerable<string>> header in answer.Headers.Concat(answer.Content.Headers))
                    {
                        foreach (string value in header.Value)
                        {
                            response.AddHeader(header.Key, value);
                        }
                    }
                    response.Data = await ReadBodyAsync(answer.Content, token).ConfigureAwait(false);

                    if (HTTPCacheFileInfo.IsCacheable(method, response))
                    {
                        var cacheFile = new HTTPCacheFileInfo(current);
                        cacheFile.Store(response.Data);
                        response.CacheFileInfo = cacheFile;
                    }
                    return response;
                }
            }
        }

        private static bool IsRedirect(int code)
        {
            return code == 301 || code == 302 || code == 303 || code == 307 || code == 308;
        }

        /// <summary>RawData as it is, else the fields encoded as FormUsage says, else nothing.</summary>
        private HttpContent BuildBody()
        {
            if (RawData != null)
            {
                return new ByteArrayContent(RawData);
            }
            if (m_Fields.Count == 0)
            {
                return null;
            }
            bool multipart = FormUsage == HTTPFormUsage.Multipart
                             || (FormUsage == HTTPFormUsage.Automatic && m_Fields.Any(field => field.Binary != null));
            if (!multipart)
            {
                return new FormUrlEncodedContent(m_Fields.Select(field => new KeyValuePair<string, string>(field.Name, field.Text ?? string.Empty)));
            }
            var form = new MultipartFormDataContent();
            foreach (HTTPFieldData field in m_Fields)
            {
                if (field.Binary != null)
                {
                    var part = new ByteArrayContent(field.Binary);
                    part.Headers.ContentType = MediaTypeHeaderValue.Parse(field.MimeType);
                    form.Add(part, field.Name, field.FileName);
                }
                else
                {
                    form.Add(new StringContent(field.Text ?? string.Empty, field.Encoding), field.Name);
                }
            }
            return form;
        }

        private HttpRequestMessage BuildMessage(Uri uri, HTTPMethods method, HttpContent body, byte[] bodyBytes)
        {
            var message = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), uri)
            {
                // HTTP/2 where a TLS server offers it, HTTP/1.1 otherwise.
                Version = HttpVersion.Version20,
                VersionPolicy = HttpVersionPolicy.RequestVersionOrLower
            };
            if (bodyBytes != null)
            {
                message.Content = new ProgressContent(this, bodyBytes);
                foreach (KeyValuePair<string, IEnumerable<string>> header in body.Headers)
                {
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            else if (method == HTTPMethods.Post || method == HTTPMethods.Put || method == HTTPMethods.Patch)
            {
                message.Content = new ByteArrayContent(new byte[0]);
            }

            bool isForm = RawData == null && m_Fields.Count > 0;
            foreach (KeyValuePair<string, List<string>> header in m_Headers)
            {
                if (string.Equals(header.Key, "Content-Length", StringComparison.OrdinalIgnoreCase)
                    || (isForm && string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            List<Cookie> cookies = CookieJar.Get(uri);
            cookies.AddRange(Cookies);
            if (cookies.Count > 0)
            {
                message.Headers.TryAddWithoutValidation("Cookie", string.Join("; ", cookies.Select(cookie => cookie.ToString())));
            }
            return message;
        }

        private async Task<byte[]> ReadBodyAsync(HttpContent content, CancellationToken token)
        {
            long length = content.Headers.ContentLength ?? -1;
            using (Stream stream = await content.ReadAsStreamAsync(token).ConfigureAwait(false))
            using (var data = new MemoryStream(length > 0 ? (int)length : 0))
            {
                var buffer = new byte[ChunkSize];
                int read;
                while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false)) > 0)
                {
                    data.Write(buffer, 0, read);
                    ReportProgress(OnDownloadProgress, data.Length, length);
                }
                return data.ToArray();
            }
        }

        private void ReportProgress(OnProgressDelegate progress, long done, long length)
        {
            if (progress != null)
            {
                MainThread.Post(() => progress(this, done, length));
            }
        }

        /// <summary>A body written in chunks, each reported to OnUploadProgress.</summary>
        private sealed class ProgressContent : HttpContent
        {
            private readonly HTTPRequest m_Request;
            private readonly byte[] m_Bytes;

            public ProgressContent(HTTPRequest request, byte[] bytes)
            {
                m_Request = request;
                m_Bytes = bytes;
            }

            protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
            {
                for (int sent = 0; sent < m_Bytes.Length;)
                {
                    int count = Math.Min(ChunkSize, m_Bytes.Length - sent);
                    await stream.WriteAsync(m_Bytes, sent, count).ConfigureAwait(false);
                    sent += count;
                    m_Request.ReportProgress(m_Request.OnUploadProgress, sent, m_Bytes.Length);
                }
            }

            protected override bool TryComputeLength(out long length)
            {
                length = m_Bytes.Length;
                return true;
            }
        }
    }
}
