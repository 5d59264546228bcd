using System.Collections.Generic;
using System.Linq;
using SELVEVIK.RuntimeManagment;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037's popup dialogs (one at a time, the others waiting their turn) as the main menu loads
/// them, and the rich-text parser that turns a step's HTML into the text's rich text.
/// </summary>
public class Part037PopupsAndTextTests
{
    /// <summary>The main menu as the start loads it, its server the backend's stand-in.</summary>
    private static Backend.BackendHost LoadMainMenu()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        var backend = StartBackend();
        SELVEVIK.Static.ApplicationConfig.ServerEndPoint = backend.Address;
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        return backend;
    }

    private static T Part<T>(string name) where T : Component => PopupDialog.instance.GetComponentsInChildren<T>(true).First(part => part.name == name);

    [Fact]
    public void ADialogShownWhileAnotherIsOpen_WaitsForItToClose_ThenTakesItsAnswer()
    {
        PopupDialogManager.QeueItems.Clear();
        using var backend = LoadMainMenu();
        var answers = new List<string>();

        PopupDialogManager.Show("Test failed", "Close Digital Twin", (isOn, text) => answers.Add("close"), "Close procedure", isOn => answers.Add("cancel"));
        PopupDialogManager.Show("Name the note", "Save", (isOn, text) => answers.Add("saved " + text), null, null, null, "Note name");
        Assert.Equal("Test failed", Part<FrontlineText>("mainText").text);
        Assert.True(Part<FrontlineButton>("cancelBtn").gameObject.activeSelf);
        Assert.Single(PopupDialogManager.QeueItems);

        Part<FrontlineButton>("cancelBtn").Click();
        Player.RunFrames(30);
        Assert.Equal("Name the note", Part<FrontlineText>("mainText").text);
        Assert.False(Part<FrontlineButton>("cancelBtn").gameObject.activeSelf);
        Assert.True(Part<FrontlineInputField>("inputfield").gameObject.activeSelf);
        Part<FrontlineInputField>("inputfield").text = "Seal torn";
        Part<FrontlineButton>("okBtn").Click();
        Player.RunFrames(30);

        Assert.Equal(new[] { "cancel", "saved Seal torn" }, answers);
        Assert.False(PopupDialog.instance.gameObject.activeSelf);
        Assert.False(PopupDialogManager.IsPopupOpen);
    }

    /// <summary>
    /// A text whose HTML changes is parsed on the next frame: lists get their numbers and bullets,
    /// a pixel font size becomes a size tag, other tags go; a one-character text stays whole.
    /// </summary>
    [Fact]
    public void AStepsHtmlBecomesRichText_NumberedAndBulleted()
    {
        Player.Reset();
        var label = new GameObject("Step Text").AddComponent<TextMeshProUGUI>();
        var parser = label.gameObject.AddComponent<RichTextParser>();
        parser.CheckOnUpdate = true;
        parser.ReplacedText = new List<ReplacedText>();
        parser.OnTextChangedIsEmpty = new UnityEventString();
        var parsed = new List<string>();
        parser.OnTextChangedIsEmpty.AddListener(parsed.Add);

        label.text = "<p>Then <span style=\"font-size: 20px\">wait</span>:</p><ol><li>Open</li><li>Close</li></ol><ul><li>Gloves</li></ul>";
        Player.RunFrames(2);
        label.text = "5";
        Player.RunFrames(2);
        // A list nested in a numbered one leaves the outer numbering to go on after it.
        label.text = "<ol><li>Open</li><ul><li>Gloves</li></ul><li>Close</li></ol>";
        Player.RunFrames(2);

        Assert.Equal(new[] { "Then <size=20px>wait</size>:<ol><li>1. Open</li><li>2. Close</li></ol><ul><li>\u2022 Gloves</li></ul>", "5",
            "<ol><li>1. Open</li><ul><li>\u2022 Gloves</li></ul><li>2. Close</li></ol>" }, parsed);
    }

    /// <summary>
    /// The main menu's report panel: a subject and a description allow sending; a media file up to
    /// 10 MB is attached, a larger one refused; sending reports the issue and locks the form for
    /// 30 seconds.
    /// </summary>
    [Fact]
    public void AnIssueIsReportedWithItsMedia_ThenTheFormWaitsThirtySeconds()
    {
        using var backend = LoadMainMenu();
        string folder = Player.PersistentDataPath;
        var reported = new List<SELVEVIK.Data.IssueData>();
        Program.Asset<Frontline.ScriptableData.Events.ScriptableEvent<SELVEVIK.Data.IssueData>>("On Issue Reported").Event += reported.Add;
        var panel = Object.FindObjectOfType<ReportAnIssueController>();
        T Control<T>(string name) where T : Component => panel.GetComponentsInChildren<T>(true).First(part => part.name == name);
        string small = System.IO.Path.Combine(folder, "seal.png");
        System.IO.File.WriteAllBytes(small, new byte[2048]);
        string large = System.IO.Path.Combine(folder, "walkthrough.mp4");
        using (var file = System.IO.File.Create(large))
        {
            file.SetLength(10 * 1024 * 1024 + 1);
        }

        Program.Asset<Frontline.ScriptableData.ScriptableBoolVariable>("Is Report An Issue Panel Open").Value = true;
        Assert.True(Control<Transform>("contentHolder").gameObject.activeSelf);
        Control<FrontlineInputField>("subjectInputField").text = "Seal kit missing";
        Player.Step();
        Assert.False(Control<FrontlineButton>("sendReportButton").interactable);
        Control<FrontlineInputField>("descriptionInputField").text = "Step 2 names a kit that is not in the box.";
        Player.Step();
        Assert.True(Control<FrontlineButton>("sendReportButton").interactable);
        SFB.StandaloneFileBrowser.OpenPaths = new[] { large };
        Control<FrontlineButton>("attachMediaButton").Click();
        Assert.False(Control<FrontlineButton>("removeAttachedMediaButton").gameObject.activeSelf);
        SFB.StandaloneFileBrowser.OpenPaths = new[] { small };
        Control<FrontlineButton>("attachMediaButton").Click();
        Assert.Equal("Media attached: seal.png", Control<FrontlineButton>("attachMediaButton").textRef.text);

        Control<FrontlineButton>("sendReportButton").Click();
        var issue = Assert.Single(reported);
        Assert.Equal(("Seal kit missing", "Step 2 names a kit that is not in the box.", small), (issue.Subject, issue.Description, issue.Media));
        Assert.False(Control<Transform>("contentHolder").gameObject.activeSelf);
        Player.RunFrames(2);
        Assert.StartsWith("Send feedback (", Control<FrontlineButton>("sendReportButton").textRef.text);
        Assert.False(Control<FrontlineInputField>("subjectInputField").interactable);
        Player.RunFrames(60 * 29);
        Assert.False(Control<FrontlineInputField>("subjectInputField").interactable);
        Player.RunFrames(60 * 2);
        Assert.Equal("Send feedback", Control<FrontlineButton>("sendReportButton").textRef.text);
        Assert.True(Control<FrontlineInputField>("subjectInputField").interactable);
    }
}
