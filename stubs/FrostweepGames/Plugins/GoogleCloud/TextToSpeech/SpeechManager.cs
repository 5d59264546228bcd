// Stand-in for the Azure Cognitive Services text-to-speech SpeechManager component that the project
// drives with the plug-in's VoiceConfig (its AzureVoice): called members only. A request posts the
// text as SSML to the Speech service's REST endpoint of the region, asks for 16 kHz 16-bit mono WAV,
// and hands the decoded clip (null after the last failed try) to the callback.
using System;
using System.Collections;
using System.Security;
using System.Text;
using FrostweepGames.Plugins.GoogleCloud.TextToSpeech.Enumerators;
using UnityEngine;
using UnityEngine.Networking;

namespace FrostweepGames.Plugins.GoogleCloud.TextToSpeech
{
    public class SpeechManager : MonoBehaviour
    {
        public static SpeechManager Instance { get; private set; }

        public string SpeechServiceAPIKey = "";
        public string SpeechServiceRegion = "";
        public int VoicePitch;
        public AudioSource audioSource;

        private Coroutine lastRequest;
        private UnityWebRequest lastWebRequest;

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

        /// <summary>Speaks the text with the config's Azure voice; tries again up to retries times on an error.</summary>
        public void SpeakWithRESTAPI(string text, VoiceConfig voiceConfig, Action<AudioClip> onClip, int retries = 3)
        {
            lastRequest = StartCoroutine(Synthesize(text, voiceConfig, onClip, retries));
        }

        /// <summary>Drops the request in flight; its callback is not called.</summary>
        public void StopLastRequest()
        {
            if (lastRequest != null)
            {
                StopCoroutine(lastRequest);
                lastRequest = null;
            }
            lastWebRequest?.Abort();
            lastWebRequest = null;
        }

        IEnumerator Synthesize(string text, VoiceConfig voiceConfig, Action<AudioClip> onClip, int retries)
        {
            string pitch = (VoicePitch >= 0 ? "+" : "") + VoicePitch + "Hz";
            string ssml = "<speak version='1.0' xml:lang='" + voiceConfig.languageCode + "'><voice name='" + VoiceName(voiceConfig) + "'>"
                + "<prosody pitch='" + pitch + "'>" + SecurityElement.Escape(text) + "</prosody></voice></speak>";
            for (int attempt = 0; attempt <= retries; attempt++)
            {
                var request = new UnityWebRequest("https://" + SpeechServiceRegion + ".tts.speech.microsoft.com/cognitiveservices/v1", UnityWebRequest.kHttpVerbPOST);
                request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(ssml));
                request.downloadHandler = new DownloadHandlerBuffer();
                request.SetRequestHeader("Ocp-Apim-Subscription-Key", SpeechServiceAPIKey);
                request.SetRequestHeader("Content-Type", "application/ssml+xml");
                request.SetRequestHeader("X-Microsoft-OutputFormat", "riff-16khz-16bit-mono-pcm");
                lastWebRequest = request;
                yield return request.SendWebRequest();
                if (!request.isNetworkError && !request.isHttpError && request.downloadHandler.data != null)
                {
                    AudioClip clip = GCTextToSpeech.Instance.GetAudioClipFromBase64(Convert.ToBase64String(request.downloadHandler.data), AudioEncoding.LINEAR16);
                    lastRequest = null;
                    onClip?.Invoke(clip);
                    yield break;
                }
                Debug.LogWarning("SpeechManager: " + request.error);
            }
            lastRequest = null;
            onClip?.Invoke(null);
        }

        /// <summary>The service's voice name of the enum value: enUSJennyMultilingualNeural is en-US-JennyMultilingualNeural.</summary>
        static string VoiceName(VoiceConfig voiceConfig)
        {
            string name = voiceConfig.AzureVoice.ToString();
            return name.Substring(0, 2) + "-" + name.Substring(2, 2) + "-" + name.Substring(4);
        }
    }
}
