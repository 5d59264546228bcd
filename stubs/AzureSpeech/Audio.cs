// Stand-in for the Azure Speech SDK's audio input (Speech.Audio): where a recognizer would listen.
// There is no microphone here.
namespace Microsoft.CognitiveServices.Speech.Audio
{
    public sealed class AudioConfig
    {
        private AudioConfig()
        {
        }
    }
}
