/*
 * Monitors connectivity and signal quality and publishes a combined NetworkGeneralStatus through a
 * scriptable event. Start and stop scriptable events toggle two coroutines. One polls internet
 * availability every few seconds and sends a report after each poll. The other runs a download
 * speed test at a longer interval and, only if that test passes, a ping test. Results arrive
 * through callbacks from the helper objects built in Awake and go into a shared dictionary keyed
 * by check name, which the report reads to choose Ok, WeakSignal or NotConnected.
 */
using System.Collections;
using System.Collections.Generic;
using Frontline.NetworkSignal;
using UnityEngine;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;

namespace Teldazo.NetworkSignal
{
    public class NetworkSignalController : MonoBehaviour
    {
        [Tooltip("Time interval in seconds to check network signal")]
        [SerializeField] private float checkInterval = 60;
        [Tooltip("Minimum download speed in Mbps")]
        [SerializeField] private float minDownloadSpeed = 0.5f;
        [Tooltip("Minimum ping time in milliseconds")]
        [SerializeField] private float minPingTime = 100;
        /// <summary>
        /// Seconds between internet availability polls. A status report follows each poll, so this
        /// is also how often reports are sent.
        /// </summary>
        [SerializeField] private float networkAvailabilityCheckInterval = 5;

        [Header("Settings")]
        [SerializeField] private bool isActive;
        [SerializeField] private Crosstales.OnlineCheck.Tool.SpeedTest.Model.Enum.TestSize downloadTestSize;


        [Header("Events")]
        [SerializeField] private ScriptableVariable<string> mediaSocketServerUrl;

        [SerializeField] private ScriptableEventInvoker<NetworkGeneralStatus> networkGeneralStatusReportEvent;
        [SerializeField] private ScriptableEventListener startNetworkPeriodicCheckEvent;
        [SerializeField] private ScriptableEventListener stopNetworkPeriodicCheckEvent;

        /// <summary>
        /// Latest result per check, keyed by the three constants below. An entry is added on its
        /// first result and then only overwritten, never removed, so a check that is skipped keeps
        /// its previous value in the report.
        /// </summary>
        private readonly Dictionary<string, (bool status, float pingTime)> statusReport =
            new Dictionary<string, (bool status, float pingTime)>();

        private Coroutine periodicCheckCoroutine;
        private Coroutine networkAvailabilityCheckCoroutine;
        private NetworkSpeedCheck networkSpeedCheck;
        private NetworkOnlineCheck networkOnlineCheck;
        private NetworkPingCheck networkPingCheck;
        private bool isConnected;
        /// <summary>
        /// Null until the first online status change after a start, true for that first change and
        /// false for every later one. While true, the report shows Ok even before any speed or ping
        /// result exists.
        /// </summary>
        private bool? isFirstTime;

        private const string INTERNET_CONNECTION = "InternetConnection";
        private const string DOWNLOAD_SPEED = "DownloadSpeed";
        private const string PING_TIME = "PingTime";

        // cached values for OnValidate == only update with actual changes in inspector
        // so the members are not reset on every possible change (OnValidate is also called at many other, unwanted moments)
        float lastMinDownloadSpeed = 0;

        #region Initialization
        private void Awake()
        {
            InitializeComponents();
        }

        /// <summary>
        /// Pushes an inspector edit of the minimum download speed to the speed checker. The 0.001
        /// tolerance against the cached value skips calls where nothing changed, and the null check
        /// covers calls made before Awake has built the checker.
        /// </summary>
        private void OnValidate()
        {
            if (System.Math.Abs(lastMinDownloadSpeed - minDownloadSpeed) > 0.001f)
            {
                lastMinDownloadSpeed = minDownloadSpeed;
                if (networkSpeedCheck != null)
                    networkSpeedCheck.MinDownloadSpeed = minDownloadSpeed;
            }
        }

