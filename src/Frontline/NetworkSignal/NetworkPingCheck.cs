/*
 * Measures round-trip time to a host with Unity's Ping, run as a coroutine. CheckPingEnumerator
 * resolves the URL to an IP through NetworkHelper, polls the ping once per frame until it finishes
 * or the timeout passes, stores the result, raises the start and completion events, then destroys
 * the ping. A busy flag stops overlapping runs.
 */
using Crosstales.Common.Util;
using System;
using System.Collections;
using UnityEngine;

namespace Frontline.NetworkSignal
{
    public class NetworkPingCheck
    {
        #region Variables
        private string pingUrl;
        private int lastPingTimeMs;
        private Ping ping;
        #endregion
        #region Properties

        private bool IsBusy { get; set; }
        public float LastPingTime
        {
            get
            {
                return LastPingTimeMilliseconds / 1000f;
            }
        }

        private float timeout = 2f;

        private int LastPingTimeMilliseconds
        {
            get
            {
                return lastPingTimeMs;
            }

            set
            {
                // Negative values become 0, which is the value later read as a timeout.
                lastPingTimeMs = Mathf.Clamp(value, 0, 9999999);
            }
        }

        public float Timeout
        {
            get
            {
                return timeout;
            }

            set
            {
                // Keeps the timeout between 1 and 10 seconds, so 0.5 becomes 1.
                timeout = Mathf.Clamp(value, 1.0f, 10.0f);
            }
        }

        public delegate void PingCompleted (string host, string ip, float time, bool didTimeOut);              
        public event PingCompleted PingCompleteEvent;        
        public event Action PingStartEvent;
        #endregion

        public NetworkPingCheck(string url)
        {
            pingUrl = url;
        }
        #region Public Methods
        public void Dispose()
        {
            ping?.DestroyPing();
        }        

        public IEnumerator CheckPingEnumerator()
        {
            // A call made while a check is running ends at once and raises no events.
            if (IsBusy)
            {
                yield break;
            }
            
            PingStartEvent?.Invoke();
            LastPingTimeMilliseconds = 0;
            IsBusy = true;

            string hostIp = NetworkHelper.GetIP(pingUrl);            
            ping = new Ping(hostIp);
            float elapsed = 0.0f;

            do
            {
                yield return null;
                // Unscaled time keeps the timeout in real seconds even when Time.timeScale is
                // changed or zero.
                elapsed += Time.unscaledDeltaTime;
            }
            while (!ping.isDone && elapsed <= timeout);

            // If the timeout passed first, the time stays 0. For example, with a 2 s timeout and
            // 2.1 s elapsed, 0 is stored.
            if (elapsed < timeout)
            {
                LastPingTimeMilliseconds = ping.time;
            }            
            
            OnPingCompleted(pingUrl, hostIp, LastPingTimeMilliseconds);            
            IsBusy = false;
            // Destroys the ping only after its time has been read and reported.
            Dispose();
        }
        #endregion

        #region Event Propigation Methods
        private void OnPingCompleted(string host, string ip, float time)
        {
            // didTimeOut is true whenever the stored time is 0, and the time is passed in
            // milliseconds.
            PingCompleteEvent?.Invoke(host, ip, time, LastPingTimeMilliseconds == 0);
        }
        #endregion
    }
}
