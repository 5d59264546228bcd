using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 037: the mobile microphone recorder (the microphone is the engine stand-in's, the test
/// writes what the device would hear).
/// </summary>
public class Part037MobileMicRecorderTests
{
    [Fact]
    public void MobileMicRecorder_HandsOnTheMicrophoneInFramesOfChunkTime_AsSixteenBitPcm()
    {
        Player.Reset();
        Player.MicrophoneDevices.Add("Built-in Microphone");
        Player.MicrophoneDevices.Add("Headset Microphone");
        var listener = new GameObject("Main Camera").AddComponent<AudioListener>();
        var recorder = new GameObject("Microphone").AddComponent<MobileMicRecorder>();
        var frames = new List<byte[]>();
        recorder.OnDataAvailable += frames.Add;

        recorder.StartRecording();
        Assert.Equal("Headset Microphone", recorder.DeviceName);
        Assert.True(Microphone.IsRecording("Headset Microphone"));
        Assert.NotNull(listener.GetComponent<AudioListnerExtender>());

        // The device hears a steady half-scale signal for the second the looping clip holds.
        recorder._workingClip.SetData(Enumerable.Repeat(0.5f, recorder._workingClip.samples).ToArray(), 0);
        Player.RunFrames(20);

        // A third of a second at 16 kHz: one 200 ms frame of 3200 samples, the rest waits.
        Assert.Single(frames);
        Assert.Equal(3200 * 2, frames[0].Length);
        Assert.Equal(16384, BitConverter.ToInt16(frames[0], 0));
        Assert.Equal(16384, BitConverter.ToInt16(frames[0], frames[0].Length - 2));

        recorder.StopRecording();
        Assert.False(Microphone.IsRecording("Headset Microphone"));
        Player.RunFrames(20);
        Assert.Single(frames);
    }
}
