// Stand-in for Easy Save 3 (ES3Settings, ES3Defaults): where a save file stands (a path under
// Application.persistentDataPath, or an absolute path), how it is stored (gzip, AES) and how engine
// objects are referenced; and the GameObject pool and progress of a scene load. Not the real library.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ES3Settings
{
    public const string DefaultPath = "SaveFile.es3";

    public string path = DefaultPath;
    public ES3.Location location = ES3.Location.File;
    public ES3.Directory directory = ES3.Directory.PersistentDataPath;
    public ES3.EncryptionType encryptionType = ES3.EncryptionType.None;
    public ES3.CompressionType compressionType = ES3.CompressionType.None;
    public string encryptionPassword = "password";
    public ES3.Format format = ES3.Format.JSON;
    public ES3.ReferenceMode referenceMode = ES3.ReferenceMode.ByRefAndValue;
    public ES3.ReferenceMode memberReferenceMode = ES3.ReferenceMode.ByRef;
    public bool prettyPrint = true;
    /// <summary>Whether a GameObject is saved with its children.</summary>
    public bool saveChildren = true;

    /// <summary>How many GameObjects the scene being loaded holds, and how many a LoadAsync loads before it hands a frame back.</summary>
    public int gameObjectsCount;
    public int objectsPerFrame;

    internal List<GameObject> pool;
    internal HashSet<GameObject> pooled;
    internal int poolIndex;
    internal int loadedGameObjects;
    internal readonly Dictionary<GameObject, bool> activeStates = new Dictionary<GameObject, bool>();

    public ES3Settings()
    {
    }

    public ES3Settings(string path) : this()
    {
        this.path = path;
    }

    /// <summary>Settings from the enums given (compression, reference mode, format, encryption, location, directory).</summary>
    public ES3Settings(params Enum[] enums) : this()
    {
        foreach (Enum setting in enums)
        {
            switch (setting)
            {
                case ES3.CompressionType value:
                    compressionType = value;
                    break;
                case ES3.ReferenceMode value:
                    referenceMode = value;
                    break;
                case ES3.Format value:
                    format = value;
                    break;
                case ES3.EncryptionType value:
                    encryptionType = value;
                    break;
                case ES3.Location value:
                    location = value;
                    break;
                case ES3.Directory value:
                    directory = value;
                    break;
            }
        }
    }

    public ES3Settings(string path, ES3Settings settings) : this()
    {
        settings?.CopyInto(this);
        this.path = path;
    }

    /// <summary>A copy of settings for loading a scene of gameObjectsCount GameObjects, objectsPerFrame a frame.</summary>
    public ES3Settings(ES3Settings settings, int gameObjectsCount, int objectsPerFrame) : this()
    {
        settings?.CopyInto(this);
        this.gameObjectsCount = gameObjectsCount;
        this.objectsPerFrame = objectsPerFrame;
    }

    /// <summary>The file's full path: an absolute path as it is, else under the directory the settings name.</summary>
    public string FullPath
    {
        get
        {
            if (Path.IsPathRooted(path))
            {
                return path;
            }
            string root = directory == ES3.Directory.DataPath ? Application.dataPath : Application.persistentDataPath;
            return Path.Combine(root, path);
        }
    }

    /// <summary>How far the scene load has come: the GameObjects loaded over gameObjectsCount.</summary>
    public float Progress => gameObjectsCount <= 0 ? 0f : Mathf.Clamp01((float)loadedGameObjects / gameObjectsCount);

    /// <summary>Starts the progress of a new load pass.</summary>
    public void ResetGameObjectProcess()
    {
        loadedGameObjects = 0;
    }

    internal ES3Settings Clone()
    {
        ES3Settings copy = new ES3Settings();
        CopyInto(copy);
        return copy;
    }

    private void CopyInto(ES3Settings target)
    {
        target.path = path;
        target.location = location;
        target.directory = directory;
        target.encryptionType = encryptionType;
        target.compressionType = compressionType;
        target.encryptionPassword = encryptionPassword;
        target.format = format;
        target.referenceMode = referenceMode;
        target.memberReferenceMode = memberReferenceMode;
        target.prettyPrint = prettyPrint;
        target.gameObjectsCount = gameObjectsCount;
        target.objectsPerFrame = objectsPerFrame;
    }
}

/// <summary>The project's default Easy Save settings asset.</summary>
public class ES3Defaults : ScriptableObject
{
}
