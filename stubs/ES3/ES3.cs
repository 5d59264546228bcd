// Stand-in for Easy Save 3 (the ES3 static API the project calls): keys kept in files, one file per
// path (under Application.persistentDataPath unless the path is absolute; "SaveFile.es3" when none is
// given), each file a JSON object of its keys: {"key": {"__type": "Class,Assembly", "value": ...}}.
// A file is gzipped and/or AES-encrypted as its settings say (Format.Binary is kept as JSON too). The
// GameObject pool of a scene load, raw files, images, byte encryption. Not the real library.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Cysharp.Threading.Tasks;
using ES3Internal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES3
{
    public enum Location { File, PlayerPrefs, InternalMS, Resources, Cache }

    public enum Directory { PersistentDataPath, DataPath }

    public enum EncryptionType { None, AES }

    public enum CompressionType { None, Gzip }

    public enum Format { JSON, Binary_Alpha, Binary }

    public enum ReferenceMode { ByRef, ByValue, ByRefAndValue }

    private static readonly object s_FileLock = new object();

    #region Save

    public static void Save<T>(string key, T value) => Save(key, value, new ES3Settings());

    public static void Save<T>(string key, T value, string filePath) => Save(key, value, new ES3Settings(filePath));

    public static void Save<T>(string key, T value, string filePath, ES3Settings settings) => Save(key, value, new ES3Settings(filePath, settings));

    public static void Save<T>(string key, T value, ES3Settings settings)
    {
        JObject entry = Entry(value, settings);
        lock (s_FileLock)
        {
            JObject file = ReadFile(settings) ?? new JObject();
            file[key] = entry;
            WriteFile(file, settings);
        }
    }

    private static JObject Entry<T>(T value, ES3Settings settings)
    {
        Type type = value == null ? typeof(T) : value.GetType();
        using ES3Writer writer = new ES3Writer(settings);
        return new JObject
        {
            ["__type"] = ES3Reader.NameOf(type),
            ["value"] = writer.SerializeTopLevel(value, ES3TypeMgr.GetOrCreateES3Type(type)),
        };
    }

    #endregion

    #region Load

    public static T Load<T>(string key) => Load<T>(key, new ES3Settings());

    public static T Load<T>(string key, string filePath) => Load<T>(key, new ES3Settings(filePath));

    public static T Load<T>(string key, string filePath, ES3Settings settings) => Load<T>(key, new ES3Settings(filePath, settings));

    public static T Load<T>(string key, ES3Settings settings)
    {
        return new ES3Reader(settings, null).ReadEntry<T>(EntryOf(key, settings));
    }

    /// <summary>Loads the value, handing frames back to the player loop while a scene of GameObjects loads (settings.objectsPerFrame a frame).</summary>
    public static async UniTask<T> LoadAsync<T>(string key, ES3Settings settings)
    {
        return await new ES3Reader(settings, null).ReadEntryAsync<T>(EntryOf(key, settings));
    }

    private static JObject EntryOf(string key, ES3Settings settings)
    {
        JObject file = ReadFile(settings);
        if (file == null)
        {
            throw new FileNotFoundException("File \"" + settings.FullPath + "\" could not be found.");
        }
        if (!(file[key] is JObject entry))
        {
            throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + settings.FullPath + "\". Use Load<T>(key, defaultValue) if you want to return a default value if the key does not exist.");
        }
        return entry;
    }

    /// <summary>A value from bytes that Serialize made (with the settings' compression and encryption).</summary>
    public static T Deserialize<T>(byte[] bytes, ES3Settings settings = null)
    {
        settings ??= new ES3Settings();
        JObject entry = JObject.Parse(Encoding.UTF8.GetString(Unpack(bytes, settings)));
        return new ES3Reader(settings, null).ReadEntry<T>(entry);
    }

    public static byte[] Serialize<T>(T value, ES3Settings settings = null)
    {
        settings ??= new ES3Settings();
        return Pack(Encoding.UTF8.GetBytes(Entry(value, settings).ToString(Formatting.None)), settings);
    }

    #endregion

    #region Keys and files

    public static bool KeyExists(string key) => KeyExists(key, new ES3Settings());

    public static bool KeyExists(string key, string filePath) => KeyExists(key, new ES3Settings(filePath));

    public static bool KeyExists(string key, string filePath, ES3Settings settings) => KeyExists(key, new ES3Settings(filePath, settings));

    public static bool KeyExists(string key, ES3Settings settings) => ReadFile(settings)?[key] != null;

    public static void DeleteKey(string key) => DeleteKey(key, new ES3Settings());

    public static void DeleteKey(string key, string filePath) => DeleteKey(key, new ES3Settings(filePath));

    public static void DeleteKey(string key, string filePath, ES3Settings settings) => DeleteKey(key, new ES3Settings(filePath, settings));

    public static void DeleteKey(string key, ES3Settings settings)
    {
        lock (s_FileLock)
        {
            JObject file = ReadFile(settings);
            if (file != null && file.Remove(key))
            {
                WriteFile(file, settings);
            }
        }
    }

    public static string[] GetKeys(string filePath) => GetKeys(new ES3Settings(filePath));

    public static string[] GetKeys(string filePath, ES3Settings settings) => GetKeys(new ES3Settings(filePath, settings));

    public static string[] GetKeys(ES3Settings settings)
    {
        JObject file = ReadFile(settings);
        if (file == null)
        {
            throw new FileNotFoundException("Could not get keys from file \"" + settings.FullPath + "\" because it does not exist.");
        }
        return file.Properties().Select(p => p.Name).ToArray();
    }

    public static bool FileExists(string filePath) => FileExists(new ES3Settings(filePath));

    public static bool FileExists(string filePath, ES3Settings settings) => FileExists(new ES3Settings(filePath, settings));

    public static bool FileExists(ES3Settings settings) => File.Exists(settings.FullPath);

    public static void DeleteFile(string filePath) => DeleteFile(new ES3Settings(filePath));

    public static void DeleteFile(string filePath, ES3Settings settings) => DeleteFile(new ES3Settings(filePath, settings));

    public static void DeleteFile(ES3Settings settings)
    {
        lock (s_FileLock)
        {
            if (File.Exists(settings.FullPath))
            {
                File.Delete(settings.FullPath);
            }
        }
    }

    /// <summary>The file's text as it stands (after the settings' decryption and decompression).</summary>
    public static string LoadRawString(string filePath) => LoadRawString(new ES3Settings(filePath));

    public static string LoadRawString(string filePath, ES3Settings settings) => LoadRawString(new ES3Settings(filePath, settings));

    public static string LoadRawString(ES3Settings settings) => Encoding.UTF8.GetString(LoadRawBytes(settings));

    public static byte[] LoadRawBytes(ES3Settings settings)
    {
        if (!File.Exists(settings.FullPath))
        {
            throw new FileNotFoundException("File \"" + settings.FullPath + "\" could not be found.");
        }
        return Unpack(File.ReadAllBytes(settings.FullPath), settings);
    }

    /// <summary>A texture from PNG or JPG bytes.</summary>
    public static Texture2D LoadImage(byte[] bytes)
    {
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(bytes);
        return texture;
    }

    #endregion

    #region Encryption

    /// <summary>AES-128 (CBC): a random 16-byte IV, then the cipher text; the key is derived from the password and the IV.</summary>
    public static byte[] EncryptBytes(byte[] bytes, string password = null)
    {
        using Aes aes = Aes.Create();
        aes.GenerateIV();
        aes.Key = Key(password ?? new ES3Settings().encryptionPassword, aes.IV);
        using MemoryStream output = new MemoryStream();
        output.Write(aes.IV, 0, aes.IV.Length);
        using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write, true))
        {
            crypto.Write(bytes, 0, bytes.Length);
        }
        return output.ToArray();
    }

    public static byte[] DecryptBytes(byte[] bytes, string password = null)
    {
        using Aes aes = Aes.Create();
        byte[] iv = new byte[16];
        Array.Copy(bytes, iv, iv.Length);
        aes.IV = iv;
        aes.Key = Key(password ?? new ES3Settings().encryptionPassword, iv);
        using MemoryStream output = new MemoryStream();
        using (CryptoStream crypto = new CryptoStream(new MemoryStream(bytes, iv.Length, bytes.Length - iv.Length), aes.CreateDecryptor(), CryptoStreamMode.Read))
        {
            crypto.CopyTo(output);
        }
        return output.ToArray();
    }

    private static byte[] Key(string password, byte[] salt)
    {
        return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, 100, HashAlgorithmName.SHA1, 16);
    }

    #endregion

    #region GameObject pool

    /// <summary>Makes settings.gameObjectsCount inactive GameObjects that the scene load takes in turn.</summary>
    public static void CreateGameObjectsPool(ES3Settings settings)
    {
        settings.pool = new List<GameObject>(settings.gameObjectsCount);
        settings.pooled = new HashSet<GameObject>();
        for (int i = 0; i < settings.gameObjectsCount; i++)
        {
            GameObject gameObject = new GameObject();
            gameObject.SetActive(false);
            settings.pool.Add(gameObject);
            settings.pooled.Add(gameObject);
        }
        settings.poolIndex = 0;
        settings.activeStates.Clear();
    }

    /// <summary>The next load takes the pool's GameObjects from the first again.</summary>
    public static void ResetGameObjectsPool(ES3Settings settings)
    {
        settings.poolIndex = 0;
    }

    /// <summary>Destroys the pool's GameObjects that no load took, and forgets the pool.</summary>
    public static void ClearGameObjectsPool(ES3Settings settings)
    {
        if (settings.pool == null)
        {
            return;
        }
        foreach (GameObject gameObject in settings.pool)
        {
            if (settings.activeStates.ContainsKey(gameObject))
            {
                continue;
            }
            UnityEngine.Object.Destroy(gameObject);
            settings.pooled.Remove(gameObject);
        }
        settings.pool = null;
    }

    /// <summary>Gives the loaded pool GameObjects the active state they were saved with.</summary>
    public static void SetGameObjectsActiveState(ES3Settings settings)
    {
        foreach (KeyValuePair<GameObject, bool> state in settings.activeStates.ToList())
        {
            if (state.Key != null)
            {
                state.Key.SetActive(state.Value);
            }
        }
        settings.activeStates.Clear();
        settings.pooled = null;
    }

    #endregion

    #region Files

    /// <summary>The file's keys, or null when there is no file.</summary>
    internal static JObject ReadFile(ES3Settings settings)
    {
        string path = settings.FullPath;
        byte[] bytes;
        lock (s_FileLock)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            bytes = File.ReadAllBytes(path);
        }
        if (bytes.Length == 0)
        {
            return new JObject();
        }
        using StreamReader text = new StreamReader(new MemoryStream(Unpack(bytes, settings)), Encoding.UTF8);
        using JsonTextReader json = new JsonTextReader(text) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double };
        return JObject.Load(json);
    }

    private static void WriteFile(JObject file, ES3Settings settings)
    {
        string path = settings.FullPath;
        string folder = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder))
        {
            System.IO.Directory.CreateDirectory(folder);
        }
        byte[] bytes = Encoding.UTF8.GetBytes(file.ToString(settings.prettyPrint ? Formatting.Indented : Formatting.None));
        File.WriteAllBytes(path, Pack(bytes, settings));
    }

    /// <summary>Compresses, then encrypts, as the settings say.</summary>
    private static byte[] Pack(byte[] bytes, ES3Settings settings)
    {
        if (settings.compressionType == CompressionType.Gzip)
        {
            using MemoryStream output = new MemoryStream();
            using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress, true))
            {
                gzip.Write(bytes, 0, bytes.Length);
            }
            bytes = output.ToArray();
        }
        return settings.encryptionType == EncryptionType.AES ? EncryptBytes(bytes, settings.encryptionPassword) : bytes;
    }

    private static byte[] Unpack(byte[] bytes, ES3Settings settings)
    {
        if (settings.encryptionType == EncryptionType.AES)
        {
            bytes = DecryptBytes(bytes, settings.encryptionPassword);
        }
        if (settings.compressionType == CompressionType.Gzip)
        {
            using MemoryStream output = new MemoryStream();
            using (GZipStream gzip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
            {
                gzip.CopyTo(output);
            }
            bytes = output.ToArray();
        }
        return bytes;
    }

    #endregion
}
