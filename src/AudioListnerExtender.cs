/*
 * Forwards the mixed audio output of the AudioListener it sits on to every subscriber of the
 * shared static OnLoopback event, as unchanged interleaved buffers. Instances tracks live
 * components between Awake and OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(AudioListener))]
public class AudioListnerExtender : MonoBehaviour
{
    private bool WasLoged = false;
    public static UnityEventFloatArray OnLoopback = new UnityEventFloatArray();
    
    public static List<AudioListnerExtender> Instances = new List<AudioListnerExtender>();
    public void Awake()
    {
        Instances.Add(this);
    }

    public void OnAudioFilterRead(float[] data, int channels)
    {
        // Only the first buffer of each component is logged, showing its size and channel count.
        if (!WasLoged)
        {
            WasLoged = true;
            Debug.Log($"XXXXXXX {data.Length} {channels}");
        }
        OnLoopback?.Invoke(data);
    }

    public void OnDestroy()
    {
        Instances.Remove(this);
    }
}
[Serializable]
public class UnityEventFloatArray : UnityEvent<float[]>{}
