using System.Collections.Generic;
using Lean.Touch;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 021: LeanEventPinch turns the spread of the fingers on the screen into a clamped value and
/// raises OnPinchEvent with it. The test sets the component up as a scene would (a LeanTouch in the
/// scene, the limits and the event listener set in the inspector) and puts fingers down through the
/// Lean Touch stand-in.
/// </summary>
public class Part021LeanEventPinchTests
{
    [Fact]
    public void SpreadingTwoFingersRaisesTheValueUpToItsMaximum()
    {
        Player.Reset();
        new GameObject("LeanTouch").AddComponent<LeanTouch>();
        LeanEventPinch aPinch = new GameObject("Zoom").AddComponent<LeanEventPinch>();
        aPinch.MinValue = 0.5f;
        aPinch.MaxValue = 3f;
        aPinch.OnPinchEvent = new UnityEventFloat();
        List<float> aValues = new List<float>();
        aPinch.OnPinchEvent.AddListener(aValues.Add);

        LeanTouch.SetFinger(0, new Vector2(100, 100));
        Player.Step();
        Assert.Empty(aValues);

        LeanTouch.SetFinger(1, new Vector2(200, 100));
        Player.Step();
        LeanTouch.SetFinger(0, new Vector2(50, 100));
        LeanTouch.SetFinger(1, new Vector2(250, 100));
        Player.Step();
        LeanTouch.SetFinger(0, new Vector2(0, 100));
        LeanTouch.SetFinger(1, new Vector2(300, 100));
        Player.Step();
        LeanTouch.SetFinger(0, new Vector2(-100, 100));
        LeanTouch.SetFinger(1, new Vector2(400, 100));
        Player.Step();

        Assert.Equal(new[] { 1f, 2f, 2.5f, 3f }, aValues.ToArray(), new FloatComparer());
        Assert.Equal(3f, aPinch.Value, 4);
    }

    private sealed class FloatComparer : IEqualityComparer<float>
    {
        public bool Equals(float theX, float theY) => Mathf.Abs(theX - theY) < 1e-4f;

        public int GetHashCode(float theValue) => 0;
    }
}
