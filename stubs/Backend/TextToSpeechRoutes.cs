// Stand-in for the cloud text-to-speech service (Google Cloud's v1/text:synthesize) that
// GoogleCloudNetworkManager posts to; the setting FRONTLINE_TTS_URL points the client here. It
// "speaks" the request's text (or SSML with its tags left out) as LINEAR16 WAV at the requested
// sample rate: a short tone for each word, at a pitch from the word's letters, with a pause after
// it, so a longer text or a slower speaking rate gives a longer clip. The API key is not checked.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal static class TextToSpeechRoutes
    {
        /// <summary>Seconds of tone and of pause for each word at speaking rate 1.</summary>
        private const double WordSeconds = 0.3, PauseSeconds = 0.1;

        public static void Map(BackendHost host)
        {
            host.Map("POST", "v1/text:synthesize", Synthesize, open: true);
        }

        private static Reply Synthesize(Call call)
        {
            JObject body = call.Object;
            string text = (string)body["input"]?["text"] ?? Regex.Replace((string)body["input"]?["ssml"] ?? "", "<[^>]*>", " ");
            string[] words = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return Reply.Error(400, "Input text is empty");
            }
            int rate = (int)((double?)body["audioConfig"]?["sampleRateHertz"] ?? 24000);
            double speakingRate = (double?)body["audioConfig"]?["speakingRate"] ?? 1;
            speakingRate = speakingRate > 0 ? speakingRate : 1;
            var samples = new MemoryStream();
            foreach (string word in words)
            {
                double pitch = 150 + word.Sum(letter => letter) % 200;
                int tone = (int)(rate * WordSeconds / speakingRate), pause = (int)(rate * PauseSeconds / speakingRate);
                for (int i = 0; i < tone + pause; i++)
                {
                    short value = i < tone ? (short)(8000 * Math.Sin(2 * Math.PI * pitch * i / rate)) : (short)0;
                    samples.Write(BitConverter.GetBytes(value), 0, 2);
                }
            }
            return Reply.Json(new JObject { ["audioContent"] = Convert.ToBase64String(Wav(samples.ToArray(), rate)) });
        }

        /// <summary>Mono 16-bit PCM in a RIFF/WAVE file.</summary>
        private static byte[] Wav(byte[] pcm, int rate)
        {
            var wav = new MemoryStream();
            var writer = new BinaryWriter(wav);
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            writer.Write(36 + pcm.Length);
            writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(rate);
            writer.Write(rate * 2);
            writer.Write((short)2);
            writer.Write((short)16);
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(pcm.Length);
            writer.Write(pcm);
            return wav.ToArray();
        }
    }
}
