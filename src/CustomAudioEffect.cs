/*
 * Logs the sample count and channel count of each buffer Unity passes through this component's
 * audio filter callback.
 */
using UnityEngine;
using UnityEngine.Audio;

[RequireComponent(typeof(AudioMixer))]
public class CustomAudioEffect : MonoBehaviour
{
    public AudioMixer mixer;
    int sampleRate;
    int channelCount;

    void OnEnable()
    {
        
    }

    void OnAudioFilterRead(float[] data, int channels)
    {
        Debug.Log(data.Length + " : " + channels);
    }
}
