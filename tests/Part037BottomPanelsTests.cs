using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037: the bottom panels manager, which takes its panels under it a frame after it starts
/// (through the Functions helper's deferred call), the test doing the host's part.
/// </summary>
public class Part037BottomPanelsTests
{
    [Fact]
    public void CallInXFramesRunsAfterThatManyFrames()
    {
        Player.Reset();
        var manager = new GameObject("Bottom Panels", typeof(RectTransform));
        var panel = new GameObject("Parts List Panel", typeof(RectTransform)).GetComponent<RectTransform>();
        manager.SetActive(false);
        var bottomPanels = manager.AddComponent<BottomPanelsManager>();
        SetField(bottomPanels, "bottomPanels", new List<RectTransform> { panel });
        manager.SetActive(true);

        // Start asks Functions to move the panels one frame later.
        Player.Step();
        Assert.Null(panel.parent);

        Player.Step();
        Assert.Same(manager.transform, panel.parent);
    }
}
