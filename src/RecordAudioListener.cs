/*
 * Copies the audio passing through this object's filter chain into a list while DoRecord is true,
 * and plays everything captured so far as a new clip on demand.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecordAudioListener : MonoBehaviour
{
    public bool DoRecord = false;
    public List<float> AudioSourceData = new List<float>();
    public int SampleRate;
    public int RecordRate = 512;
    public int ChannelSize = 1;


   /// <summary>
   /// The output sample rate is read once here and later used as the playback clip's frequency.
   /// </summary>
   void Start()
    {
        SampleRate = AudioSettings.outputSampleRate;
    }


    [ContextMenu("PlayAudio")]
    public void PlayAudio()
    {
        var source = GetComponent<AudioSource>();
        float[] samples;
        // OnAudioFilterRead runs on Unity's audio thread, so the list is locked for both the copy
        // here and the append there.
        lock (AudioSourceData)
        {
            samples = AudioSourceData.ToArray();
            // Cleared once copied so the next recording starts from empty.
            AudioSourceData.Clear();
        }

        source.clip = AudioClip.Create("AudioClip", samples.Length, ChannelSize, SampleRate, false);
        source.clip.SetData(samples, 0);
        source.Play();

    }

    private void OnAudioFilterRead(float[] data, int channels)
    {
        if(DoRecord)
        {
            lock (AudioSourceData)
            {
                AudioSourceData.AddRange(data);
            }
            // The channel count of the last recorded buffer becomes the playback clip's channel
            // count.
            ChannelSize = channels;
        }
    }
}
