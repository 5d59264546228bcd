using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Part 037: the animator controls that set an animator's bool from a toggle.
/// </summary>
public class Part037AnimatorControlsTests
{
    [Fact]
    public void AnimatorControlsSetTheBoolFromTheToggleAndReplayItWhenShownAgain()
    {
        Player.Reset();
        var host = new GameObject("Side Menu Toggle");
        var toggle = host.AddComponent<Toggle>();
        var animator = host.AddComponent<Animator>();
        var controls = host.AddComponent<SELVEVIK.Tools.AnimatorControls>();
        Player.Step();

        toggle.isOn = true;
        controls.SetBoolStateToggle("Open");
        Assert.True(animator.GetBool("Open"));

        host.SetActive(false);
        controls.SetBoolStateToggle("Expanded");
        animator.SetBool("Expanded", false);
        host.SetActive(true);
        Assert.True(animator.GetBool("Expanded"));
    }
}
