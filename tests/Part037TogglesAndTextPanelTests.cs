using SELVEVIK.Tools;
using SELVEVIK.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037's tab toggles in a group (SELVEVIKButton) and a node's text panel that the user folds
/// down to its small height and opens out again (NodeTextPanel).
/// </summary>
public class Part037TogglesAndTextPanelTests
{
    private static SELVEVIKButton Tab(string name, Transform group, bool on)
    {
        GameObject tab = Child(name, group, false);
        var button = tab.AddComponent<SELVEVIKButton>();
        button.isToggle = true;
        button.awakeIsOnState = on;
        button.onToggleOn = new UnityEvent();
        button.onToggleOff = new UnityEvent();
        button.clicked = new UnityEvent();
        button.onHoverOn = new UnityEvent();
        button.onHoverOff = new UnityEvent();
        button.onStyle = new SELVEVIKButton.Style { ChangeText = true, Text = "Shown" };
        button.offStyle = new SELVEVIKButton.Style { ChangeText = true, Text = "Hidden" };
        button.textRef = Child("Text", tab.transform).AddComponent<TMPro.TextMeshProUGUI>();
        tab.SetActive(true);
        return button;
    }

    private static void Press(SELVEVIKButton button)
    {
        var pointer = new PointerEventData(null);
        button.OnPointerEnter(pointer);
        button.OnPointerDown(pointer);
        button.OnPointerUp(pointer);
        button.OnPointerExit(pointer);
    }

    [Fact]
    public void PressingATabTurnsItOnAndTheOthersOff_AndPressingItAgainKeepsItOn()
    {
        Player.Reset();
        var group = new GameObject("Tabs").AddComponent<ToggleGroup>();
        SELVEVIKButton parts = Tab("Parts", group.transform, true);
        SELVEVIKButton steps = Tab("Steps", group.transform, false);
        var heard = new System.Collections.Generic.List<bool>();
        steps.onValueChanged += heard.Add;
        Player.Step();

        Press(steps);
        Assert.True(steps.isOn);
        Assert.False(parts.isOn);
        Assert.Equal(("Shown", "Hidden"), (steps.textRef.text, parts.textRef.text));

        Press(steps);
        Assert.True(steps.isOn);
        Assert.Equal(new[] { true }, heard);
    }

    [Fact]
    public void TheTextPanelOpensAtItsLargeHeight_FoldsToItsSmallOne_AndOpensAgain()
    {
        Player.Reset();
        Part037SzHost.AppManagers();
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        GameObject panelObject = Child("Node Text Panel", canvas.transform, false);
        var text = Child("Text", panelObject.transform).AddComponent<LayoutElement>();
        text.preferredHeight = 400;
        var size = panelObject.AddComponent<CopyPreferedSize>();
        size.CopyFrom = (RectTransform)text.transform;
        panelObject.AddComponent<LayoutElement>();
        var panel = panelObject.AddComponent<NodeTextPanel>();
        panel.CopyPreferedSize = size;
        panel.MinSize = new Vector2(0, 100);
        panel.MaxSize = new Vector2(0, 300);
        var fold = Child("Fold", panelObject.transform).AddComponent<FrontlineButton>();
        fold.isToggle = true;
        SetField(panel, "togglePanelSizeButton", fold);
        panelObject.SetActive(true);
        Player.RunFrames(2);
        LayoutElement layout = panelObject.GetComponent<LayoutElement>();
        Assert.Equal(300, layout.minHeight);
        Assert.True(fold.isOn);

        fold.Click();
        Player.RunFrames(2);
        Assert.Equal(100, layout.minHeight);
        Assert.Equal(0, fold.transform.eulerAngles.z, 3);

        fold.Click();
        Player.RunFrames(2);
        Assert.Equal(300, layout.minHeight);
        Assert.Equal(180, fold.transform.eulerAngles.z, 3);
    }
}
