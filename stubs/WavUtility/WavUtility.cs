// Stand-in for the WavUtility script (global WavUtility): an audio clip's samples as the bytes of a
// WAV file, 16-bit PCM at the clip's channels and frequency. Not the real script.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class WavUtility
{
    public static byte[] FromAudioClip(AudioClip audioClip)
    {
        var samples = new float[audioClip.samples * audioClip.channels];
        audioClip.GetData(samples, 0);
        const int bytesPerSample = 2;
        int dataSize = samples.Length * bytesPerSample;

        using (var stream = new MemoryStream(44 + dataSize))
        using (var writer = new BinaryWriter(stream))
        {
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            writer.Write(36 + dataSize);
            writer.Write(Encoding.ASCII.GetBytes("WAVE"));
            writer.Write(Encoding.ASCII.GetBytes("fmt "));
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)audioClip.channels);
            writer.Write(audioClip.frequency);
            writer.Write(audioClip.frequency * audioClip.channels * bytesPerSample);
            writer.Write((short)(audioClip.channels * bytesPerSample));
            writer.Write((short)(bytesPerSample * 8));
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(dataSize);
            foreach (float sample in samples)
            {
                writer.Write((short)(Math.Max(-1f, Math.Min(1f, sample)) * short.MaxValue));
            }
            return stream.ToArray();
        }
    }
}
