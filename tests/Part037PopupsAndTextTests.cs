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
    private static T Part<T>(string name) where T : Component => PopupDialog.instance.GetComponentsInChildren<T>(true).First(part => part.name == name);

    [Fact]
    public void ADialogShownWhileAnotherIsOpen_WaitsForItToClose_ThenTakesItsAnswer()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        PopupDialogManager.QeueItems.Clear();
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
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

        Assert.Equal(new[] { "Then <size=20px>wait</size>:<ol><li>1. Open</li><li>2. Close</li></ol><ul><li>\u2022 Gloves</li></ul>", "5" }, parsed);
    }
}
