/*
 * Caches synthesized speech audio on disk, keyed by its text. Save writes a clip's raw float
 * samples to a timestamped file under persistentDataPath and appends an entry to an index.
 * AddToCache rewrites that index in full as JSON each time, and Start loads it. GetClip finds the
 * first entry whose text matches exactly and rebuilds the clip through Load.
 */
using SELVEVIK.Static;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using static UnityEngine.Networking.UnityWebRequest;
using Newtonsoft.Json;

namespace SELVEVIK
{
    public class TTSCache : MonoBehaviour
    {
        public static TTSCache Instance;

        public List<CachedTTS> Cache;

        string cachePath = "CacheDictionary.data";

        private void Awake()
        {
            // A second instance logs an error and leaves the first as Instance.
            if (Instance != null)
            {
                Debug.LogError("Duplicated Singleton");
                return;
            }
            Instance = this;
        }
        // Start is called before the first frame update
        void Start()
        {
            LoadCache();
        }

        public AudioClip GetClip(string text)
        {
            // Linear search using a case-sensitive ordinal comparison. A null result means no
            // cached audio exists for the text.
            foreach (var c in Cache)
            {
                if (c.text.Equals(text))
                {
                    return Load(c);
                }
            }
            return null;
        }

        public void Save(string text, AudioClip clip)
        {
            // The file is named by the current time to the second and stored as a name relative to
            // persistentDataPath.
            string filename = $"TTS{DateTime.Now:yyyyMMddHHmmss}";
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), bytesFromClip(clip));

            AddToCache(new CachedTTS
            {
                text = text,
                path = filename,
                frequency = clip.frequency,
                channels = clip.channels
            });
        }

        private byte[] bytesFromClip(AudioClip clip)
        {
            // Samples are interleaved, one float per channel per frame, 4 bytes each. One second
            // of mono at 22050 Hz gives 22050 floats and 88200 bytes.
            float[] samples = new float[clip.samples * clip.channels];
            clip.GetData(samples, 0);
            var bytes = new byte[samples.Length * 4];
            Buffer.BlockCopy(samples, 0, bytes, 0, bytes.Length);

            return bytes;
        }

        public AudioClip Load(CachedTTS cachedTts)
        {
            try
            {
                // The file holds the interleaved samples Save wrote, under persistentDataPath. Any
                // failure returns null, so callers treat it as a cache miss.
                var bytes = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, cachedTts.path));
                // Example: 88200 bytes become 22050 floats. With 2 channels that is 11025 frames
                // per channel.
                var sampleData = new float[bytes.Length / 4];
                Buffer.BlockCopy(bytes, 0, sampleData, 0, sampleData.Length * 4);
                AudioClipSerialized clipSerialized = new AudioClipSerialized { name = cachedTts.path, samples = sampleData.Length / cachedTts.channels,
                    channels = cachedTts.channels, frequency = cachedTts.frequency, sampleData = sampleData };

                return clipSerialized.ToAudioClip();
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void AddToCache(CachedTTS cachedTts)
        {
            Cache.Add(cachedTts);
            string json = JsonConvert.SerializeObject(Cache);
            File.WriteAllText(GetCacheFileName(), json);
        }

        private void LoadCache()
        {
            if (File.Exists(GetCacheFileName()))
            {
                var json = File.ReadAllText(GetCacheFileName());
                Cache = JsonConvert.DeserializeObject<List<CachedTTS>>(json);
            }
            else
            {
                // Without an index file the cache starts empty.
                Cache = new List<CachedTTS>();
            }
        }

        private string GetCacheFileName()
        {
            return Application.persistentDataPath + "/" + cachePath;
        }
    }

    [Serializable]
    public class CachedTTS
    {
        /// <summary>
        /// The exact text the clip was made for, used as the lookup key.
        /// </summary>
        public string text;
        /// <summary>
        /// File name relative to persistentDataPath.
        /// </summary>
        public string path;
        public int frequency;
        public int channels;
    }
}
