/*
 * Extends IAudioFilter with a call that passes in speaker sample bytes.
 */
namespace FrostweepGames.VoicePro.DSP
{
    public interface IAudioTwoWayFilter : IAudioFilter
	{
		void RegisterFramePlayed(byte[] speakerSample);
	}
}
