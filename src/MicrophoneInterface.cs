using System;
using UnityEngine;

/// <summary>
/// Base of the platform microphone recorders: a recording is started on a device and hands each
/// processed frame, as 16-bit PCM bytes, to OnDataAvailable.
/// </summary>
public abstract class MicrophoneInterface : MonoBehaviour
{
    public Action<byte[]> OnDataAvailable;

    public abstract void StartRecording(int deviceId);

    public virtual void StartRecording()
    {
        StartRecording(0);
    }

    public virtual void Update()
    {
    }

    public abstract void StopRecording();
}
