/*
 * Turns text into speech on one shared AudioSource. SayText normalizes the text into lastText, and
 * Say rejects text shorter than two characters and sets Loading. It then loads a clip cached on
 * disk if one exists, and otherwise asks SpeechManager for one over REST; downloaded clips are
 * saved. Both routes end in OnReply, which assigns the clip and calls SetIsLoad, and that starts
 * playback when isTTSActive is true. Playback state is mirrored into procedureButtonsState,
 * isTTSPlaying and the onClipEnd event for the UI. Start must add the SpeechManager before
 * InitEvents subscribes to the scriptable variables, and OnDestroy removes the same handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using SELVEVIK_Battlehub.Dispatcher;
using FrostweepGames.Plugins.GoogleCloud.TextToSpeech;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using static MultiLanguage;
using SFB;
using TMPro;
using UnifiedIO;
using UnityEngine;
using UnityEngine.Events;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;
using Debug = UnityEngine.Debug;
using Path = System.IO.Path;

public class CloudTTSManager : MonoBehaviour
{
    /// <summary>
    /// Button states: Loading while a clip is being fetched, Ready once it is assigned, Play while
    /// it sounds, Stop after a pause or the end of the clip, and Null when there is no clip.
    /// Setting Null also clears AudioSource.clip.
    /// </summary>
    public enum TTSState
    {
        Loading,
        Ready,
        Play,
        Stop,
        Null,
    }

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isTTSActive = null;

    [SerializeField] private ScriptableVariable<TTSState> procedureButtonsState = null;

    [SerializeField] private ScriptableVariable<bool> isTTSPlaying = null;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen = null;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker onClipEnd = null;

    [SerializeField] private ScriptableEventListener<bool> onPlayTTSClicked = null;

    private Coroutine loadAsyncCoroutine = null;

    [SerializeField] private string SpeechServiceAPIKey = "";

    public List<VoiceConfig> VoiceConfigs;
    const int defaultRetries = 3;

    public AudioSource SystemAudio, AudioSource;

    private string lastText = "";
    public string lastDir = "";

    bool IsLoadingLocal = false;

    public bool IsSubsystemInteractable = false;


    private static CloudTTSManager _instance = null;


    /// <summary>
    /// Searches the scene again when the cached instance is destroyed or inactive, so callers can
    /// get null or a different component than before.
    /// </summary>
    public static CloudTTSManager Instance
    {
        get
        {
            if (!_instance || _instance.gameObject == null) _instance = FindObjectOfType<CloudTTSManager>();
            if (_instance == null) return null;
            if (!_instance.gameObject.activeInHierarchy) _instance = FindObjectOfType<CloudTTSManager>();
            return _instance;
        }
        set => _instance = value;
    }

    /// <summary>
    /// Awake only claims the singleton when none can be found; Start then overwrites it
    /// unconditionally with this component.
    /// </summary>
    void Awake()
    {
        if (Instance != null) return;
        Instance = this;
    }


    void Start()
    {
        Instance = this;
        AddSpeechManager();
        InitEvents();
    }

    private void InitEvents()
    {
        isTTSActive.OnValueChanged += OnTTSActiveChanged;
        isTTSActive.OnValueChanged += ToggleTTSSubSystem;
        isProcedureOpen.OnValueChanged += OnProcedureClosed;

        onPlayTTSClicked += SetAudioState;
    }


    void OnDestroy()
    {
        if (GoogleCloudNetworkManager.Instance) GoogleCloudNetworkManager.Instance.StopAllCoroutines();
        if (SpeechManager.Instance) SpeechManager.Instance.StopAllCoroutines();

        isTTSActive.OnValueChanged -= OnTTSActiveChanged;
        isTTSActive.OnValueChanged -= ToggleTTSSubSystem;
        isProcedureOpen.OnValueChanged -= OnProcedureClosed;

        onPlayTTSClicked -= SetAudioState;
    }

    public void SayFromTextChange(string text)
    {
        if (lastText == text) return;
        SayText(text, false);
    }

    public void SayText(TextMeshProUGUI textRef)
    {
        SayText(textRef.text, false);
    }


    /// <summary>
    /// Adds SpeechManager to this GameObject only when none exists, and hands it the key, the
    /// region, pitch 0 and the AudioSource that plays replies.
    /// </summary>
    void AddSpeechManager()
    {
        if (SpeechManager.Instance != null)
            return;

        SpeechManager manager = gameObject.AddComponent<SpeechManager>();
        manager.SpeechServiceAPIKey = SpeechServiceAPIKey;
        manager.SpeechServiceRegion = "westeurope";
        manager.VoicePitch = 0;
        manager.audioSource = AudioSource;
    }

    /// <summary>
    /// StopAllCoroutines cancels any pending local load, so an older request cannot overwrite the
    /// clip for the newer text. From here on lastText holds the parsed form that the cache key is
    /// built from.
    /// </summary>
    public void SayText(string textRef, bool autoPlay = false, Language language = Language.ENGLISH_US)
    {
        StopAllCoroutines();
        lastText = textRef.ParseText().ParseHtmlText();

        if (IsLoadingLocal && loadAsyncCoroutine != null)
        {
            StopCoroutine(loadAsyncCoroutine);
        }

        Say(lastText, language);
    }

    /// <summary>
    /// The cache check and the reply callback use the lastText field. A missing local clip (null
    /// from the loader) falls back to the cloud request.
    /// </summary>
    void Say(string text, Language language = Language.ENGLISH_US)
    {
        bool isShort = IsShortText(text);
        if (isShort) return;


        SetLoading();


        if (CheckFileExsits(lastText, language))
        {
            if (loadAsyncCoroutine != null)
            {
                StopCoroutine(loadAsyncCoroutine);
            }

            loadAsyncCoroutine = StartCoroutine(LoadClipLocally(lastText, language, clip =>
            {
                if (clip != null)
                {
                    OnReply(lastText, language, false).Invoke(clip);
                }
                else
                {
                    GetClipFromCloud(text, language);
                }
            }));
            return;
        }


        GetClipFromCloud(text, language);
    }

    /// <summary>
    /// Text of 0 or 1 characters, for example "A", cancels loading, clears lastText, stops audio
    /// and sets Null, and Say then returns without a request.
    /// </summary>
    bool IsShortText(string text)
    {
        if (text.Length >= 2) return false;

        if (loadAsyncCoroutine != null) StopCoroutine(loadAsyncCoroutine);

        lastText = "";
        StopTTS();
        SetProcedureButtonsState(TTSState.Null);
        return true;
    }

    void GetClipFromCloud(string text, Language language)
    {
        VoiceConfig voiceConfig = GetVoiceConfig(language);
        // Waits for up to defaultRetries (3) retries, and the reply goes through OnReply with save
        // on, so the next request for the same text is served from disk.
        SpeechManager.Instance.SpeakWithRESTAPI(lastText, voiceConfig, OnReply(lastText, language), defaultRetries);
    }

    /// <summary>
    /// Builds the reply callback around the given text and language. A null clip is still assigned
    /// and reaches SetIsLoad; SetAudioState then finds no clip and falls back to Null.
    /// </summary>
    Action<AudioClip> OnReply(string lastText, Language language, bool save = true) => clip =>
    {
        AudioSource.clip = clip;
        Debug.Log($"<color=#f93715>OnReply got an audioClip: {clip}</color>");
        if (save && clip != null)
            Functions.Create(clip).SaveToFile(GetFileIdentifier(lastText, language));

        SetIsLoad();
    };

    public VoiceConfig GetVoiceConfig(Language language)
    {
        return SupportedVoiceConfigs.GetConfig(language);
    }

    /// <summary>
    /// IsLoadingLocal lets SayText stop this coroutine mid-load. The frames yielded before and
    /// after loading spread the file read away from the frame that started it.
    /// </summary>
    IEnumerator LoadClipLocally(string text, Language language, System.Action<AudioClip> OnFinishLoading = null)
    {
        IsLoadingLocal = true;
        yield return null;

        var fileIdentifier = GoogleCloudNetworkManager.GetFileIdentifier(text, language);
        var clip = AudioClipSerialized.LoadFromFile(fileIdentifier);

        yield return null;
        IsLoadingLocal = false;

        OnFinishLoading?.Invoke(clip);
    }

    IEnumerator GetAudioCliploadAsync(string text, Language language, Action<AudioClip> returnAudioClip)
    {
        yield return null;

        string fileIdentifier = GetFileIdentifier(text, language);
        returnAudioClip?.Invoke(AudioClipSerialized.LoadFromFile(fileIdentifier));
    }

    /// <summary>
    /// For callers with their own AudioSource: the clip goes only to returnAudioClip, not to
    /// AudioSource, and a cloud result here is not saved to disk. Note that the cache check uses
    /// the raw text, not the parsed lastText.
    /// </summary>
    public void GetAudioClip(string text, Action<AudioClip> returnAudioClip, Language language = Language.ENGLISH_US)
    {
        if (text.Length < 2) return;

        lastText = text.ParseText().ParseHtmlText();
        SetLoading();

        if (CheckFileExsits(text, language))
        {
            StartCoroutine(GetAudioCliploadAsync(text, language, returnAudioClip));
            return;
        }


        var voiceConfig = GetVoiceConfig(language);

        // This path allows 5 retries instead of defaultRetries.
        SpeechManager.Instance.SpeakWithRESTAPI(text, voiceConfig, (clip) => { returnAudioClip?.Invoke(clip); },
            retries: 5);
    }

    public void SaveClip()
    {
        if (lastDir == "")
        {
            lastDir = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        }

        // An empty path means the dialog was cancelled, so nothing is written; lastDir starts at
        // the desktop when it is empty.
        StandaloneFileBrowser.SaveFilePanelAsync("Save WAV file", lastDir, "New Audio FIle", "wav", path =>
        {
            if (path != "") File.WriteBytes(path, WavUtility.FromAudioClip(AudioSource.clip));
        });
    }


    public static bool CheckFileExsits(string content, Language language)
    {
        string fileIdentifier = GetFileIdentifier(content, language);
        // A cache hit needs both the clip file and its "_data" companion, which
        // AudioClipSerialized loads together.
        return File.Exists(fileIdentifier) && File.Exists(fileIdentifier + "_data");
    }

    /// <summary>
    /// Example: "Hello world!" (12 chars, over 10) with character sum S and language key K gives
    /// K_Hello worl_S_12. Text of 10 characters or fewer is used whole. Characters invalid in file
    /// names then become '_'.
    /// </summary>
    public static string GetFileIdentifier(string content, Language language)
    {
        string langKey = LanguageToKey[language];
        int stringSum = content.GetStringSum();
        string substring = "";
        if (content.Length > 10)
            substring = $"{content[..10]}_" + stringSum;
        else
            substring = $"{content}_" + stringSum;
        string fileIdentifier = langKey + $"_{substring}" + $"_{content.Length}";

        foreach (char invalidFileNameChar in Path.GetInvalidFileNameChars()) fileIdentifier = fileIdentifier.Replace(invalidFileNameChar, '_');

        return fileIdentifier;
    }


    public void GetVoicelength(string text, UnityAction<float> lengthAction, Language language = Language.ENGLISH_US)
    {
        // Text too short to speak reports 0.01 seconds at once instead of querying the service.
        if (text.Length < 2)
        {
            lengthAction.Invoke(0.01f);
            return;
        }

        VoiceConfig voiceConfig = GetVoiceConfig(language);

        // The length arrives asynchronously through Then, so lengthAction runs later, not before
        // this method returns.
        GoogleCloudNetworkManager.Instance.GetVoiceLength(text, language, voiceConfig)
                                 .Then(clipLength => { lengthAction.Invoke(clipLength); });
    }

    /// <summary>
    /// Only a false value acts; true is ignored.
    /// </summary>
    void StopAudio(bool state)
    {
        if (!state) SetAudioState(false);
    }

    /// <summary>
    /// Play maps to playing; every other state pauses.
    /// </summary>
    void SetAudioState(TTSState state)
    {
        SetAudioState(state == TTSState.Play);
    }

    public void ClearAudio()
    {
        if (AudioSource && AudioSource.isPlaying)
            AudioSource.Stop();
        AudioSource.clip = null;
    }

    /// <summary>
    /// With no clip, sets Null and raises OnClipEnd, one frame later when Functions.instance
    /// exists. To play, starts the clip with OnClipEnd as its end callback, and Play is set a frame
    /// later. Otherwise pauses, sets Stop, and always clears isTTSPlaying and raises onClipEnd,
    /// even when nothing was playing.
    /// </summary>
    public void SetAudioState(bool askToPlay)
    {
        if (AudioSource.clip == null)
        {
            UnityEngine.Debug.Log("CloudTTSManager: No AudioSource.clip");
            if (Functions.instance != null)
                Functions.instance.CallInXFrames(() =>
                {
                    SetProcedureButtonsState(TTSState.Null);
                    OnClipEnd();
                }, 1);
            else
            {
                SetProcedureButtonsState(TTSState.Null);
                OnClipEnd();
            }

            return;
        }

        if (askToPlay)
        {
            // activation
            if (!AudioSource.isPlaying)
            {
                AudioSource.Play(this, null, OnClipEnd);

                if (Functions.instance != null)
                    Functions.instance.CallInXFrames(() => { SetProcedureButtonsState(TTSState.Play); }, 1);
                else SetProcedureButtonsState(TTSState.Play);
            }

            return;
        }

        if (AudioSource.isPlaying)
        {
            AudioSource.Pause();
            SetProcedureButtonsState(TTSState.Stop);
        }


        isTTSPlaying.Value = false;
        onClipEnd.Invoke();
    }

    /// <summary>
    /// Called when a clip ends or by hand. Only a Play state moves to Stop, so manual calls in
    /// Null, Loading or Stop leave the buttons as they are.
    /// </summary>
    public void OnClipEnd()
    {
        isTTSPlaying.Value = false;
        onClipEnd.Invoke();

        // If OnClipEnd() was called not automatically.
        if (procedureButtonsState.Value != TTSState.Play) return;

        if (Functions.instance != null)
            Functions.instance.CallInXFrames(() => { SetProcedureButtonsState(TTSState.Stop); }, 1);
        else SetProcedureButtonsState(TTSState.Stop);
    }

    void PlayTTS()
    {
        // Queued through the dispatcher rather than run inline; stopping GlobalAudioPlayer keeps
        // two voices from overlapping.
        Dispatcher.Current.BeginInvoke(() =>
        {
            SetAudioState(true);
            if (GlobalAudioPlayer.Instance && GlobalAudioPlayer.Instance.audioSource) GlobalAudioPlayer.Instance.audioSource.Stop();
        });
    }

    /// <summary>
    /// Pauses first to update state and events, then Stop rewinds the source so the next play
    /// starts from the beginning.
    /// </summary>
    void StopTTS()
    {
        SetAudioState(false);
        StopAudio();
    }


    void StopAudio()
    {
        if (AudioSource.isPlaying)
            AudioSource.Stop();
    }

    #region Toggles

    /// <summary>
    /// Records the wanted interactivity before acting. The stop branch ends in Null, which clears
    /// the current clip.
    /// </summary>
    void TogglePlayStopTTS(bool wantToPlay)
    {
        if (wantToPlay)
        {
            SetSubsystemInteraction(true);
            PlayTTS();
        }
        else
        {
            SetSubsystemInteraction(false);
            StopTTS();
            SetProcedureButtonsState(TTSState.Null);
        }
    }

    void OnProcedureClosed(bool isOpen)
    {
        if (!isOpen) DisableTTS();
    }


    /// <summary>
    /// Also drops lastText and cancels SpeechManager's outstanding request, so a late reply does
    /// not come in after closing.
    /// </summary>
    public void DisableTTS()
    {
        TogglePlayStopTTS(false);
        lastText = "";
        if (SpeechManager.Instance) SpeechManager.Instance.StopLastRequest();
    }

    /// <summary>
    /// Both this and ToggleTTSSubSystem(bool) listen to the same variable, and that one empties
    /// lastText; the text is taken before the delayed call, so it is still replayed.
    /// </summary>
    void OnTTSActiveChanged(bool isActive)
    {
        ApplicationConfig.UseTTSByDefault = isActive;
        TogglePlayStopTTS(isActive);

        if (isActive)
        {
            if (!string.IsNullOrEmpty(lastText))
            {
                string textToSay = lastText;
                Functions.instance.CallInXFrames(() => { SayText(textToSay, isActive); }, 1);
            }
        }
    }

    public void ToggleTTSSubSystem(bool enable)
    {
        lastText = "";
        TogglePlayStopTTS(enable);
    }

    public void ToggleTTSSubSystem()
    {
        isTTSActive.Value = !isTTSActive.Value;
    }

    void SetSubsystemInteraction(bool isEnable)
    {
        IsSubsystemInteractable = isEnable;
    }

    /// <summary>
    /// isTTSPlaying is written before the same-state check, so it stays in sync even when
    /// procedureButtonsState does not change.
    /// </summary>
    void SetProcedureButtonsState(TTSState newState)
    {
        isTTSPlaying.Value = newState == TTSState.Play; // Switch TTS button icon to play/stop

        if (procedureButtonsState.Value == newState)
            return; // If it's same behaviour don't switch 

        if (AudioSource && newState == TTSState.Null) AudioSource.clip = null;

        procedureButtonsState.Value = newState;
    }

    void SetLoading()
    {
        if (!isTTSActive.Value) return;
        SetProcedureButtonsState(TTSState.Loading);
    }

    /// <summary>
    /// Marks Ready, then plays if TTS is active. When it is inactive, the stop branch ends in Null,
    /// which clears the clip just assigned.
    /// </summary>
    void SetIsLoad()
    {
        SetProcedureButtonsState(TTSState.Ready);
        TogglePlayStopTTS(isTTSActive.Value);
    }

    #endregion


    /// <summary>
    /// Stops local-load coroutines so none resumes after the component is turned off.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }
}
