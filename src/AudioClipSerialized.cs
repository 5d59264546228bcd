/*
 * Saves an audio clip as two files under Application.persistentDataPath and loads it back. The
 * first file is JSON holding the name, sample count, channel count, frequency and the data file's
 * name. The second holds the float samples as raw bytes. LoadFromFile reads both files and
 * rebuilds the clip through ToAudioClip.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class AudioClipSerialized
{
    public string name;
    public int samples;
    public int channels;
    public int frequency;
    public float[] sampleData;

    public AudioClip ToAudioClip()
    {
        // The last argument false makes a non-streaming clip, so SetData at offset 0 can fill it
        // from sampleData.
        var clip = AudioClip.Create(name, samples, channels, frequency, false);
        clip.SetData(sampleData, 0);
        return clip;
    }

    public void SaveToFile(string path)
    {
        var data = new Data();
        data.name = name;
        data.samples = samples;
        data.channels = channels;
        data.frequency = frequency;
        // The data file name is stored relative to persistentDataPath, so loading combines it with
        // the same root as the JSON file.
        data.dataFileName = path + "_data";

        File.WriteAllText(Path.Combine(Application.persistentDataPath, path), JsonConvert.SerializeObject(data));

        // Each float takes 4 bytes, so 3 samples give a 12-byte array. BlockCopy copies the raw
        // bytes in the machine's byte order.
        var byteArray = new byte[sampleData.Length * 4];
        System.Buffer.BlockCopy(sampleData, 0, byteArray, 0, byteArray.Length);
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, data.dataFileName), byteArray);
    }

    private class Data
    {
        public string name;
        public int samples;
        public int channels;
        public int frequency;
        public string dataFileName;
    }

    public static AudioClip LoadFromFile(string path)
    {
        Debug.Log(Path.Combine(Application.persistentDataPath, path));
        var data = JsonConvert.DeserializeObject<Data>(File.ReadAllText(Path.Combine(Application.persistentDataPath, path)));
        var byteArray = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, data.dataFileName));
        // This reverses the save step: a 12-byte file yields 3 floats.
        float[] floatArray = new float[byteArray.Length / 4];
        System.Buffer.BlockCopy(byteArray, 0, floatArray, 0, byteArray.Length);

        var serializedClip = new AudioClipSerialized()
        {
            name = data.name,
            samples = data.samples,
            channels = data.channels,
            frequency = data.frequency,
            sampleData = floatArray
        };
        return serializedClip.ToAudioClip();
    }
}