        private void Start()
        {
            networkOnlineCheck.Init();
            // Syncs the cache so the next OnValidate reacts only to a real edit.
            lastMinDownloadSpeed = minDownloadSpeed;
        }

        /// <summary>
        /// Runs in Awake so the helpers exist before Start calls Init on the online checker. The
        /// ping checker reads the media socket server URL value once, at this point.
        /// </summary>
        private void InitializeComponents()
        {
            networkSpeedCheck = new NetworkSpeedCheck { MinDownloadSpeed = minDownloadSpeed };
            networkOnlineCheck = new NetworkOnlineCheck();
            networkPingCheck = new NetworkPingCheck(mediaSocketServerUrl.Value);
            InitEventListeners();
        }

        private void InitEventListeners()
        {
            startNetworkPeriodicCheckEvent += StartPeriodicNetworkSignalCheck;
            stopNetworkPeriodicCheckEvent += StopPeriodicNetworkSignalCheck;

            networkOnlineCheck.OnlineStatusChangeEvent += OnOnlineStatusChange;
            networkOnlineCheck.OnlineCheckCompleteEvent += OnOnlineCheckComplete;
            networkSpeedCheck.TestCompleteEvent += OnSpeedCheckComplete;
            networkPingCheck.PingCompleteEvent += OnPingComplete;
        }

        private void OnOnlineStatusChange(bool isconnected)
        {
            // Null becomes true; true or false becomes false.
            isFirstTime = isFirstTime == null ? true : false;
            isConnected = isconnected;
            UpdateStatusReport(INTERNET_CONNECTION, isConnected);
        }

        /// <summary>
        /// Sets the status for a key, adding the entry with a zero ping time if it is absent. An
        /// existing entry keeps its stored ping time.
        /// </summary>
        private void UpdateStatusReport(string key, bool isStatusOk)
        {
            if (!statusReport.ContainsKey(key))
            {
                statusReport.Add(key, (status: isStatusOk, pingTime: 0));
                return;
            }
            statusReport[key] = (status: isStatusOk, pingTime: statusReport[key].pingTime);
        }

        public NetworkReachability GetNetworkReachability()
        {
            return networkOnlineCheck.NetworkReachability;
        }
        #endregion

        #region Periodic Network Signal Check
        private void StartPeriodicNetworkSignalCheck()
        {
            // Stopping first keeps a repeated start event from leaving duplicate loops running.
            StopPeriodicCheckCoroutine();
            isActive = true;
            networkAvailabilityCheckCoroutine = StartCoroutine(CheckNetworkAvailabilityEnumerator());
            periodicCheckCoroutine = StartCoroutine(PeriodicCheckNetworkSignal());
        }

        private void StopPeriodicNetworkSignalCheck()
        {
            StopPeriodicCheckCoroutine();
            isActive = false;
            // Resetting to null lets the next start treat its first status change as the first
            // again.
            isFirstTime = null;
        }

        private void StopPeriodicCheckCoroutine()
        {
            if (periodicCheckCoroutine != null)
                StopCoroutine(periodicCheckCoroutine);

            if (networkAvailabilityCheckCoroutine != null)
                StopCoroutine(networkAvailabilityCheckCoroutine);
        }

        IEnumerator PeriodicCheckNetworkSignal()
        {
            while (isActive)
            {
                yield return CheckNetworkSignalEnumerator();
                // The wait comes after the check, so the first signal check runs at once on start
                // and then every checkInterval seconds (60 by default).
                yield return new WaitForSeconds(checkInterval);
            }
        }
        #endregion

        #region Report
        IEnumerator SendStatusReport()
        {
            NetworkGeneralStatus status = DetermineGeneralStatus();
            networkGeneralStatusReportEvent.Invoke(status);
            yield return null;
        }
        
