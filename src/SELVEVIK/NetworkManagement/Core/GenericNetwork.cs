using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BestHTTP;
using Newtonsoft.Json;
using SELVEVIK.Data;
using UnityEngine;

namespace SELVEVIK.NetworkManagement.Core
{
    /// <summary>
    /// What the REST calls take from the application: the server, the session and where coroutines
    /// run. The application fills these in at start (UICoreIntegrationLayer), so this module does
    /// not reference its config.
    /// </summary>
    public class GenericNetwork
    {
        public static Func<IEnumerator, Coroutine> RunCoroutine;
        public static Func<string> GetServerEndPoint;
        public static Func<string> GetApplicationToken;
        public static Func<string> GetDeviceID;
        public static Func<string> GetActiveWorkspace;
        public static Func<string> GetActiveProjectIdentifier;

        /// <summary>
        /// The "platform" header's value.
        /// </summary>
        protected static string GetOperationSystem()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.OSXPlayer:
                    return "MacOS";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return "Windows";
                default:
                    return "Unknown";
            }
        }
    }

    /// <summary>
    /// REST calls to the server whose answer body is a T: the string itself for string, the whole
    /// response for HTTPResponse, else JSON. The url is relative to the server end point. A 2xx
    /// answer whose body reads as T goes to the success callback; any other answer, and a body that
    /// does not read, goes to onError with the response (null when no answer came).
    /// </summary>
    public class GenericNetwork<T> : GenericNetwork
    {
        #region Requests
        public static void Get(Action<T> onSubmitResult, Action<HTTPResponse> onError, string url, bool runInCoroutine = true, int retries = -1, Dictionary<string, string> headers = null, int timeOut = -1, bool addToken = true)
        {
            Send(HTTPMethods.Get, onSubmitResult, onError, null, url, null, runInCoroutine, retries, headers, timeOut, addToken);
        }

        /// <summary>
        /// A GET whose failure is not handed to the caller.
        /// </summary>
        public static void Get(Action<T> onSubmitResult, string url, bool runInCoroutine = true)
        {
            Get(onSubmitResult, null, url, runInCoroutine);
        }

        public static void Post(Action<T> onSubmitResult, Action<HTTPResponse> onError, string url, object objectToUpload = null, bool runInCoroutine = true, int retries = -1, Dictionary<string, string> headers = null, int timeOut = -1, bool addToken = true)
        {
            Send(HTTPMethods.Post, onSubmitResult, onError, null, url, objectToUpload, runInCoroutine, retries, headers, timeOut, addToken);
        }

        public static void Put(Action<T> onSubmitResults, Action<HTTPResponse> onError, string url, object objectToUpload = null, bool runInCoroutine = true, int retries = -1, Dictionary<string, string> headers = null, int timeOut = -1, bool addToken = true)
        {
            Send(HTTPMethods.Put, onSubmitResults, onError, null, url, objectToUpload, runInCoroutine, retries, headers, timeOut, addToken);
        }

        /// <summary>
        /// A PUT whose failure is not handed to the caller.
        /// </summary>
        public static void Put(Action<T> onSubmitResults, string url, object objectToUpload = null)
        {
            Put(onSubmitResults, null, url, objectToUpload);
        }

        public static void Delete(Action<T> onSubmitResult, Action<HTTPResponse> onError, string url, bool runInCoroutine = true, int retries = -1, Dictionary<string, string> headers = null, int timeOut = -1, bool addToken = true)
        {
            Send(HTTPMethods.Delete, onSubmitResult, onError, null, url, null, runInCoroutine, retries, headers, timeOut, addToken);
        }

        /// <summary>
        /// A POST sent without the session token (there is none yet); onResponse gets the successful
        /// response before onSubmitResult, to read the new token from its headers.
        /// </summary>
        public static void Login(Action<T> onSubmitResult, Action<HTTPResponse> onError, string url, object objectToUpload, Action<HTTPResponse> onResponse = null)
        {
            Send(HTTPMethods.Post, onSubmitResult, onError, onResponse, url, objectToUpload, true, -1, null, -1, false);
        }

        /// <summary>
        /// Uploads the file to the active workspace's storage. onFinished gets the stored file's
        /// data, or null when the upload failed; onProgress gets the bytes sent and the body's length.
        /// </summary>
        public static void UploadFileBig(string filePath, Action<FileData> onFinished, Action<long, long> onProgress = null)
        {
            var request = new HTTPRequest(new Uri($"{GetServerEndPoint()}/FileIO/{GetActiveWorkspace()}/UploadFile"), HTTPMethods.Post,
                (originalRequest, response) =>
                {
                    if (response == null || !IsSuccess(response))
                    {
                        Debug.LogError($"Failed to upload {filePath}: {(response == null ? originalRequest.Exception?.Message : response.StatusCode + " " + response.DataAsText)}");
                        onFinished?.Invoke(null);
                        return;
                    }
                    onFinished?.Invoke(JsonConvert.DeserializeObject<FileData>(response.DataAsText));
                });
            AddHeaders(request, true, null);
            request.AddBinaryData("file", File.ReadAllBytes(filePath), Path.GetFileName(filePath));
            if (onProgress != null)
            {
                request.OnUploadProgress = (originalRequest, uploaded, length) => onProgress(uploaded, length);
            }
            request.Send();
        }
        #endregion

        #region Sending
        private static void Send(HTTPMethods method, Action<T> onSuccess, Action<HTTPResponse> onError, Action<HTTPResponse> onResponse,
            string url, object objectToUpload, bool runInCoroutine, int retries, Dictionary<string, string> headers, int timeOut, bool addToken)
        {
            HTTPRequest request = CreateRequest(method, url, objectToUpload, headers, timeOut, addToken);
            if (runInCoroutine && RunCoroutine != null)
            {
                RunCoroutine(SendCo(request, method, onSuccess, onError, onResponse, url, objectToUpload, retries, headers, timeOut, addToken));
                return;
            }

            request.Callback = (originalRequest, response) =>
            {
                if (response == null && retries > 0)
                {
                    Send(method, onSuccess, onError, onResponse, url, objectToUpload, false, retries - 1, headers, timeOut, addToken);
                    return;
                }
                Answer(response, onSuccess, onError, onResponse);
            };
            request.Send();
        }

        private static IEnumerator SendCo(HTTPRequest request, HTTPMethods method, Action<T> onSuccess, Action<HTTPResponse> onError, Action<HTTPResponse> onResponse,
            string url, object objectToUpload, int retries, Dictionary<string, string> headers, int timeOut, bool addToken)
        {
            while (true)
            {
                request.Send();
                while (request.State <= HTTPRequestStates.Processing)
                {
                    yield return null;
                }
                if (request.Response != null || retries-- <= 0)
                {
                    break;
                }
                request = CreateRequest(method, url, objectToUpload, headers, timeOut, addToken);
            }
            Answer(request.Response, onSuccess, onError, onResponse);
        }

        private static HTTPRequest CreateRequest(HTTPMethods method, string url, object objectToUpload, Dictionary<string, string> headers, int timeOut, bool addToken)
        {
            var request = new HTTPRequest(new Uri($"{GetServerEndPoint()}/{url}"), method, null);
            if (timeOut > 0)
            {
                request.Timeout = TimeSpan.FromMilliseconds(timeOut);
            }
            request.SetHeader("Content-Type", "application/json");
            AddHeaders(request, addToken, headers);
            if (objectToUpload != null)
            {
                request.RawData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(objectToUpload));
            }
            return request;
        }

        /// <summary>
        /// The session headers every call carries: token (when asked for and known), platform and
        /// deviceId (when known), then the caller's own.
        /// </summary>
        private static void AddHeaders(HTTPRequest request, bool addToken, Dictionary<string, string> headers)
        {
            string token = GetApplicationToken?.Invoke();
            if (addToken && !string.IsNullOrEmpty(token))
            {
                request.AddHeader("token", token);
            }
            request.AddHeader("platform", GetOperationSystem());
            string deviceId = GetDeviceID?.Invoke();
            if (!string.IsNullOrEmpty(deviceId))
            {
                request.AddHeader("deviceId", deviceId);
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    request.SetHeader(header.Key, header.Value);
                }
            }
        }

        private static bool IsSuccess(HTTPResponse response)
        {
            return response.StatusCode >= 200 && response.StatusCode < 300;
        }

        private static void Answer(HTTPResponse response, Action<T> onSuccess, Action<HTTPResponse> onError, Action<HTTPResponse> onResponse)
        {
            if (response == null || !IsSuccess(response))
            {
                onError?.Invoke(response);
                return;
            }

            T result;
            try
            {
                onResponse?.Invoke(response);
                result = Read(response);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to read the answer as {typeof(T)}: {e.Message}\n{response.DataAsText}");
                onError?.Invoke(response);
                return;
            }
            onSuccess?.Invoke(result);
        }

        private static T Read(HTTPResponse response)
        {
            if (typeof(T) == typeof(HTTPResponse))
            {
                return (T)(object)response;
            }
            if (typeof(T) == typeof(string))
            {
                return (T)(object)response.DataAsText;
            }
            return JsonConvert.DeserializeObject<T>(response.DataAsText);
        }
        #endregion
    }
}
