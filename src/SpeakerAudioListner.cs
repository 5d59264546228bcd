/*
 * Plays audio queued in Buffer by overwriting the data Unity passes to this component's filter
 * callback, leaving silence when the queue runs short. Buffer holds interleaved samples for the
 * current channel count, and that count is stored in Listener.SystemChannels.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpeakerAudioListner : MonoBehaviour
{
    public List<float> Buffer = new List<float>();
    
    void OnAudioFilterRead(float[] data, int channelCount)
    {
        // reset buffer in case channelCount has changed
        if (FrostweepGames.VoicePro.Listener.SystemChannels != channelCount)
        {
            Debug.Log("Changed channel count to " + channelCount + " from " + FrostweepGames.VoicePro.Listener.SystemChannels);
            // Samples queued for the old count would be interleaved wrongly, so they are dropped.
            Buffer.Clear();
            
            FrostweepGames.VoicePro.Listener.SystemChannels = channelCount;
        }

        // A full buffer is copied and that many samples are removed from the front of the queue.
        if (Buffer.Count >= data.Length)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = Buffer[i];
            }

            Buffer.RemoveRange(0, data.Length);
        }
        else if (Buffer.Count > 0)
        {
            // Partial fill: 300 queued samples for a 2048-float buffer give 300 samples followed
            // by 1748 zeros.
            for (int i = 0; i < Buffer.Count; i++)
            {
                data[i] = Buffer[i];
            }

            for (int i = Buffer.Count; i < data.Length; i++)
            {
                data[i] = 0;
            }

            Buffer.Clear();
        }
        else
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = 0;
            }
        }
    }
}
