using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037's small UI widgets as a scene holds them: the side panel's opener, the pointer
/// listener, the rect sized from another, and the twin's procedure panel.
/// </summary>
public class Part037UiWidgetsTests
{
    [Fact]
    public void ThePanelOpenerSlidesItsPanelAwayAndBack_TurningItsIcon()
    {
        Player.Reset();
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        GameObject openerObject = Child("Opener", canvas.transform, false);
        var button = openerObject.AddComponent<Button>();
        var opener = openerObject.AddComponent<PanelOpener>();
        var panel = (RectTransform)Child("Panel", canvas.transform).transform;
        panel.sizeDelta = new Vector2(320, 600);
        SetField(opener, "panel", panel);
        SetField(opener, "icon", Child("Icon", openerObject.transform).AddComponent<Image>());
        opener.OnOpen = new UnityEvent();
        opener.OnClose = new UnityEvent();
        var heard = new List<string>();
        opener.OnOpen.AddListener(() => heard.Add("open"));
        opener.OnClose.AddListener(() => heard.Add("close"));
        openerObject.SetActive(true);
        Player.RunFrames(70);

        button.OnPointerClick(new PointerEventData(null));
        button.OnPointerClick(new PointerEventData(null));
        Player.RunFrames(30);
        Assert.Equal(-320, panel.anchoredPosition.x, 3);
        Assert.Equal(180, opener.transform.Find("Icon").eulerAngles.z, 3);
        button.OnPointerClick(new PointerEventData(null));
        Player.RunFrames(30);

        Assert.Equal(0, panel.anchoredPosition.x, 3);
        Assert.Equal(new[] { "close", "open" }, heard);
    }

    [Fact]
    public void APressedPointerIsReleasedWhenItsObjectGoesAway()
    {
        Player.Reset();
        var listener = new GameObject("Hold To Zoom").AddComponent<PointerListener>();
        var states = new List<bool>();
        listener.onPointerState += states.Add;

        ExecuteEvents.Execute(listener.gameObject, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
        listener.gameObject.SetActive(false);

        Assert.Equal(new[] { true, false }, states);
    }

    /// <summary>
    /// A rect that follows another grows with it and its active extras plus the margin; an inverse
    /// one gives back what the other took.
    /// </summary>
    [Fact]
    public void ARectFollowsTheSizeOfAnother_OrGivesBackWhatItTook()
    {
        Player.Reset();
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        var header = (RectTransform)Child("Header", canvas.transform).transform;
        var banner = (RectTransform)Child("Banner", canvas.transform).transform;
        header.sizeDelta = new Vector2(400, 100);
        banner.sizeDelta = new Vector2(400, 140);
        var background = Child("Background", canvas.transform, false).AddComponent<RectTransformModifier>();
        background.targetToCopy = header;
        background.extraTargetsToCopy = new List<RectTransform> { banner };
        background.matchHeight = true;
        background.marginHeight = 20;
        var body = Child("Body", canvas.transform, false).AddComponent<RectTransformModifier>();
        ((RectTransform)body.transform).sizeDelta = new Vector2(400, 500);
        body.targetToCopy = header;
        body.extraTargetsToCopy = new List<RectTransform>();
        body.matchHeight = true;
        body.inverse = true;
        body.targetOrigSize = new Vector2(400, 100);
        background.gameObject.SetActive(true);
        body.gameObject.SetActive(true);
        Player.Step();
        Assert.Equal(160, ((RectTransform)background.transform).sizeDelta.y);

        banner.gameObject.SetActive(false);
        header.sizeDelta = new Vector2(400, 150);
        Player.Step();

        Assert.Equal(170, ((RectTransform)background.transform).sizeDelta.y);
        Assert.Equal(450, ((RectTransform)body.transform).sizeDelta.y);
    }

    /// <summary>
    /// The twin's procedure panel: shown open with its opener when a procedure opens; the opener
    /// slides it away by its width and back.
    /// </summary>
    [Fact]
    public void TheProcedurePanelOpensWithTheProcedure_AndItsOpenerSlidesItAwayAndBack()
    {
        Player.Reset();
        Program.RegisterScenes();
        TestHost.NewThemeManager();
        UnityEngine.SceneManagement.SceneManager.LoadScene(Program.DigitalTwinViewerSceneName);
        Player.RunFrames(2);
        var panel = SceneRefs.instance.mainProcedurePanel;
        var opener = Get<FrontlineButton>(panel.GetComponent<ProcedurePanelFrontlineUIController>(), "panelOpenerToggle");
        Assert.False(opener.gameObject.activeSelf);

        Program.Asset<Frontline.ScriptableData.ScriptableBoolVariable>("isProcedureOpen").Value = true;
        Assert.True(opener.gameObject.activeSelf && opener.isOn);
        Assert.Equal(0, panel.anchoredPosition.x, 3);

        opener.Click();
        Player.RunFrames(60);
        Assert.Equal(-panel.sizeDelta.x, panel.anchoredPosition.x, 3);
        opener.Click();
        Player.RunFrames(60);
        Assert.Equal(0, panel.anchoredPosition.x, 3);
    }
}
