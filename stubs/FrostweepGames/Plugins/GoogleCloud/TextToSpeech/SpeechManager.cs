// Stand-in for the Azure Cognitive Services text-to-speech SpeechManager component that the project
// drives with the plug-in's VoiceConfig: called members only. No speech service is called: a request
// answers on the next frame with a silent 16 kHz mono clip as long as the text takes to say (0.4 s a
// word), named for the config's voice.
using System;
using System.Collections;
using UnityEngine;

namespace FrostweepGames.Plugins.GoogleCloud.TextToSpeech
{
    public class SpeechManager : MonoBehaviour
    {
        private const int Frequency = 16000;
        private const float SecondsPerWord = 0.4f;

        public static SpeechManager Instance { get; private set; }

        public string SpeechServiceAPIKey = "";
        public string SpeechServiceRegion = "";
        public int VoicePitch;
        public AudioSource audioSource;

        private Coroutine lastRequest;

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>Speaks the text with the config's Azure voice; the clip goes to onClip.</summary>
        public void SpeakWithRESTAPI(string text, VoiceConfig voiceConfig, Action<AudioClip> onClip, int retries = 3)
        {
            lastRequest = StartCoroutine(Synthesize(text, voiceConfig, onClip));
        }

        /// <summary>Drops the request in flight; its callback is not called.</summary>
        public void StopLastRequest()
        {
            if (lastRequest != null)
            {
                StopCoroutine(lastRequest);
                lastRequest = null;
            }
        }

        IEnumerator Synthesize(string text, VoiceConfig voiceConfig, Action<AudioClip> onClip)
        {
            yield return null;
            int words = Math.Max(1, text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length);
            AudioClip clip = AudioClip.Create(voiceConfig.AzureVoice.ToString(), (int)(words * SecondsPerWord * Frequency), 1, Frequency, false);
            lastRequest = null;
            onClip?.Invoke(clip);
        }
    }
}
