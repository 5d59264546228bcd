// Stand-in for Frostweep Games' Voice Pro plug-in (FrostweepGames.VoicePro.DSP.WebRTC): the WebRTC
// echo filter's default suppression mode, which the project sets before it creates an
// EchoCancellation. It holds the value.
namespace FrostweepGames.VoicePro.DSP.WebRTC
{
    public class WebRtcFilter
    {
        public static AecNlpMode DefaultMode = AecNlpMode.KAecNlpModerate;
    }
}
