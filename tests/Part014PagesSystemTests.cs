using Frontline.PagesSystem;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 014: PagesService (the "Settings" asset from Resources) switches pages and walks back
/// through each group's history, raising the switch-page event that PageVisibilityViewer shows
/// and hides its content on. The test builds the scene: one viewer per page, both listening to the
/// same event asset as the service.
/// </summary>
public class Part014PagesSystemTests
{
    #region Scene the host builds

    private static Page NewPage(PageGroup group)
    {
        Page page = ScriptableObject.CreateInstance<Page>();
        page.Group = group;
        return page;
    }

    /// <summary>A viewer with its content hidden, as laid out in the scene, showing one page.</summary>
    private static GameObject NewViewer(Page page, ScriptablePageChangedEvent switchPageEvent)
    {
        GameObject root = new GameObject(page.name + " View");
        root.SetActive(false);
        GameObject content = new GameObject("Content");
        content.transform.SetParent(root.transform);
        content.SetActive(false);

        PageVisibilityViewer viewer = root.AddComponent<PageVisibilityViewer>();
        SetField(viewer, "myPages", new System.Collections.Generic.List<Page> { page });
        SetField(viewer, "content", content.transform);
        SetField(viewer, "switchPageEvent", new ScriptableEventListener<SwitchPageData>(switchPageEvent));
        root.SetActive(true);
        return content;
    }

    #endregion

    [Fact]
    public void SwitchingShowsThePageAndGoingBackShowsTheOneBefore()
    {
        Player.Reset();
        var switchPageEvent = Resources.Load<ScriptablePageChangedEvent>("Scriptable Data/Switch Page Event");
        Page home = NewPage(PageGroup.MainMenu);
        Page settings = NewPage(PageGroup.MainMenu);
        GameObject homeContent = NewViewer(home, switchPageEvent);
        GameObject settingsContent = NewViewer(settings, switchPageEvent);

        PagesService.SwitchPage(home);
        Assert.True(homeContent.activeSelf);
        Assert.True(Player.RunUntil(() => homeContent.GetComponent<CanvasGroup>().alpha == 1f, 3000));

        PagesService.SwitchPage(settings);
        Assert.False(homeContent.activeSelf);
        Assert.True(settingsContent.activeSelf);
        Assert.True(PagesService.IsActivePage(settings));

        PagesService.GoBack(PageGroup.MainMenu);
        Assert.True(homeContent.activeSelf);
        Assert.False(settingsContent.activeSelf);
        Assert.True(PagesService.GetActivePage(PageGroup.MainMenu).Select(p => p == home).Reduce(() => false));
    }

    [Fact]
    public void RepeatedSwitchKeepsNoHistoryAndGroupsKeepTheirOwn()
    {
        Player.Reset();
        var switchPageEvent = Resources.Load<ScriptablePageChangedEvent>("Scriptable Data/Switch Page Event");
        int raised = 0;
        switchPageEvent.Event += _ => raised++;
        Page home = NewPage(PageGroup.MainMenu);
        Page settings = NewPage(PageGroup.MainMenu);
        Page twin = NewPage(PageGroup.DigitalTwin);
        GameObject homeContent = NewViewer(home, switchPageEvent);

        // Nothing visited yet: going back does nothing, and no page is active.
        PagesService.GoBack();
        Assert.Equal(0, raised);
        Assert.False(PagesService.IsActivePage(home));

        // Switching to the page already shown raises nothing and records no history.
        PagesService.SwitchPage(home);
        PagesService.SwitchPage(home);
        Assert.Equal(1, raised);
        Assert.True(homeContent.activeSelf);

        // A switch in another group leaves the main menu's view and page alone.
        PagesService.SwitchPage(twin);
        Assert.True(homeContent.activeSelf);
        Assert.True(PagesService.IsActivePage(home));

        PagesService.SwitchPage(settings);
        Assert.False(homeContent.activeSelf);
        PagesService.GoBack(PageGroup.MainMenu);
        Assert.True(PagesService.IsActivePage(home));
        Assert.True(homeContent.activeSelf);
        Assert.True(PagesService.IsActivePage(twin));

        // The history held home once: one more step back changes nothing.
        int before = raised;
        PagesService.GoBack(PageGroup.MainMenu);
        Assert.Equal(before, raised);
        Assert.True(PagesService.IsActivePage(home));
    }
}
