// Stand-in for LiveSwitch's libvpx settings: the encoder's codec configuration and the error it raises.
using System;

namespace FM.LiveSwitch.Vpx
{
    public enum EndUsageMode
    {
        Vbr,
        Cbr,
        CQ,
        Q
    }

    public sealed class EncoderConfig
    {
        public EndUsageMode EndUsageMode { get; set; } = EndUsageMode.Cbr;

        /// <summary>Bits per colour sample.</summary>
        public int? BitDepth { get; set; } = 8;
    }

    public class VpxException : Exception
    {
        public VpxException(string message)
            : base(message)
        {
        }
    }
}
