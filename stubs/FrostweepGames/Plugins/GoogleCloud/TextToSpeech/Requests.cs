// Stand-in for Frostweep Games' Google Cloud Text-to-Speech plug-in
// (FrostweepGames.Plugins.GoogleCloud.TextToSpeech): the request and response bodies of the
// Text-to-Speech REST API (v1 text:synthesize and voices), with the fields the project fills and reads.
using FrostweepGames.Plugins.GoogleCloud.TextToSpeech.Enumerators;

namespace FrostweepGames.Plugins.GoogleCloud.TextToSpeech
{
    /// <summary>The text to speak: plain text or SSML markup.</summary>
    public abstract class SynthesisInput
    {
    }

    public class SynthesisInputText : SynthesisInput
    {
        public string text;
    }

    public class SynthesisInputSSML : SynthesisInput
    {
        public string ssml;
    }

    public class AudioConfig
    {
        public AudioEncoding audioEncoding;
        public double pitch;
        public double sampleRateHertz;
        public double speakingRate;
        public double volumeGainDb;
    }

    public class VoiceSelectionParams
    {
        public string languageCode;
        public string name;
        public SsmlVoiceGender ssmlGender;
    }

    public class PostSynthesizeRequest
    {
        public AudioConfig audioConfig;
        public SynthesisInput input;
        public VoiceSelectionParams voice;
    }

    public class PostSynthesizeResponse
    {
        /// <summary>The audio, Base64-encoded.</summary>
        public string audioContent;
    }

    public class GetVoicesRequest
    {
    }

    public class GetVoicesResponse
    {
    }
}
