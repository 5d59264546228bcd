using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part037SzHost;

/// <summary>
/// Part 037's widgets as their prefabs set them up: a toggle's looks following its state and the
/// pointer (ToggleHelper), and a scroll view's up and down buttons shown while its content
/// overflows and scrolling while held (ScrollViewButtons).
/// </summary>
public class Part037WidgetsTests
{
    [Fact]
    public void AToggleShowsItsOnLookAndLabel_ItsHoverLook_AndItsOwnLookBackWhenOff()
    {
        Player.Reset();
        var helper = SceneObject<ToggleHelper>("Mute", toggle =>
        {
            toggle.gameObject.AddComponent<Toggle>();
            var text = TestHost.Child("Label", toggle.transform).AddComponent<TextMeshProUGUI>();
            text.text = "Mute";
            text.color = Color.black;
            TestHost.SetField(toggle, "text", text);
            var background = TestHost.Child("Background", toggle.transform).AddComponent<Image>();
            background.color = Color.white;
            TestHost.SetField(toggle, "bg", background);
            TestHost.SetField(toggle, "onText", "Unmute");
            toggle.onBgColor = Color.blue;
            toggle.onTextColor = Color.white;
            toggle.hoverSettings = new ToggleHelper.Settings { enabled = true, onBgColor = Color.gray };
            toggle.OnToggleOn = new UnityEngine.Events.UnityEvent();
            toggle.OnToggleOff = new UnityEngine.Events.UnityEvent();
        });
        var label = TestHost.Get<TextMeshProUGUI>(helper, "text");
        var background = TestHost.Get<Image>(helper, "bg");
        var states = new List<string>();
        helper.OnToggleOn.AddListener(() => states.Add("on"));
        helper.OnToggleOff.AddListener(() => states.Add("off"));
        Player.Step();
        Assert.Equal(("Mute", Color.white), (label.text, background.color));

        helper.GetComponent<Toggle>().isOn = true;
        Assert.Equal(("Unmute", Color.blue, Color.white), (label.text, background.color, label.color));
        helper.OnPointerEnter(null);
        Assert.Equal(Color.gray, background.color);
        helper.OnPointerExit(null);
        Assert.Equal(Color.blue, background.color);

        helper.SetIsOnWithoutNotify(false);
        Assert.Equal(("Mute", Color.white, Color.black), (label.text, background.color, label.color));
        Assert.Equal("on", states[states.Count - 3]);
        Assert.Equal("off", states[states.Count - 1]);
    }

    [Fact]
    public void TheScrollButtonsShowWhileTheListOverflows_AndScrollItWithinItsLengthWhileHeld()
    {
        Player.Reset();
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(800, 600);
        var view = TestHost.Child("Steps", canvas.transform).AddComponent<ScrollRect>();
        var viewRect = (RectTransform)view.transform;
        viewRect.sizeDelta = new Vector2(300, 500);
        view.content = (RectTransform)TestHost.Child("Content", view.transform).transform;
        view.content.sizeDelta = new Vector2(300, 400);
        var buttons = SceneObject<ScrollViewButtons>("Scroll Buttons", scroll =>
        {
            TestHost.SetField(scroll, "scrollRect", view);
            TestHost.SetField(scroll, "upBtn", TestHost.Child("Up", scroll.transform));
            TestHost.SetField(scroll, "downBtn", TestHost.Child("Down", scroll.transform));
            scroll.transform.Find("Up").gameObject.AddComponent<PointerListener>();
            scroll.transform.Find("Down").gameObject.AddComponent<PointerListener>();
            TestHost.SetField(scroll, "autoAttachPos", false);
        }, view.transform);
        GameObject down = buttons.transform.Find("Down").gameObject;
        Player.Step();
        Assert.False(buttons.IsOn);
        Assert.False(down.activeSelf);

        view.content.sizeDelta = new Vector2(300, 800);
        Player.Step();
        Assert.True(buttons.IsOn);
        Assert.True(down.activeSelf);

        down.GetComponent<PointerListener>().OnPointerDown();
        Player.RunFrames(10);
        float scrolled = view.content.anchoredPosition.y;
        Assert.True(scrolled > 0f && scrolled < 300f, "scrolled " + scrolled);
        Player.RunFrames(600);
        Assert.Equal(300f, view.content.anchoredPosition.y);
        down.GetComponent<PointerListener>().onPointerUp();
        buttons.transform.Find("Up").GetComponent<PointerListener>().OnPointerDown();
        Player.RunFrames(600);
        Assert.Equal(0f, view.content.anchoredPosition.y);
    }
}
