// Stand-in for the Azure Speech SDK's conversation translator (Speech.Transcription); the project only
// holds a field of this type.
namespace Microsoft.CognitiveServices.Speech.Transcription
{
    public sealed class ConversationTranslator
    {
    }
}
