// Stand-in for Frostweep Games' Google Cloud Text-to-Speech plug-in
// (FrostweepGames.Plugins.GoogleCloud.TextToSpeech): GCTextToSpeech, its scene singleton, with the
// member the project calls: Base64 audio to an AudioClip. LINEAR16 (16-bit PCM, in a WAV file as the
// service sends it, or bare at 16 kHz mono) is decoded; MP3 and Ogg Opus have no decoder here.
using System;
using System.Text;
using FrostweepGames.Plugins.GoogleCloud.TextToSpeech.Enumerators;
using UnityEngine;

namespace FrostweepGames.Plugins.GoogleCloud.TextToSpeech
{
    public class GCTextToSpeech : MonoBehaviour
    {
        private static GCTextToSpeech _instance;

        /// <summary>The scene's instance; one is made when there is none.</summary>
        public static GCTextToSpeech Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<GCTextToSpeech>() ?? new GameObject("[Singleton]GCTextToSpeech").AddComponent<GCTextToSpeech>();
                }
                return _instance;
            }
        }

        /// <summary>The clip of the Base64 audio; null when it is empty or not LINEAR16.</summary>
        public AudioClip GetAudioClipFromBase64(string base64, AudioEncoding audioEncoding)
        {
            if (string.IsNullOrEmpty(base64))
            {
                return null;
            }
            if (audioEncoding != AudioEncoding.LINEAR16)
            {
                Debug.LogError("GCTextToSpeech: no decoder for " + audioEncoding);
                return null;
            }
            byte[] bytes = Convert.FromBase64String(base64);
            int channels = 1;
            int frequency = 16000;
            int offset = 0;
            int length = bytes.Length;
            if (bytes.Length >= 12 && Encoding.ASCII.GetString(bytes, 0, 4) == "RIFF" && Encoding.ASCII.GetString(bytes, 8, 4) == "WAVE")
            {
                length = 0;
                int chunk = 12;
                while (chunk + 8 <= bytes.Length)
                {
                    string id = Encoding.ASCII.GetString(bytes, chunk, 4);
                    int size = BitConverter.ToInt32(bytes, chunk + 4);
                    if (id == "fmt ")
                    {
                        channels = BitConverter.ToInt16(bytes, chunk + 10);
                        frequency = BitConverter.ToInt32(bytes, chunk + 12);
                    }
                    else if (id == "data")
                    {
                        offset = chunk + 8;
                        length = Math.Min(size, bytes.Length - offset);
                        break;
                    }
                    chunk += 8 + size + (size & 1);
                }
            }
            int samples = length / 2 / channels;
            if (samples == 0)
            {
                return null;
            }
            float[] data = new float[samples * channels];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = BitConverter.ToInt16(bytes, offset + i * 2) / 32768f;
            }
            AudioClip clip = AudioClip.Create("GCTextToSpeech", samples, channels, frequency, false);
            clip.SetData(data, 0);
            return clip;
        }
    }
}
