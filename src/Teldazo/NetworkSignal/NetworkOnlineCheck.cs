using System;
using System.Collections;
using Crosstales.OnlineCheck;
using UnityEngine;

namespace Teldazo.NetworkSignal
{
    /// <summary>
    /// The online part of the signal check, over the OnlineCheck plug-in: each check asks the
    /// plug-in again, and its answers are handed on with the device's reachability.
    /// </summary>
    public class NetworkOnlineCheck
    {
        public event Action<bool> OnlineStatusChangeEvent;
        public event Action<bool, NetworkReachability> OnlineCheckCompleteEvent;

        public NetworkReachability NetworkReachability => Application.internetReachability;

        public void Init()
        {
            OnlineCheck.OnOnlineStatusChange += isConnected => OnlineStatusChangeEvent?.Invoke(isConnected);
            OnlineCheck.OnOnlineCheckComplete += isConnected => OnlineCheckCompleteEvent?.Invoke(isConnected, NetworkReachability);
        }

        public IEnumerator CheckInternetAvailability()
        {
            OnlineCheck.Refresh();
            yield return null;
        }
    }
}
