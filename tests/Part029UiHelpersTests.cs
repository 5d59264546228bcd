using System.Collections.Generic;
using System.Linq;
using MaterialUI;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029, the UI helpers: the square adaptive grid, the animator controls, a list row that
/// reports whether its scroll view shows it, the layout width per platform and turn, and the
/// procedure menu's dropdown with its Close Procedure option.
/// </summary>
public class Part029UiHelpersTests
{
    [Fact]
    public void AdaptiveGrid_FiveTilesMakeASquareGridWithTheLastRowCentred()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        var grid = Widget<AdaptiveGrid>("Grid", canvas);
        ((RectTransform)grid.transform).sizeDelta = new Vector2(300, 200);
        grid.spacing = 0;
        var tiles = Enumerable.Range(0, 5).Select(i => Widget<RectTransform>("Tile " + i, grid.transform)).ToArray();

        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)grid.transform);

        // Three columns of 100; the two rows stretched over the three rows' height; the second
        // row's two tiles moved in by half a tile.
        Assert.Equal(new Vector2(100, 100), tiles[0].sizeDelta);
        Assert.Equal(tiles[0].anchoredPosition.x + 200, tiles[2].anchoredPosition.x, 3);
        Assert.Equal(tiles[0].anchoredPosition.x + 50, tiles[3].anchoredPosition.x, 3);
        Assert.Equal(tiles[0].anchoredPosition.y - 100, tiles[3].anchoredPosition.y, 3);

        // A hidden tile takes no cell: the five shown keep their places.
        Widget<RectTransform>("Hidden Tile", grid.transform).gameObject.SetActive(false);
        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)grid.transform);
        Assert.Equal(tiles[0].anchoredPosition.x + 50, tiles[3].anchoredPosition.x, 3);
    }

    [Fact]
    public void AnimatorControls_SetTheAnimatorsBoolsByNameAndById()
    {
        Player.Reset();
        GameObject door = new GameObject("Door", typeof(Animator));
        var controls = door.AddComponent<AnimatorControls>();
        Player.Step();
        Animator animator = door.GetComponent<Animator>();

        controls.SetBoolStateTrue("Open");
        Assert.True(animator.GetBool("Open"));
        controls.SetBoolStateFalse(Animator.StringToHash("Open"));
        Assert.False(animator.GetBool("Open"));
    }

    [Fact]
    public void CheckMaskListItem_ReportsEachChangeOfItsRowsSightInItsScrollView()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        var scroll = Widget<ScrollRect>("Scroll", canvas);
        scroll.viewport = Widget<RectTransform>("Viewport", scroll.transform);
        scroll.viewport.sizeDelta = new Vector2(200, 300);
        scroll.content = Widget<RectTransform>("Content", scroll.viewport);
        GameObject rowObject = Child("Row", scroll.content, false);
        ((RectTransform)rowObject.transform).sizeDelta = new Vector2(200, 40);
        var row = rowObject.AddComponent<CheckMaskListItem>();
        row.ContentHolder = scroll;
        row.IsVisableEvent = new UnityEventBool();
        var reports = new List<bool>();
        row.IsVisableEvent.AddListener(reports.Add);
        rowObject.SetActive(true);
        rowObject.transform.localPosition = new Vector3(0, -100, 0);
        // The row starts visible and stays inside the view: nothing changes, nothing is reported.
        Player.RunFrames(70);
        Assert.Empty(reports);
        Player.RunFrames(70);
        Assert.Empty(reports);

        scroll.content.localPosition = new Vector3(0, 400, 0);
        Player.RunFrames(70);
        Assert.Equal(new[] { false }, reports);

        scroll.content.localPosition = Vector3.zero;
        Player.RunFrames(70);
        Assert.Equal(new[] { false, true }, reports);
    }

    [Fact]
    public void CrossPlatformLayoutElement_TakesItsPlatformsWidthAndPassesOnTheTurns()
    {
        Player.Reset();
        Player.DeviceType = DeviceType.Desktop;
        Screen.orientation = ScreenOrientation.Portrait;
        var rotation = new GameObject("Rotate State Manager").AddComponent<RotateStateManager>();
        rotation.OnLandscapeMode = new UnityEngine.Events.UnityEvent();
        rotation.OnPortraitMode = new UnityEngine.Events.UnityEvent();
        Transform canvas = NewCanvas();
        var element = Widget<CrossPlatformLayoutElement>("Panel", canvas);
        element.LayoutElementRef = element.gameObject.AddComponent<LayoutElement>();
        element.UpdatePreferredWidth = true;
        element.MobilePreferredWidth = 320;
        element.StandalonePreferredWidth = 480;
        int landscape = 0;
        element.OnLandScape.AddListener(() => landscape++);
        Player.Step();
        Assert.Equal(480, element.LayoutElementRef.preferredWidth);

        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Player.Step();
        Assert.Equal(1, landscape);
    }

    [Fact]
    public void DropdownController_CloseProcedureRaisesItsEventAndHiddenOptionsComeBackInPlace()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        GameObject menuObject = Child("Procedure Menu", canvas, false);
        var dropdown = menuObject.AddComponent<MaterialDropdown>();
        dropdown.AddData(new OptionData("Restart"));
        dropdown.AddData(new OptionData("Settings"));
        var menu = menuObject.AddComponent<DropdownController>();
        Dictionary<string, ScriptableObject> assets = WireAssets(menu);
        int closed = 0;
        ((Frontline.ScriptableData.Events.ScriptableEvent)assets["closeProcedureEvent"]).Event += () => closed++;
        menuObject.SetActive(true);
        Assert.Equal(new[] { "Restart", "Settings", "Close Procedure" }, dropdown.optionDataList.options.Select(option => option.text));

        dropdown.Select(2);
        Assert.Equal(1, closed);

        menu.ShowOptionByName("Settings", false);
        menu.ShowOptionByName("Restart", false);
        menu.ShowOptionByName("Settings", true);
        menu.ShowOptionByName("Restart", true);
        Assert.Equal(new[] { "Restart", "Settings", "Close Procedure" }, dropdown.optionDataList.options.Select(option => option.text));
    }
}
