// Stand-in for the Unity engine (UnityEngine.Networking.UnityWebRequest): the request runs over
// HttpClient (a file: URL or a local path is read from disk) off the main thread; its result is set,
// and its operation done, on the main thread through Player.Post. Cookies are kept across requests
// until ClearCookieCache.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";

        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };
        private static CookieContainer cookies = new CookieContainer();

        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> responseHeaders;
        private readonly CancellationTokenSource abort = new CancellationTokenSource();
        private long received;
        private long expected = -1;
        private bool sent;

        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public bool isDone { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        public ulong downloadedBytes => (ulong)Interlocked.Read(ref received);

        /// <summary>0 to 1 as the body arrives; 0 while its length is unknown.</summary>
        public float downloadProgress
        {
            get
            {
                if (isDone)
                {
                    return 1f;
                }
                long total = Interlocked.Read(ref expected);
                return total > 0 ? Math.Min(1f, (float)Interlocked.Read(ref received) / total) : 0f;
            }
        }

        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;

        public string GetRequestHeader(string name) => requestHeaders.TryGetValue(name, out var value) ? value : "";

        public string GetResponseHeader(string name) =>
            responseHeaders != null && responseHeaders.TryGetValue(name, out var value) ? value : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            }
            sent = true;
            var operation = new UnityWebRequestAsyncOperation { webRequest = this };
            Task.Run(() => Run(operation));
            return operation;
        }

        public void Abort() => abort.Cancel();

        public void Dispose()
        {
            abort.Cancel();
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
        }

        public static void ClearCookieCache() => cookies = new CookieContainer();

        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);

        #region Requests

        public static UnityWebRequest Get(string uri) =>
            new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };

        public static UnityWebRequest Put(string uri, string bodyData) =>
            new UnityWebRequest(uri, kHttpVerbPUT)
            {
                uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(bodyData ?? "")),
                downloadHandler = new DownloadHandlerBuffer()
            };

        /// <summary>A POST of the form string, URL-encoded.</summary>
        public static UnityWebRequest PostWwwForm(string uri, string form)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST) { downloadHandler = new DownloadHandlerBuffer() };
            if (!string.IsNullOrEmpty(form))
            {
                request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(WebUtility.UrlEncode(form)))
                {
                    contentType = "application/x-www-form-urlencoded"
                };
            }
            return request;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST)
            {
                uploadHandler = new UploadHandlerRaw(formData.data),
                downloadHandler = new DownloadHandlerBuffer()
            };
            foreach (var header in formData.headers)
            {
                request.SetRequestHeader(header.Key, header.Value);
            }
            return request;
        }

        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            string boundary = Multipart.NewBoundary();
            return new UnityWebRequest(uri, kHttpVerbPOST)
            {
                uploadHandler = new UploadHandlerRaw(Multipart.Serialize(multipartFormSections, boundary))
                {
                    contentType = "multipart/form-data; boundary=" + boundary
                },
                downloadHandler = new DownloadHandlerBuffer()
            };
        }

        #endregion

        #region Transfer (off the main thread)

        private async Task Run(UnityWebRequestAsyncOperation operation)
        {
            var outcome = Result.Success;
            string failure = null;
            long code = 0;
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            bool handlerFailed = false;
            try
            {
                var uri = ToUri(url);
                if (uri.IsFile)
                {
                    using (var file = File.OpenRead(uri.LocalPath))
                    {
                        Interlocked.Exchange(ref expected, file.Length);
                        code = 200;
                        handlerFailed = !await ReadBody(file, operation);
                    }
                }
                else
                {
                    using (var message = BuildMessage(uri))
                    using (var response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, abort.Token))
                    {
                        code = (long)response.StatusCode;
                        foreach (var header in response.Headers.Concat(response.Content.Headers))
                        {
                            headers[header.Key] = string.Join(", ", header.Value);
                        }
                        if (response.Headers.TryGetValues("Set-Cookie", out var setCookies))
                        {
                            foreach (var setCookie in setCookies)
                            {
                                try { cookies.SetCookies(uri, setCookie); } catch (CookieException) { }
                            }
                        }
                        Interlocked.Exchange(ref expected, response.Content.Headers.ContentLength ?? -1);
                        using (var body = await response.Content.ReadAsStreamAsync())
                        {
                            handlerFailed = !await ReadBody(body, operation);
                        }
                        if (code >= 400)
                        {
                            outcome = Result.ProtocolError;
                            failure = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                        }
                    }
                }
                if (handlerFailed)
                {
                    outcome = Result.DataProcessingError;
                    failure = "Failed to receive data";
                }
            }
            catch (OperationCanceledException) when (abort.IsCancellationRequested)
            {
                outcome = Result.ConnectionError;
                failure = "Request aborted";
            }
            catch (Exception e) when (e is HttpRequestException || e is IOException || e is UriFormatException || e is UnauthorizedAccessException)
            {
                outcome = Result.ConnectionError;
                failure = (e.InnerException as SocketException)?.SocketErrorCode == SocketError.HostNotFound
                    ? "Cannot resolve destination host"
                    : "Cannot connect to destination host";
            }

            try
            {
                downloadHandler?.Complete(outcome == Result.ConnectionError);
            }
            catch (IOException)
            {
            }

            Player.Post(() =>
            {
                responseCode = code;
                responseHeaders = headers;
                result = outcome;
                error = failure;
                isDone = true;
                operation.SetDone();
            });
        }

        private static Uri ToUri(string url) =>
            Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri : new Uri(Path.GetFullPath(url));

        private HttpRequestMessage BuildMessage(Uri uri)
        {
            var message = new HttpRequestMessage(new HttpMethod(method), uri);
            byte[] body = uploadHandler?.data;
            if (body != null)
            {
                message.Content = new ByteArrayContent(body);
                message.Content.Headers.TryAddWithoutValidation("Content-Type",
                    requestHeaders.TryGetValue("Content-Type", out var type) ? type : uploadHandler.contentType ?? "application/octet-stream");
            }
            foreach (var header in requestHeaders)
            {
                if (!header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            string cookieHeader = cookies.GetCookieHeader(uri);
            if (!requestHeaders.ContainsKey("Cookie") && cookieHeader.Length > 0)
            {
                message.Headers.TryAddWithoutValidation("Cookie", cookieHeader);
            }
            return message;
        }

        /// <summary>Hands the body to the download handler as it arrives; false when the handler failed.</summary>
        private async Task<bool> ReadBody(Stream body, AsyncOperation operation)
        {
            var buffer = new byte[64 * 1024];
            int count;
            while ((count = await body.ReadAsync(buffer, 0, buffer.Length, abort.Token)) > 0)
            {
                try
                {
                    downloadHandler?.Receive(buffer, count);
                }
                catch (IOException)
                {
                    return false;
                }
                Interlocked.Add(ref received, count);
                operation.progress = downloadProgress;
            }
            return true;
        }

        #endregion
    }
}
