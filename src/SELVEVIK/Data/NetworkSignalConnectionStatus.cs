using System;
using Debug = UnityEngine.Debug;

namespace SELVEVIK.Data
{
    /// <summary>
    /// Wi-Fi signal state; IsConnected is a delegate that is read when it is called.
    /// </summary>
    [Serializable]
    public class NetworkSignalConnectionStatus
    {
        public int WifiBars;
        public Func<bool> IsConnected;

        /// <summary>
        /// Connection status - 3 bars / 15 dB good, 1 bar / 8 dB bad, 0 bar - no connection(infinity dB)
        /// </summary>
        public int MinimumWifiBars;
    }
}
