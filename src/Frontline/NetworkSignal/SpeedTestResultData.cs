using Crosstales.Common.Util;
using UnityEngine;


namespace Frontline.NetworkSignal
{
    public class SpeedTestResultData
    {
        /// <summary>URL to the file.</summary>
        public string Url;
        
        /// <summary>Size of the downloaded file.</summary>
        public long FileSize;

        /// <summary>Total download time in seconds.</summary>
        public double Duration;

        /// <summary>Speed in Mbit/s.</summary>
        public double Speed;

        /// <summary>
        /// Stores the values exactly as given, with no checks; Speed is not worked out from
        /// FileSize and Duration here.
        /// </summary>
        public SpeedTestResultData(string url, long filesize, double duration, double speed)
        {
            Url = url;
            FileSize = filesize;
            Duration = duration;
            Speed = speed;
        }
    }
}
