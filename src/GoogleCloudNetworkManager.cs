/*
 * Produces AudioClips from text or SSML through the Google Cloud Text-to-Speech REST endpoint and
 * returns them as uPromise promises. SyntisizeVoice first asks CloudTTSManager whether a stored
 * file exists for the content and language. If one does, a coroutine reads that file's base64 text
 * and decodes it; otherwise ProcessVoice posts a JSON request and decodes the base64 audioContent
 * of the reply. GetVoiceLength builds on SyntisizeVoice to report a clip's length. Every coroutine
 * is started on this component, and Awake registers only the first instance in the static
 * Instance.
 */
using System.Collections;
using System.Collections.Generic;
using FrostweepGames.Plugins.GoogleCloud.TextToSpeech;
using FrostweepGames.Plugins.GoogleCloud.TextToSpeech.Enumerators;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;
using uPromise;

public class GoogleCloudNetworkManager : MonoBehaviour {
	public static GoogleCloudNetworkManager Instance;
	#region Events



	#endregion

	#region Methods

	/// <summary>
	/// A second instance only logs. It stays alive, but Instance keeps pointing at the first one.
	/// </summary>
	void Awake()
	{
		if (Instance)
		{
			Debug.Log("duplicate");
		}
		else
			Instance = this;
	}

	public IEnumerator ReturnLocal(Deferred<AudioClip> deferred, string identifier)
	{
		// StartCoroutine runs synchronously up to the first yield. This wait therefore keeps a
		// stored result from resolving before SyntisizeVoice has returned the promise, so stored
		// and network results both arrive later.
		yield return new WaitForEndOfFrame();
		deferred.Resolve(GetAudioClip(identifier));
	}

	public static AudioClip GetAudioClip(string identifier) {
		// The stored file holds base64 text, decoded here as 16-bit linear PCM, the same encoding
		// the network path requests.
		return GCTextToSpeech.Instance.GetAudioClipFromBase64(UnifiedIO.File.ReadText(identifier),AudioEncoding.LINEAR16);
	}

	public static bool CheckFileExsits(string content, MultiLanguage.Language language) {
		return CloudTTSManager.CheckFileExsits(content, language);
	}

	
	public static string GetFileIdentifier(string content, MultiLanguage.Language language) {
		return CloudTTSManager.GetFileIdentifier(content, language);
	}

	public Promise<AudioClip> SyntisizeVoice(string content, MultiLanguage.Language language, VoiceConfig voiceConfig, bool ssml = false, double pitch = 1, double speakingRate = 1, double sampleRateHertz = 16000) {
		Deferred<AudioClip> deferred = new Deferred<AudioClip>();
		string identifier = GetFileIdentifier(content, language);
		// Only content and language decide whether a stored file is used; voice, ssml, pitch,
		// speaking rate and sample rate play no part in that check.
		if (CheckFileExsits(content, language)) {
			StartCoroutine(ReturnLocal(deferred, identifier));
			return deferred.Promise;
		}
		SynthesisInput input = null;

		if (ssml) {
			input = new SynthesisInputSSML {
				ssml = content,
			};
		} else {
			input = new SynthesisInputText {
				text = content,
			};
		}
		
		// The request body asks for LINEAR16 audio at the given pitch, rate and sample rate with
		// no volume gain. It carries the text or SSML input, plus the language code, name and
		// gender from voiceConfig.
		string req = JsonConvert.SerializeObject(new PostSynthesizeRequest() {
			audioConfig = new AudioConfig() {
				audioEncoding = AudioEncoding.LINEAR16,
				pitch = pitch,
				sampleRateHertz = sampleRateHertz,
				speakingRate = speakingRate,
				volumeGainDb = 0
			},
			input = input,
			voice = new VoiceSelectionParams() {
				languageCode = voiceConfig.languageCode,
				name = voiceConfig.name,
				ssmlGender = voiceConfig.gender
			}
		});
		StartCoroutine(ProcessVoice(deferred, req,identifier));
		return deferred.Promise;
	}

	/// <summary>
	/// On a network or HTTP error the error is logged and the deferred is rejected with it.
	/// </summary>
	public IEnumerator ProcessVoice(Deferred<AudioClip> pro, string req, string identifier) {
		// The setting FRONTLINE_TTS_URL points the service at another host (this machine, for the
		// runs and tests here).
		string service = System.Environment.GetEnvironmentVariable("FRONTLINE_TTS_URL") ?? "https://texttospeech.googleapis.com";
		var _webRequest = new UnityWebRequest(service + "/v1/text:synthesize?key=YOUR_GOOGLE_CLOUD_API_KEY", UnityWebRequest.kHttpVerbPOST);
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(req);

		// With an empty body no upload handler is attached, and the POST goes out without content.
		if (!string.IsNullOrEmpty(req))
		{
			_webRequest.uploadHandler = new UploadHandlerRaw(bytes);
		}

		_webRequest.downloadHandler = new DownloadHandlerBuffer();

		_webRequest.SetRequestHeader("Content-Type", "application/json");

		// Suspends the coroutine until the request finishes or fails.
		yield return _webRequest.SendWebRequest();

		if (_webRequest.isNetworkError || _webRequest.isHttpError)
		{
			Debug.Log(_webRequest.error);
			pro.Reject(_webRequest.error);
		}
		else
		{
			// audioContent in the JSON reply is base64 audio, which the text-to-speech plugin
			// turns into a clip.
			var postSynthesizeResponse = JsonConvert.DeserializeObject<PostSynthesizeResponse>(_webRequest.downloadHandler.text);
			AudioClip output = GCTextToSpeech.Instance.GetAudioClipFromBase64(postSynthesizeResponse.audioContent,AudioEncoding.LINEAR16);
			pro.Resolve(output);
		}
	}

	public Promise<float> GetVoiceLength(string content, MultiLanguage.Language language, VoiceConfig voiceConfig, bool ssml = false, double pitch = 1, double speakingRate = 1, double sampleRateHertz = 16000) {
		Deferred<float> deferred = new Deferred<float>();
		string identifier = GetFileIdentifier(content, language);
		// This checks the file directly. On a miss the length comes from a full synthesis: it
		// resolves with the clip's length in seconds and passes any rejection on.
		if (UnifiedIO.File.Exists(identifier)) {
			StartCoroutine(ReturnLocalVoiceLength(deferred, identifier));
			return deferred.Promise;
		}
		SyntisizeVoice(content, language, voiceConfig, ssml, pitch, speakingRate, sampleRateHertz).Then(clip => {
			deferred.Resolve(clip.length);
		}).Fail(error => deferred.Reject(error));
		return deferred.Promise;
	}

	public IEnumerator ReturnLocalVoiceLength(Deferred<float> deferred, string identifier)
	{
		yield return new WaitForEndOfFrame();
		deferred.Resolve(AudioClipSerialized.LoadFromFile(identifier));
	}

	#endregion
}
