/*
 * Saves arbitrary objects as JSON files in a local cache folder and reads them back as Option
 * values, per workspace and user. Save and Load build the same path from the active workspace, the
 * user id and a caller-chosen name. Both do nothing for guest sessions.
 */
using Newtonsoft.Json;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Static;
using System;
using System.IO;
using UnityEngine;

public class LocalCache : MonoBehaviour
{
    public const string customInteractionsFile = "customInteractions";

    private const string localCacheFolder = "localCache";

    /// <summary>
    /// Workspace and user id are joined with no separator, so workspace W and user 42 give W42.
    /// </summary>
    private static string GetUniqueId()
        => ApplicationConfig.ActiveWorkspace + ApplicationConfig.ActiveUser.id;

    /// <summary>
    /// Continuing the example, customInteractions maps to W42_customInteractions, which gives each
    /// workspace and user a separate file.
    /// </summary>
    private static string GetUniqueFilename(string fileName)
        => GetUniqueId() + "_" + fileName;

    /// <summary>
    /// Creates the folder on first use, so a write never targets a missing directory.
    /// </summary>
    private static string GetLocalCacheFolder()
    {
        if (!UnifiedIO.Directory.Exists(localCacheFolder))
        {
            UnifiedIO.Directory.Create(localCacheFolder);
        }

        return localCacheFolder;

    }

    public static void Save(string fileName, object data)
    {
        if (ApplicationConfig.IsLoggedAsGuest) return;

        UnifiedIO.File.WriteText(
            Path.Combine(GetLocalCacheFolder(), GetUniqueFilename(fileName)),
            JsonConvert.SerializeObject(data)
        );
    }

    public static Option<T> Load<T>(string fileName)
    {
        // Load returns None for guests, a missing file, a read error or a JSON parse error, and it
        // logs those errors instead of throwing.
        if (ApplicationConfig.IsLoggedAsGuest) return Option.None;

        T obj = default;

        var path = Path.Combine(GetLocalCacheFolder(), GetUniqueFilename(fileName));
        if (!UnifiedIO.File.Exists(path)) return Option.None;

        string json = null;
        try
        {
            json = UnifiedIO.File.ReadText(path);

        }
        catch (Exception e)
        {
            Debug.LogError($"Error loading cache file {path} || {e}");
            return Option.None;
        }


        // A null read result skips parsing, so default(T) is returned through Option's conversion
        // from T.
        if (json != null)
        {
            try
            {
                obj = JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception e)
            {
                Debug.LogError($"Error parsing cache file {path}: {json} || {e}");
                return Option.None;
            }
        }

        return obj;
    }

}
