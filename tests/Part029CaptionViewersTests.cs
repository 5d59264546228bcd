using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029, captions in a call: the captions panel shows the latest translated lines (a new line
/// scrolls in, a language-recognition message takes their place), the captions language panel
/// passes on the language picked, and the cloud speech service (its stand-in translates nothing)
/// starts and stops as its token and state say.
/// </summary>
public class Part029CaptionViewersTests
{
    private static TranslationLineData Line(string text, string userId) =>
        new TranslationLineData { translation = text, userIconData = new UserIconData { UserId = userId, Initials = "AR" } };

    [Fact]
    public void CaptionsPanelViewer_ShowsTheLatestLinesWhileCaptionsAreOnAndScrollsANewOneIn()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        GameObject panelObject = Child("Captions", canvas, false);
        var panel = panelObject.AddComponent<CaptionsPanelViewer>();
        Dictionary<string, ScriptableObject> assets = Fill(panel);
        var lines = Enumerable.Range(0, 2).Select(i =>
        {
            var line = Widget<TranslationLineViewer>("Line " + i, panelObject.transform);
            Fill(line);
            return line;
        }).ToList();
        SetField(panel, "translationLineViewer", lines);
        var support = (Variable<bool>)assets["supportCaptions"];
        var captionsOn = (Variable<bool>)assets["isCaptionsOn"];
        var current = (Variable<TranslationLinesHolderData>)assets["currentTranslationLinesHolderData"];
        support.Value = true;
        panelObject.SetActive(true);
        GameObject holder = Get<GameObject>(panel, "panelHolder");
        Assert.False(holder.activeSelf);

        // Captions on before any line arrives.
        List<string> errors = CollectErrors();
        captionsOn.Value = true;
        Assert.True(holder.activeSelf);
        Assert.Empty(errors);

        current.Value = new TranslationLinesHolderData { translationLines = new List<TranslationLineData> { Line("Open the lid", "u-ana"), Line("Check the seal", "u-ben"), Line("dropped", "u-ana") } };
        string[] Shown() => lines.Where(line => line.gameObject.activeSelf).Select(line => Get<FrontlineText>(line, "translationText").text).ToArray();
        Assert.Equal(new[] { "Open the lid", "Check the seal" }, Shown());

        current.Value = new TranslationLinesHolderData { translationLines = new List<TranslationLineData> { Line("Check the seal", "u-ben") }, needToIncrement = true };
        var scrollbar = Get<Scrollbar>(panel, "scrollbar");
        Assert.Equal(1f, scrollbar.value);
        Player.RunFrames(20);
        Assert.Equal(0f, scrollbar.value);
        Assert.Equal(new[] { "Check the seal" }, Shown());

        current.Value = new TranslationLinesHolderData { languageRecognitionMessage = "Recognizing your language..." };
        var message = Get<FrontlineText>(panel, "languageRecognitionMessageText");
        Assert.True(message.gameObject.activeSelf);
        Assert.Equal("Recognizing your language...", message.text);

        captionsOn.Value = false;
        Assert.False(holder.activeSelf);
    }

    [Fact]
    public void CaptionsLanguagePanelViewer_ThePickedLanguageIsPassedOn()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        GameObject panelObject = Child("Captions Language", canvas, false);
        var panel = panelObject.AddComponent<CaptionsLanguagePanelViewer>();
        var dropdown = Widget<LanguageDropdownFlagController>("Language", panelObject.transform);
        SetField(panel, "languageDropdown", dropdown);
        SetField(panel, "closeButton", Widget<FrontlineButton>("Close", panelObject.transform));
        panelObject.SetActive(true);
        Player.Step();
        var picked = new List<string>();
        int closed = 0;
        panel.GetEvents().OnLanguageChanged += picked.Add;
        panel.GetEvents().OnClose += () => closed++;

        panel.Draw(new CaptionsLanguagePanelData
        {
            defaultLanguage = "en-US",
            Languages = new Dictionary<string, string> { ["English"] = "en-US", ["Deutsch"] = "de-DE" },
            Convertor = tag => tag == "de-DE" ? MultiLanguage.Language.GERMAN : MultiLanguage.Language.ENGLISH_US
        });
        TMP_Dropdown options = dropdown.GetComponent<TMP_Dropdown>();
        Assert.Equal(new[] { "English", "Deutsch" }, options.options.Select(option => option.text));

        options.value = 1;
        Get<FrontlineButton>(panel, "closeButton").Click();

        Assert.Equal(new[] { "de-DE" }, picked);
        Assert.Equal(1, closed);
    }

    [Fact]
    public void AzureSpeechToTextService_RunsOnlyWithATokenRegionAndLanguagesAndStopsOnRequest()
    {
        Player.Reset();
        var service = new AzureSpeechToTextService();
        var languages = new Dictionary<string, string> { ["en"] = "en-US", ["de"] = "de-DE" };
        service.SetGetStateFunction(() => SpeechToTextState.Recording);

        service.StartService("", "westeurope", languages);
        Assert.False(service.IsServiceWorking());
        service.StartService("speech-token", "westeurope", new Dictionary<string, string>());
        Assert.False(service.IsServiceWorking());

        service.ChangeLanguage("en-US");
        service.StartService("speech-token", "westeurope", languages);
        Assert.True(service.IsServiceWorking());
        service.UpdateToken("next-token");
        Assert.True(service.IsServiceWorking());

        service.StopService();
        Assert.False(service.IsServiceWorking());
    }
}
