using System.Collections.Generic;
using SELVEVIK.VirtualRooms;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 037: the tracker that tells a shared room when an object moved.
/// </summary>
public class Part037VirtualObjectTrackerTests
{
    [Fact]
    public void TrackerTellsOnceWhenTheObjectMovedAndNotWhenItStayed()
    {
        Player.Reset();
        var part = new GameObject("Valve").transform;
        part.position = new Vector3(1, 2, 3);
        var changes = new List<Vector3>();
        VirtualObjectTracker tracker = VirtualObjectTracker.track(part, t => changes.Add(t.currTransform.position.getVector()));

        Assert.False(tracker.checkChange());

        part.position = new Vector3(1, 2.5f, 3);
        Assert.True(tracker.checkChange());
        Assert.False(tracker.checkChange());

        part.localScale = new Vector3(2, 2, 2);
        Assert.True(tracker.checkChange());

        Assert.Equal(new List<Vector3> { new Vector3(1, 2.5f, 3), new Vector3(1, 2.5f, 3) }, changes);
    }
}
