/*
 * Starts a StandaloneMicRecorder at 16000 Hz on DeviceId when the scene starts. PlayAudio stops
 * it, wraps RecordedBuffer in a mono 16000 Hz clip and plays that clip through TestSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MicTest : MonoBehaviour
{
    public int DeviceId = 1;
    private StandaloneMicRecorder micRecorder;
    public AudioSource TestSource;
    public List<float> RecordedBuffer = new List<float>();
    private void Start()
    {
        micRecorder = new StandaloneMicRecorder();
        micRecorder.PlaySampleRate = 16000;
        micRecorder.OnDataAvailable += OnDataAvailable;
        micRecorder.StartRecording(DeviceId);
    }

    private void OnDataAvailable(byte[] obj)
    {
    }

    public void PlayAudio()
    {
        StopRecording();
        
        // The clip length is the sample count, so at 16000 Hz a buffer of 32000 samples plays for
        // two seconds.
        TestSource.clip = AudioClip.Create("test", RecordedBuffer.Count, 1, 16000, false);
        TestSource.clip.SetData(RecordedBuffer.ToArray(), 0);
        TestSource.Play();
    }
    public void OnDestroy()
    {
        StopRecording();
    }

    public void StopRecording()
    {
        // StandaloneMicRecorder.StopRecording returns early once IsRecording is false, so the
        // second call from OnDestroy after PlayAudio changes nothing.
        micRecorder.OnDataAvailable -= OnDataAvailable;
        micRecorder.StopRecording();
    }
}
