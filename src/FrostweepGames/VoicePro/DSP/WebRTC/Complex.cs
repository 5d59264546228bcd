/*
 * Pairs a real and an imaginary float in sequential order with 4-byte packing, which fixes its
 * layout for marshalling.
 */
using System.Runtime.InteropServices;

namespace FrostweepGames.VoicePro.DSP.WebRTC
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct Complex
    {
        public float re, im;
    }
}
