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
/// Part 029: the procedure summary's way out of a procedure, closing it and leaving its pages.
/// </summary>
public class Part029ProcedureSummaryTests
{
    /// <summary>
    /// The summary panel at a procedure's end node, its buttons and assets as the scene holds them.
    /// </summary>
    private static (XRProcedureSummaryViewer viewer, FrontlineButton end, GameObject content, ScriptableBoolVariable visible, ScriptableBoolVariable digitalTwinOpen, ScriptableEvent closeProcedure) NewSummary()
    {
        var root = new GameObject("Procedure Summary");
        root.SetActive(false);
        var content = new GameObject("Content");
        content.transform.SetParent(root.transform);
        var viewer = root.AddComponent<XRProcedureSummaryViewer>();
        var end = new GameObject("End Procedure").AddComponent<FrontlineButton>();
        var visible = Asset<ScriptableBoolVariable>();
        var digitalTwinOpen = Asset<ScriptableBoolVariable>();
        SetField(viewer, "contentHolder", content);
        SetField(viewer, "restartProcedure", new GameObject("Restart Procedure").AddComponent<FrontlineButton>());
        SetField(viewer, "endProcedure", end);
        SetField(viewer, "isProcedureSummaryVisible", visible);
        SetField(viewer, "isDigitalTwinOpen", digitalTwinOpen);
        var events = WireEvents(viewer);
        root.SetActive(true);
        return (viewer, end, content, visible, digitalTwinOpen, (ScriptableEvent)events["closeProcedureEvent"]);
    }

    private static Page NewPage(PageGroup group, string name)
    {
        Page page = Asset<Page>();
        page.name = name;
        page.Group = group;
        return page;
    }

    [Fact]
    public void ProcedureSummary_EndClosesTheProcedureAndLeavesItsTwoInternalPages_OrOneDigitalTwinPage()
    {
        Player.Reset();
        Page lobby = NewPage(PageGroup.Internal, "Lobby");
        PagesService.SwitchPage(lobby);
        PagesService.SwitchPage(NewPage(PageGroup.Internal, "Procedure"));
        PagesService.SwitchPage(NewPage(PageGroup.Internal, "Summary"));
        var summary = NewSummary();
        int closed = 0;
        summary.closeProcedure.Event += () => closed++;

        summary.end.Click();

        Assert.Equal(1, closed);
        Assert.False(summary.visible.Value);
        Assert.False(summary.content.activeSelf);
        Assert.True(PagesService.GetActivePage(PageGroup.Internal).Select(page => page == lobby).Reduce(() => false));

        Page twin = NewPage(PageGroup.DigitalTwin, "Twin");
        PagesService.SwitchPage(twin);
        PagesService.SwitchPage(NewPage(PageGroup.DigitalTwin, "Twin Procedure"));
        PagesService.SwitchPage(NewPage(PageGroup.Internal, "Twin Summary"));
        summary.digitalTwinOpen.Value = true;

        summary.end.Click();

        Assert.Equal(2, closed);
        Assert.True(PagesService.GetActivePage(PageGroup.DigitalTwin).Select(page => page == twin).Reduce(() => false));
        Assert.True(PagesService.GetActivePage(PageGroup.Internal).Select(page => page.name == "Twin Summary").Reduce(() => false));
    }
}