        /// <summary>
        /// Example: internet true, speed true, ping false and isFirstTime false give WeakSignal,
        /// while the same inputs with isFirstTime true give Ok. A missing internet entry counts as
        /// not connected and overrides every other result.
        /// </summary>
        NetworkGeneralStatus DetermineGeneralStatus()
        {
            bool internetStatus = statusReport.TryGetValue(INTERNET_CONNECTION, out var result) && result.status;
            bool downloadSpeed = false;
            bool pingTime = false;

            if (statusReport.TryGetValue(DOWNLOAD_SPEED, out var resultDownload))
                downloadSpeed = resultDownload.status;

            if (statusReport.TryGetValue(PING_TIME, out var resultPingTime))
                pingTime = resultPingTime.status;

            if (!internetStatus) return NetworkGeneralStatus.NotConnected;

            var all = downloadSpeed && pingTime;
            return all || isFirstTime == true ? NetworkGeneralStatus.Ok : NetworkGeneralStatus.WeakSignal;
        }
        #endregion

        #region Checker
        IEnumerator CheckNetworkAvailabilityEnumerator()
        {
            // One WaitForSeconds instance is reused for every iteration.
            WaitForSeconds wait = new WaitForSeconds(networkAvailabilityCheckInterval);
            while (true)
            {
                yield return networkOnlineCheck.CheckInternetAvailability();
                yield return SendStatusReport();
                yield return wait;
            }
        }

        IEnumerator CheckNetworkSignalEnumerator()
        {
            // The online checker callbacks update isConnected. While it is false, no speed or ping
            // test runs and their earlier results stay in the report.
            if (!isConnected) yield break;

            yield return networkSpeedCheck.SpeedTestEnumerator(downloadTestSize, string.Empty);

            // If speed is low, timeout, should not proceed to check ping
            if (!statusReport.TryGetValue(DOWNLOAD_SPEED, out var speedResult) || !speedResult.status) yield break;
            
            // Ping runs only after a passing speed test. Its callback marks ping OK when the time
            // is below minPingTime, for example 80 ms against the default 100.
            yield return networkPingCheck.CheckPingEnumerator();
        }
        #endregion

        #region On Check Complete
        private void OnSpeedCheckComplete(SpeedTestResultData resultData)
        {
            // The comparison is strictly greater, so a speed exactly equal to the minimum counts
            // as failing.
            UpdateStatusReport(DOWNLOAD_SPEED, resultData.Speed > minDownloadSpeed);
        }

        private void OnOnlineCheckComplete(bool isConnected, NetworkReachability networkReachability)
        {
            this.isConnected = isConnected;
            UpdateStatusReport(INTERNET_CONNECTION, isConnected);
        }
        private void OnPingComplete(string host, string ip, float time, bool didTimeout)
        {
            UpdateStatusReport(PING_TIME, time < minPingTime);
        }
        #endregion

        #region Clean
        private void OnDestroy()
        {
            UnWireEventListeners();
            // Stopping also resets isActive and isFirstTime.
            StopPeriodicNetworkSignalCheck();
        }

        private void UnWireEventListeners()
        {
            networkOnlineCheck.OnlineStatusChangeEvent -= OnOnlineStatusChange;
            networkOnlineCheck.OnlineCheckCompleteEvent -= OnOnlineCheckComplete;
            networkSpeedCheck.TestCompleteEvent -= OnSpeedCheckComplete;
            networkPingCheck.PingCompleteEvent -= OnPingComplete;

            startNetworkPeriodicCheckEvent -= StartPeriodicNetworkSignalCheck;
            stopNetworkPeriodicCheckEvent -= StopPeriodicNetworkSignalCheck;
        }

        protected void OnApplicationQuit()
        {
            Dispose();
        }

        /// <summary>
        /// Runs only from OnApplicationQuit, not from OnDestroy. It releases the download worker
        /// task and the ping checker.
        /// </summary>
        private void Dispose()
        {
            networkSpeedCheck.DisposeWorker();
            networkPingCheck.Dispose();
        }
        #endregion
    }
}
