/*
 * Shows live captions by taking translated transcriptions from the local speech-to-text service
 * and from messages relayed through SupportARManager. For each one it picks the text for the
 * selected language, splits it into chunks of two rendered lines and queues them. A coroutine
 * started by Init, when a remote support call begins, moves through the queue, writing it into the
 * shared TranslationLinesHolderData variable and notifying it. Turning captions on or off, mute
 * changes and token changes start, restart or update the service. Local results are also
 * serialized and sent to other participants. Start must run before any call event, since it
 * creates the service and subscribes the handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Frontline;
using Frontline.Data;
using TMPro;
using SELVEVIK.FunctionalPatterns;
using Microsoft.CognitiveServices.Speech.Transcription;
using Newtonsoft.Json;
using UnityEngine;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Utils;
using SELVEVIK.Tools;
using Language = MultiLanguage.Language;
using SELVEVIK.Static;

public class TranslationController : FrontlineUIController
{
    /// <summary>
    /// This component is used only to lay out incoming text so its TextMeshPro line breaks can be
    /// read; its width decides where captions split.
    /// </summary>
    [SerializeField] private TextMeshProUGUI linesCounter;
    private Viewer<TranslationLineData, NoEvents> translationLineViewer;
    /// <summary>
    /// Seconds a line stays shown after a scroll, added to
    /// TranslationLinesHolderData.scrollDuration in DequeueTranscriptions.
    /// </summary>
    private const float displayTime = 1.8f;
    /// <summary>
    /// This single holder is assigned to currentTranslationLinesHolderData in Start; UpdateDraw
    /// changes it in place and then notifies.
    /// </summary>
    private readonly TranslationLinesHolderData viewerData = new();


    /// <summary>
    /// Each entry is one chunk of up to two rendered lines; the head is the chunk currently shown.
    /// </summary>
    private readonly Queue<TranscriptionData> transcriptionsQueue = new();
    [SerializeField] private ScriptableVariable<int> selectedLanguage;
    [SerializeField] private ScriptableVariable<List<Participant>> participantsList;
    [SerializeField] private ScriptableVariable<TranslationLinesHolderData> currentTranslationLinesHolderData;
    [SerializeField] private ScriptableVariable<bool> isCaptionsOn;
    [SerializeField] private ScriptableVariable<bool> isSettingsPanelOpen;
    [SerializeField] private ScriptableVariable<bool> supportCaptions;

    private string TranscriptionToken = "";

    private string TranscriptionRegion = "";
    private Dictionary<string, String> TranscriptionLanguages;

    private ConversationTranslator conversationTranslator;

    /// <summary>
    /// This IETF tag picks the translation: as a full key for relayed messages, reduced to its
    /// two-letter code for local results.
    /// </summary>
    private string language = "en-US";

    /// <summary>
    /// GetLanguageByIndex searches this map by the enum's integer value, not by position, while
    /// OnLanguageChanged looks it up by tag.
    /// </summary>
    private readonly Dictionary<string, Language> languagesDictionary = new()
    {
        { "en-US", Language.ENGLISH_US },
        { "en-GB", Language.ENGLISH_GB },
        { "fr-FR", Language.FRENCH },
        { "it-IT", Language.ITALIAN },
        { "de-DE", Language.GERMAN },
        { "es-ES", Language.SPANISH_ES },
        { "es-MX", Language.SPANISH_MX },
        { "pt-PT", Language.PORTUGUESE_PT },
        { "pt-BR", Language.PORTUGUESE_BR },
        { "ja-JP", Language.JAPANESE },
        { "ko-KR", Language.KOREAN },
        { "zh-CN", Language.CHINESE_CN },
        { "zh-HK", Language.CHINESE_HK },
        { "ru-RU", Language.RUSSIAN },
        { "id-ID", Language.INDONESIAN },
    };

    private bool isFinishedSentence;
    /// <summary>
    /// Set by StartTranscription and by incoming messages, cleared by StopService and OnCallEnded;
    /// OnMicrophoneToggle does nothing while it is false.
    /// </summary>
    public bool isTranslationRequired = false;
    [SerializeField] private ScriptableEventListener startRemoteSupportCallEvent;
    [SerializeField] private ScriptableEventListener endRemoteSupportCallEvent;
    public ISpeechToTextService SpeechToTextService;

    private void Awake()
    {
        // Once a call room exists and the app is connected, captions are marked supported only if
        // the room has a non-empty transcription token.
        SetSupportCaptions();
    }

    void Start()
    {
        // Assigned before any handler is subscribed, so UpdateDraw always finds a holder.
        currentTranslationLinesHolderData.Value = viewerData;
        InitEvents();
        InitSpeechToTextService();
    }

    void InitEvents()
    {
        startRemoteSupportCallEvent += Init;
        endRemoteSupportCallEvent += OnCallEnded;
        RemoteConnectionInterface.OnMuteStateChangedEvent += OnMicrophoneToggle;
        SELVEVIK.Tools.Functions.instance.ExecuteByCondition(() => SupportARMeetingManager.HasInstance,
            () => SupportARMeetingManager.Instance.OnTranscriptionTokenChanged += OnTranscriptionTokenChanged);
        isCaptionsOn.OnValueChanged += OnCaptionsOpened;
    }

    private void OnDestroy()
    {
        if (RemoteSupportManager.Instance)
            RemoteSupportManager.Instance.OnCaptionsOpened -= StartTranscription;
        RemoteConnectionInterface.OnMuteStateChangedEvent -= OnMicrophoneToggle;
        if (SupportARManager.Instance)
            SupportARManager.Instance.OnTranslationMessageReceived -= OnTranslationMessageReceived;
        // The service is created in Start, so it is null here only if Start never ran.
        if (SpeechToTextService != null)
        {
            SpeechToTextService.StopService();
        }

        isCaptionsOn.OnValueChanged -= OnCaptionsOpened;
        startRemoteSupportCallEvent -= Init;
        endRemoteSupportCallEvent -= OnCallEnded;
    }

    private void SetSupportCaptions()
    {
        SELVEVIK.Tools.Functions.instance.ExecuteByCondition(() => RemoteConnectionManager.HasInstance && RemoteConnectionManager.Instance.ActiveCallRoom != null &&
                                              ConferenceApp.Instance && ConferenceApp.Instance.IsConnected, () =>
        {
            supportCaptions.Value =
                !string.IsNullOrEmpty(RemoteConnectionManager.Instance.ActiveCallRoom.TranscriptionToken);
        });
    }


    private void InitRemoteSupportManagerEvents()
    {
        SELVEVIK.Tools.Functions.instance.ExecuteByCondition(
            () => SupportARManager.Instance != null,
            () => SupportARManager.Instance.OnTranslationMessageReceived +=
                OnTranslationMessageReceived);
    }

    private void OnTranscriptionTokenChanged(string newToken)
    {
        // A repeated token is ignored. A new one is pushed to the service only while it is
        // running; otherwise it is kept for the next StartService call in JoinConversation.
        if (newToken == TranscriptionToken) return;
        Debug.Log("Transcription token changed");
        TranscriptionToken = newToken;
        if (SpeechToTextService != null && SpeechToTextService.IsServiceWorking())
        {
            SpeechToTextService.UpdateToken(newToken);
        }
    }

    void InitSpeechToTextService()
    {
        SpeechToTextService = new AzureSpeechToTextService();
        SpeechToTextService.AddTranslationsReceivedListener(OnTranslationTranscribed);
        SpeechToTextService.AddTranslationsReceivedListener(SendRecognizedTranslations);
        selectedLanguage.Connect(this, OnLanguageIndexChanged);
        SpeechToTextService.AddOnLanguageDetectedListener(OnLanguageChanged);
        SpeechToTextService.SetGetStateFunction(CalculateState);
    }

    void OnLanguageIndexChanged(int index)
    {
        // OnLanguageChanged runs only when the Option holds a tag.
        GetLanguageByIndex(index).Do(OnLanguageChanged);
    }

    private Option<string> GetLanguageByIndex(int index)
    {
        try
        {
            // FirstOrDefault returns a default pair instead of throwing when no enum value equals
            // the index.
            var language =
                languagesDictionary.FirstOrDefault(x => (int)x.Value == index);
            return language.Key;
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return Option.None;
        }
    }

    void Init()
    {
        Debug.Log("Init translation controller ");
        Debug.Log($"active call room : {RemoteConnectionManager.Instance.ActiveCallRoom}");

        if (this.gameObject == null)
            return;

        InitRemoteSupportManagerEvents();
        // Each room value replaces the stored one only when non-empty, so a token received earlier
        // through OnTranscriptionTokenChanged survives an empty room token.
        if (!RemoteConnectionManager.Instance.ActiveCallRoom.TranscriptionToken.IsNullOrEmpty())
        {
            TranscriptionToken = RemoteConnectionManager.Instance.ActiveCallRoom.TranscriptionToken;
        }

        if (!RemoteConnectionManager.Instance.ActiveCallRoom.TranscriptionRegion.IsNullOrEmpty())
        {
            TranscriptionRegion = RemoteConnectionManager.Instance.ActiveCallRoom.TranscriptionRegion;
        }

        if (!RemoteConnectionManager.Instance.ActiveCallRoom.TranscriptionLanguages.IsNullOrEmpty())
        {
            // The JSON object maps strings to strings. Its values become the target languages in
            // SendRecognizedTranslations, and the whole map is passed to the service and the
            // popup.
            TranscriptionLanguages =
                JsonConvert.DeserializeObject<Dictionary<string, string>>(RemoteConnectionManager.Instance
                    .ActiveCallRoom.TranscriptionLanguages);
        }

        // Falls back to an empty tag, for which OnTranslationTranscribed logs an error and drops
        // results.
        language = GetLanguageByIndex(selectedLanguage.Value).Reduce(() => String.Empty);

        // The loop runs until StopAllCoroutines in OnCallEnded.
        StartCoroutine(DequeueTranscriptions());
    }

    private void OnCallEnded()
    {
        isSettingsPanelOpen.OnValueChanged -= OpenLanguageSelectionPopupARHeadset;
        // Captions are cleared and drawn empty before the service stops, so no stale line stays on
        // screen after the call.
        ResetCaptions();
        SpeechToTextService.StopService();
        isTranslationRequired = false;
        StopAllCoroutines();
    }

    void OpenLanguageSelectionPopup()
    {
        // The popup closes either when a language is picked or when its close event fires.
        var captionsPanel =
            PopupWindowsManager.OpenPrefabViewerInPopupCanvas<CaptionsLanguagePanelViewer>(false);
        captionsPanel.GetEvents().OnLanguageChanged += OnLanguageChanged;
        captionsPanel.GetEvents().OnLanguageChanged += (language) => PopupWindowsManager.ClosePopup();
        captionsPanel.GetEvents().OnClose += PopupWindowsManager.ClosePopup;
        captionsPanel.Draw(new CaptionsLanguagePanelData()
        {
            defaultLanguage = this.language, Languages = this.TranscriptionLanguages,
            Convertor = (language) => languagesDictionary.GetValueOrDefault(this.language, Language.ENGLISH_US)
        });
    }

    void InitLanguageSelectionPopupARHeadset()
    {
        var captionsPanel = GetViewer<CaptionsLanguagePanelViewer>();
        captionsPanel.GetEvents().OnLanguageChanged += OnLanguageChanged;
        // Hides the panel once a language is picked.
        captionsPanel.GetEvents().OnLanguageChanged += (language) => captionsPanel.gameObject.SetActive(false);
    }

    void OpenLanguageSelectionPopupARHeadset(bool state)
    {
        // Nothing happens unless the settings panel is opening while captions are on.
        if (!state || !isCaptionsOn.Value) return;

        currentTranslationLinesHolderData.Value = viewerData;
    }

    private static string ParseLanguage(String inputLanguage)
    {
        // Lowercases the first subtag and maps "cn" to "zh", so "CN-HK" splits into ["CN","HK"],
        // becomes "cn", then "zh", and rejoins as "zh-HK".
        string[] strings = inputLanguage.Split('-');
        strings[0] = strings[0].ToLower();
        if (strings[0] == "cn") strings[0] = "zh";
        return String.Join("-", strings);
    }

    IEnumerator DequeueTranscriptions()
    {
        float counter = 0;
        while (true)
        {
            // With more than one chunk queued the display scrolls to the next one; the head is
            // dropped only after scrollDuration plus 1.8 seconds.
            if (transcriptionsQueue is {Count: > 1})
            {
                counter = 0;
                currentTranslationLinesHolderData.Value.needToIncrement = true;
                UpdateDraw();
                yield return new WaitForSeconds(TranslationLinesHolderData.scrollDuration 
                                                + displayTime);
                // The dequeue comes after the wait, so the head line stays in the list drawn by
                // UpdateDraw during the scroll animation; captions reset meanwhile leave none.
                transcriptionsQueue.TryDequeue(out _);
            }
            else if(transcriptionsQueue.Count > 0)
            {
                // While exactly one chunk remains, counter sums Time.deltaTime; when it reaches 10
                // the queue is cleared and drawn empty, and counter resets.
                if (counter < 10)
                {
                    counter += Time.deltaTime;
                    yield return null;
                }
                else
                {
                    currentTranslationLinesHolderData.Value.needToIncrement = false;
                    transcriptionsQueue.Clear();
                    UpdateDraw();
                    counter = 0;
                }
            }

            yield return null;
        }
    }

    private void UpdateDraw()
    {
        // The list is rebuilt from the whole queue on each call, so the head chunk is always
        // first.
        currentTranslationLinesHolderData.Value.translationLines =
            transcriptionsQueue.Select(x => x.LineData).ToList();
        currentTranslationLinesHolderData.Value.needToIncrement = false;
        currentTranslationLinesHolderData.Notify();
    }

    void ResetCaptions()
    {
        transcriptionsQueue.Clear();
        UpdateDraw();
    }

    private class TranscriptionData
    {
        public TranslationLineData LineData;
        public string transcriptionId;
    }

    void OnLanguageChanged(string inputLanguage)
    {
        this.language = inputLanguage;
        // Clears any language-recognition message before redrawing with the new language.
        currentTranslationLinesHolderData.Value.languageRecognitionMessage = string.Empty;
        UpdateDraw();
        SpeechToTextService.ChangeLanguage(language);
        // SetWithoutNotify keeps OnLanguageIndexChanged, which listens to selectedLanguage, from
        // calling back into this method. The tag must be a key of languagesDictionary for the
        // indexer to succeed.
        selectedLanguage.SetWithoutNotify((int)languagesDictionary[language]);
    }

    void OnCaptionsOpened(bool state)
    {
        if (state)
        {
            StartTranscription();
            return;
        }
        StopService();
    }

    void StartTranscription()
    {
        isTranslationRequired = true;
        // If the service is stopped and the app is not muted, JoinConversation starts it and sends
        // the announcement itself; otherwise only the announcement below is sent.
        if (!SpeechToTextService.IsServiceWorking() && !ConferenceApp.Instance.IsAppMute)
        {
            JoinConversation();
            return;
        }

        Participant participant = Participant.CopyFromUser(ApplicationConfig.ActiveUser);
        participant.DeviceID = ApplicationConfig.DeviceId;

        // An empty translation map announces this participant. A receiver runs
        // OnTranslationMessageReceived, which sets isTranslationRequired and may join before
        // returning on the empty map.
        SendRecognizedTranslations(participant, new Dictionary<string, string>());
    }


    public void JoinConversation()
    {
        // Applies the currently selected language before starting, so the service begins with it.
        OnLanguageIndexChanged(selectedLanguage.Value);
        SpeechToTextService.StartService(TranscriptionToken, TranscriptionRegion, TranscriptionLanguages);

        Participant participant = Participant.CopyFromUser(ApplicationConfig.ActiveUser);
        participant.DeviceID = ApplicationConfig.DeviceId;

        SendRecognizedTranslations(participant, new Dictionary<string, string>());
    }

    void OnMicrophoneToggle(bool isMute)
    {
        if (!isTranslationRequired)
            return;

        if (!SpeechToTextService.IsServiceWorking())
        {
            JoinConversation();
            return;
        }

        // On unmute, transcription is stopped and then started again through CallSequence;
        // StopService clears isTranslationRequired and StartTranscription sets it again.
        SpeechToTextService.UpdateState();
        if (!isMute)
        {
            SELVEVIK.Tools.Functions.instance.CallSequence(2,
                () => StopService(),
                () => StartTranscription());
        }
    }

    void StopService() 
    {
        isTranslationRequired = false;
        SpeechToTextService.StopService();
    }

    SpeechToTextState CalculateState()
    {
        // Off wins over muted: no app or no connection gives Off, a muted app gives Waiting, and
        // anything else gives Recording.
        if (ConferenceApp.Instance == null || !ConferenceApp.Instance.IsConnected)
            return SpeechToTextState.Off;
        if (ConferenceApp.Instance.IsAppMute)
            return SpeechToTextState.Waiting;
        return SpeechToTextState.Recording;
    }
    
    private void SendRecognizedTranslations(Participant participant, Dictionary<string, string> translations)
    {
        if (SupportARManager.Instance == null)
            return;

        // Target languages are the values of TranscriptionLanguages, or an empty list before any
        // are loaded.
        List<string> targetLanguages = TranscriptionLanguages == null ? new List<string>() : TranscriptionLanguages.Values.ToList();
        TranslationMessage translationMessage =
            new TranslationMessage(participant, translations, targetLanguages);
        SupportARManager.Instance.SendNewMessage(JsonConvert.SerializeObject(translationMessage));
    }

    private void OnTranslationMessageReceived(TranslationMessage translationMessage)
    {
        isTranslationRequired = true;
        if (!SpeechToTextService.IsServiceWorking() && !ConferenceApp.Instance.IsAppMute)
        {
            JoinConversation();
        }
        
        // The service is started before this check, so an empty announcement still brings this
        // device into transcription.
        if (translationMessage == null || translationMessage.Translations == null ||
            translationMessage.Translations.Count == 0)
            return;

       
    
        // The key is the full tag such as "en-US", unlike OnTranslationTranscribed, which uses the
        // two-letter code.
        string translation = translationMessage.Translations[language];
        // The sender is matched by DeviceID; an unknown sender gets a guest entry with a gray
        // background and no icon.
        var participant = participantsList.Value.Find((participant => participant.DeviceID == translationMessage.Sender.id));
        if (participant == null)
        {
            participant = new Participant
            {
                UserId = translationMessage.Sender.id,
                Name = translationMessage.Sender.Name,
                GuestName = translationMessage.Sender.Name,
                IsGuest = true,
                AvatarBackground = ColorUtility.ToHtmlStringRGB(Color.gray),
                UserIcon = "",
            };
        }

        var iconData = new UserIconData
        {
            Initials = participant.GetInitials(),
            BackgroundColor = Functions.GetColor(participant.AvatarBackground),
            IconUrl = participant.UserIcon,
            IsGuest = participant.IsGuest,
            UserId = participant.UserId
        };

        AddDataToQueue(translation, iconData);
    }
    
    private void OnTranslationTranscribed(Participant participant, Dictionary<string, string> translations)
    {
        Debug.Log("Translation transcribed");
        if (language == "")
        {
            Debug.LogError("language is empty");
            return;
        }

        // "de-DE" gives "de"; "zh-CN" and "zh-HK" both give "zh", which is then changed to
        // "zh-Hans".
        string languageKey = System.Globalization.CultureInfo.GetCultureInfoByIetfLanguageTag(language).TwoLetterISOLanguageName;
        if (languageKey == "zh")
        {
            languageKey = "zh-Hans";
        }
        
        if (translations.TryGetValue(languageKey, out string translation))
        {
            var iconData = new UserIconData()
            {
                Initials = participant.GetInitials(),
                BackgroundColor = Functions.GetColor(participant.AvatarBackground),
                IconUrl = participant.UserIcon,
                IsGuest = participant.IsGuest,
                UserId = participant.UserId
            };

            AddDataToQueue(translation, iconData);
            return;
        }
        
        Debug.LogError("Translation not found");
        Debug.LogError("languageKey: " + languageKey);
    }
    
    /// <summary>
    /// The text is laid out in the hidden linesCounter component one frame later, right before its
    /// lines are split, so captions that arrive in the same frame do not overwrite each other.
    /// </summary>
    private void AddDataToQueue(string translation, UserIconData userIconData)
    {
        Functions.Instance.CallInXFrames(() =>
            {
                linesCounter.text = translation;
                linesCounter.ForceMeshUpdate();
                AddAllLinesToQueue(userIconData);
            }
            , 1);
    }

    private void AddAllLinesToQueue(UserIconData userIconData)
    {
        // The first chunk shows the speaker's icon and later ones do not. The list is drawn
        // immediately only if fewer than 3 chunks are queued; otherwise DequeueTranscriptions
        // draws it. For example, text wrapping to 3 lines on an empty queue gives 2 chunks, so it
        // is drawn at once.
        List<string> lineTexts = GetLines(linesCounter);
        bool isFirstLine = true;
        foreach (var lineText in lineTexts)
        {
            var translationLineData = new TranslationLineData
            {
                translation = lineText,
                userIconData = userIconData,
                ShowUserIcon = isFirstLine
            };
            var transcriptionData = new TranscriptionData
            {
                LineData = translationLineData
            };
            transcriptionsQueue.Enqueue(transcriptionData);
            isFirstLine = false;
        }

        if (transcriptionsQueue.Count < 3)
        {
            UpdateDraw();
        }
    }

    private List<string> GetLines(TextMeshProUGUI textComponent)
    {
        var lineTexts = new List<string>();
        string text = textComponent.text;
        // Lines are taken in pairs joined by a space, so 5 rendered lines give chunks (0,1), (2,3)
        // and (4).
        for (int i = 0; i < textComponent.textInfo.lineCount; i+=2)
        {
            TMP_LineInfo lineInfo = textComponent.textInfo.lineInfo[i];
            // The length is clamped to the remaining text so Substring cannot run past the end.
            // lastCharacterIndex is inclusive; the space a wrapped line ends with is trimmed.
            int endIndex = Mathf.Min(lineInfo.lastCharacterIndex - lineInfo.firstCharacterIndex + 1, text.Length - lineInfo.firstCharacterIndex);
            string lineText = text.Substring(lineInfo.firstCharacterIndex, endIndex).TrimEnd();
            if (i + 1 < textComponent.textInfo.lineCount)
            {
                var nextLineInfo = textComponent.textInfo.lineInfo[i + 1];
                int _endIndex = Mathf.Min(nextLineInfo.lastCharacterIndex - nextLineInfo.firstCharacterIndex + 1, text.Length - nextLineInfo.firstCharacterIndex);
                lineText += " " + text.Substring(nextLineInfo.firstCharacterIndex, _endIndex).TrimEnd();
            }
            lineTexts.Add(lineText);
        }
        return lineTexts;
    }
}
