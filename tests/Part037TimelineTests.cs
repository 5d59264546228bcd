using System.Collections.Generic;
using SELVEVIK;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.StandIn;
using UnityEngine.Timeline;
using Xunit;

/// <summary>
/// Part 037: the timeline manager, playing an intro, looping the main animation until stopped and
/// then the part after.
/// </summary>
public class Part037TimelineTests
{
    /// <summary>A director with a timeline of one clip of the given length, as an animation's prefab holds it.</summary>
    private static PlayableDirector NewDirector(string name, double seconds, DirectorWrapMode wrapMode)
    {
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        timeline.CreateTrack<ActivationTrack>("Part").CreateDefaultClip().duration = seconds;
        var director = new GameObject(name).AddComponent<PlayableDirector>();
        director.playableAsset = timeline;
        director.extrapolationMode = wrapMode;
        return director;
    }

    [Fact]
    public void TimelinePlaysItsIntroThenLoopsTheMainAnimationUntilStoppedAtTheEndOfALoopThenThePartAfter()
    {
        Player.Reset();
        var steps = new List<string>();
        var manager = new GameObject("Timeline").AddComponent<TimelineManager>();
        PlayableDirector intro = NewDirector("Intro", 0.1, DirectorWrapMode.None);
        PlayableDirector main = NewDirector("Main", 0.25, DirectorWrapMode.Loop);
        PlayableDirector outro = NewDirector("Outro", 0.1, DirectorWrapMode.None);
        manager.BeforeMainLoopAnimations = new List<PlayableDirector> { intro };
        manager.MainLoopAnimation = main;
        manager.AfterMainLoopAnimations = new List<PlayableDirector> { outro };
        manager.OnTimelineStart = new UnityEvent();
        manager.OnMainLoopStart = new UnityEvent();
        manager.OnMainLoopEnd = new UnityEvent();
        manager.OnTimelineStart.AddListener(() => steps.Add("start"));
        manager.OnMainLoopStart.AddListener(() => steps.Add("main"));
        manager.OnMainLoopEnd.AddListener(() => steps.Add("end"));
        Player.Step();

        manager.StartTimeline();
        Assert.Equal(PlayState.Playing, intro.state);
        Assert.True(Player.RunUntil(() => main.state == PlayState.Playing, 3000));
        Assert.Equal(new List<string> { "start", "main" }, steps);

        // The main animation loops: after more than two of its lengths it is still on.
        Player.RunFrames(40);
        Assert.Equal(PlayState.Playing, main.state);
        Assert.Equal(PlayState.Paused, outro.state);

        manager.StopTimeline();
        Assert.Equal(PlayState.Playing, main.state);
        Assert.True(Player.RunUntil(() => steps.Count == 3, 3000));
        Assert.Equal("end", steps[2]);
        Assert.Equal(PlayState.Playing, outro.state);
        Assert.Equal(DirectorWrapMode.Loop, main.extrapolationMode);
    }
}
