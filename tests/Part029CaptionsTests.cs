using System.Collections.Generic;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json;
using SELVEVIK.Data;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Part029TzSession;
using static TestHost;

/// <summary>
/// Part 029's live captions in a remote-support call: a peer's translated words, arriving as a call
/// message, become caption lines (the start's call turns them on and off).
/// </summary>
public class Part029CaptionsTests
{
    private sealed class CallScene
    {
        public TranslationController Captions;
        public ConferenceApp App;
        public Dictionary<string, ScriptableObject> Variables;
        public ScriptableEvent StartCall;

        public ScriptableVariable<bool> Var(string name) => (ScriptableVariable<bool>)Variables[name];

        public List<TranslationLineData> Lines =>
            ((ScriptableVariable<TranslationLinesHolderData>)Variables["currentTranslationLinesHolderData"]).Value.translationLines;
    }

    /// <summary>
    /// A call's scene: the call manager with its room (transcription token, region and languages),
    /// the conference app (connected, its media manager beside it), the AR support manager that
    /// reads the call's messages, and the captions controller with its assets, English chosen.
    /// </summary>
    private static CallScene BuildCall()
    {
        var scene = new CallScene();
        Global<Variable<string>>("Media Socket Server Url");
        GameObject call = new GameObject("Remote Support");
        call.SetActive(false);
        var calls = call.AddComponent<RemoteConnectionManager>();
        WireVariables(calls);
        WireEvents(calls);
        var media = call.AddComponent<RemoteSupportManager>();
        WireVariables(media);
        scene.App = call.AddComponent<ConferenceApp>();
        scene.App.RemoteSupportManagerRef = media;
        var support = call.AddComponent<SupportARManager>();
        WireVariables(support);
        WireEvents(support);
        support.CallManager = scene.App;

        GameObject captions = new GameObject("Captions");
        captions.SetActive(false);
        scene.Captions = captions.AddComponent<TranslationController>();
        // The hidden text that lays the words out in lines as wide as the captions panel's.
        var counter = Child<TextMeshProUGUI>("Lines Counter", captions.transform);
        counter.rectTransform.sizeDelta = new Vector2(600, 100);
        SetField(scene.Captions, "linesCounter", counter);
        scene.Variables = WireVariables(scene.Captions);
        scene.StartCall = (ScriptableEvent)WireEvents(scene.Captions)["startRemoteSupportCallEvent"];
        ((ScriptableVariable<int>)scene.Variables["selectedLanguage"]).Value = (int)MultiLanguage.Language.ENGLISH_US;
        ((ScriptableVariable<List<Participant>>)scene.Variables["participantsList"]).Value = new List<Participant>();

        call.SetActive(true);
        captions.SetActive(true);
        calls.ActiveCallRoom = new SupportRoomData("Pump room", "room-7", "", false, "")
        {
            TranscriptionToken = "speech-token",
            TranscriptionRegion = "westeurope",
            TranscriptionLanguages = "{\"English\":\"en-US\",\"German\":\"de-DE\"}"
        };
        scene.App.IsConnected = true;
        Player.RunFrames(2);
        return scene;
    }

    [Fact]
    public void APeersTranslatedWords_BecomeCaptionLinesInTheChosenLanguage()
    {
        using var session = new Part029TzSession();
        CallScene scene = BuildCall();
        Raise(scene.StartCall);
        Player.RunFrames(2);
        var words = new TranslationMessage
        {
            Translations = new Dictionary<string, string> { ["en-US"] = "The seal is cracked", ["de-DE"] = "Die Dichtung ist gerissen" },
            Sender = new ChatSender { id = "device-ben", Name = "Ben" }
        };

        scene.App.Call_CallEvent(new MessageEventArgs(new ConnectionId("sid-ben", 1), JsonConvert.SerializeObject(words), true));

        Assert.True(Player.RunUntil(() => scene.Lines?.Count == 1, 3000));
        TranslationLineData line = scene.Lines[0];
        Assert.Equal("The seal is cracked", line.translation);
        Assert.True(line.ShowUserIcon);
        Assert.True(line.userIconData.IsGuest);
        Assert.Equal("device-ben", line.userIconData.UserId);
        // A peer's captions switch them on here too.
        Assert.True(scene.Captions.isTranslationRequired);

        // Two captions arriving in one frame are both kept, in their order.
        foreach (string said in new[] { "The pump is off", "The valve is shut" })
        {
            words.Translations = new Dictionary<string, string> { ["en-US"] = said };
            scene.App.Call_CallEvent(new MessageEventArgs(new ConnectionId("sid-ben", 1), JsonConvert.SerializeObject(words), true));
        }
        Assert.True(Player.RunUntil(() => scene.Lines?.Count == 3, 3000));
        Assert.Equal(new List<string> { "The seal is cracked", "The pump is off", "The valve is shut" }, scene.Lines.ConvertAll(l => l.translation));
    }

    [Fact]
    public void ALongCaption_IsQueuedTwoLaidOutLinesAtATime_WithNoWordLost()
    {
        using var session = new Part029TzSession();
        CallScene scene = BuildCall();
        Raise(scene.StartCall);
        Player.RunFrames(2);
        string said = "Close the inlet valve first, then drain the pump housing completely before you take the old seal out of its seat";
        var words = new TranslationMessage
        {
            Translations = new Dictionary<string, string> { ["en-US"] = said },
            Sender = new ChatSender { id = "device-ben", Name = "Ben" }
        };

        scene.App.Call_CallEvent(new MessageEventArgs(new ConnectionId("sid-ben", 1), JsonConvert.SerializeObject(words), true));

        Assert.True(Player.RunUntil(() => scene.Lines?.Count > 1, 3000));
        Assert.Equal(2, scene.Lines.Count);
        Assert.Equal(said, scene.Lines[0].translation + " " + scene.Lines[1].translation);
        Assert.True(scene.Lines[0].ShowUserIcon);
        Assert.False(scene.Lines[1].ShowUserIcon);
    }
}
