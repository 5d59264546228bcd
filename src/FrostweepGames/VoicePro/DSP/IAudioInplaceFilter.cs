/*
 * Declares a filter that is handed a short sample array to work on.
 */
namespace FrostweepGames.VoicePro.DSP
{
    public interface IAudioInplaceFilter
	{
		void Filter(short[] sampleData);

		string InstanceName { get; set; }
	}
}
