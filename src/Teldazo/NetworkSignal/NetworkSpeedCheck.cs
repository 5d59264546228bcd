/*
 * Measures download speed by timing one HTTP download on a background task and reports the result
 * through TestCompleteEvent. A coroutine starts the task, yields each frame until it completes,
 * then builds a SpeedTestResultData from the Last* properties the task wrote. If the download
 * fails or is slower than MinDownloadSpeed, LastSpeedMbps and LastDuration are set to zero, and
 * those zeros are what the result carries. IsBusy is true while the task runs and makes
 * overlapping calls return at once.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Net;
using System.Net.Security;
using System.Threading.Tasks;
using Crosstales.Common.Util;
using Crosstales.OnlineCheck.Tool.SpeedTest.Model.Enum;
using Crosstales.OnlineCheck.Util;
using Frontline.NetworkSignal;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Teldazo.NetworkSignal
{
    public enum NetworkGeneralStatus { Ok, WeakSignal, NotConnected }
    public class NetworkSpeedCheck
    {
        public event Action<SpeedTestResultData> TestCompleteEvent;
        public event Action SpeedTestStartEvent;

        /// <summary>
        /// Current download task. It is null until the first test and is kept after completion
        /// until the next test replaces it.
        /// </summary>
        private Task worker = null;

        #region Public Members
        public SpeedTestResultData CurrentSpeedTestResultData { get; set; }
        public bool IsBusy { get; private set; }
        public double LastDuration { get; private set; }
        public double LastSpeed { get; private set; }
        public double LastSpeedMbps { get; private set; }
        public long LastDataSizeBits { get; private set; }
        public double LastSizeInMegabits { get; private set; }
        public string LastURL { get; private set; }
        public float MinDownloadSpeed { get; set; }
        #endregion

        #region Private params
        private const string DOWNLOAD_URL = "https://speedtest.example/networkspeedtest/test_1500.jpg";

        private const float SMALL_URL_SIZE = 1.5f;
        private const float MEDIUM_URL_SIZE = 62f;
        private const float LARGE_URL_SIZE = 195f;
        #endregion

        #region Private Method
        /// <summary>
        /// Seconds a download of the given size would take at exactly the minimum speed: 1.5 Mbit /
        /// 0.5 Mbps = 3 s, or 3000 ms from the method below. A zero MinDownloadSpeed gives
        /// infinity, since this is float division.
        /// </summary>
        private float GetTimeout(string url)
        {
            return GetDownloadSize(url) / MinDownloadSpeed;
        }

        private int GetTimoutInMilliseconds(string url)
        {
            return (int)(GetTimeout(url) * 1000);
        }

        // in Mbits
        private float GetDownloadSize(string url)
        {
            // The url argument is not used; every URL gets the small size.
            return SMALL_URL_SIZE;
        }
        #endregion
        public void DisposeWorker()
        {
            worker?.Dispose();
        }
        /// <summary>
        /// Does nothing if a test is running or a previous worker is still alive. Otherwise it
        /// polls the task once per frame and raises the completion event with whatever the task
        /// left in the Last* properties, including zeros after a failure or an invalid URL.
        /// </summary>
        public IEnumerator SpeedTestEnumerator(TestSize size, string url)
        {
            if (IsBusy)
                yield break;          

            if (!IsWorkerAlive())
            {
                SpeedTestStartEvent?.Invoke();
                StartWorker(size, url);
                while (IsWorkerAlive())
                    yield return null;

                OnSpeedTestCompleted(LastURL, LastDataSizeBits, LastDuration, LastSpeedMbps);
            }
        }

        private bool IsWorkerAlive()
        {
            // False when there is no worker yet or when it has completed, faulted or been
            // canceled.
            return worker?.IsCompleted == false;
        }

        private void StartWorker(TestSize size, string url)
        {
            worker = SpeedTest(size, url);
        }

        private void OnSpeedTestCompleted(string url, long filesize, double duration, double speed)
        {
            FillTestResult(url, filesize, duration, speed);
            TestCompleteEvent?.Invoke(CurrentSpeedTestResultData);
        }

        private void FillTestResult(string url, long filesize, double duration, double speed)
        {
            CurrentSpeedTestResultData = new SpeedTestResultData(url, filesize, duration, speed);
        }
        /// <summary>
        /// Resets the Last* results first, so a run that returns early reports zeros. The size
        /// argument appears only in the warnings, and the finally block clears IsBusy on every exit
        /// path.
        /// </summary>
        async Task SpeedTest(TestSize size, string url)
        {
            try
            {
                IsBusy = true;
                LastDuration = 0;
                LastSizeInMegabits = 0;
                LastSpeedMbps = 0;
                LastDataSizeBits = 0;

                SetServerCertificateValidationCallback();

                // An empty url is replaced by the built-in test URL, so only a URL supplied by the
                // caller can fail validation.
                string downloadUrl = CheckAndSetUrlToDownload(size, url);
                bool isUrlValid = ValidateUrl(downloadUrl);

                if (string.IsNullOrEmpty(downloadUrl))
                {
                    Debug.LogWarning($"Url is empty for {size} - can't execute SpeedTest!");
                    return;
                }

                if (!isUrlValid)
                {
                    Debug.LogWarning($"Url is invalid or not secure for {size} - can't execute SpeedTest!");
                    return;
                }

                await ExecuteDownload(downloadUrl);           
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private bool ValidateUrl(string url)
        {
            // Accepts only absolute http or https URLs.
            return Uri.TryCreate(url, UriKind.Absolute, out var uri) &&
                   (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private void SetServerCertificateValidationCallback()
        {
            // ServicePointManager's callback is process-wide and static, so it applies to every
            // later WebClient or HttpWebRequest in the app, not just this download.
            ServicePointManager.ServerCertificateValidationCallback =
                new RemoteCertificateValidationCallback(NetworkHelper.RemoteCertificateValidationCallback);
        }

        private string CheckAndSetUrlToDownload(TestSize size, string url)
        {
            if (!string.IsNullOrEmpty(url)) 
                return url;
            
            return DOWNLOAD_URL;
        }

        private async Task ExecuteDownload(string url)
        {
            LastURL = url;
            Stopwatch watchForSending = new Stopwatch();
            GetTimoutInMilliseconds(url);

            try
            {
                using (WebClient client = new CTWebClientNotCached(1000, 20))
                {
                    watchForSending.Start();
                    byte[] bytes = await client.DownloadDataTaskAsync(url);
                    watchForSending.Stop();

                    LastDuration = watchForSending.Elapsed.TotalSeconds;
                    // Converts bytes to megabits with 1024-based units. For example, 196608 bytes
                    // is 1.5 Mbit, and over 2 s that gives 0.75 Mbps.
                    LastSizeInMegabits = ((bytes.Length * 8) / 1024f) / 1024f;
                    LastSpeedMbps = LastSizeInMegabits / LastDuration;

                    // A download that is too slow counts as a failure: the throw lands in the
                    // catch below, which zeroes the results.
                    if (LastSpeedMbps < MinDownloadSpeed)
                        throw new TimeoutException();
                }
            }
            catch (Exception)
            {
                // Clears the duration and speeds but keeps LastSizeInMegabits and LastURL from
                // this attempt.
                watchForSending.Stop();
                LastDuration = 0;
                LastSpeed = 0;
                LastSpeedMbps = 0;
            }
        }
    }
}
