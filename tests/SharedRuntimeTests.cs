using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Region029tzHost;

/// <summary>
/// The runtime pieces every part calls: the Functions helper's deferred calls, through the
/// project's classes with the test doing the host's part.
/// </summary>
public class SharedRuntimeTests
{
    #region Functions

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

    #endregion
}
