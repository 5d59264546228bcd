/*
 * Keeps a persistent map from procedure identifiers to FileData records in one database file under
 * persistentDataPath. Save and Load go through ES3 on that file, while SaveInHeadSets and
 * LoadInHeadSet read and rewrite the same path as a JSON dictionary through UnifiedIO. Load also
 * checks that the record's FileId still names an existing file and drops the entry when it does
 * not.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    public static class DigitalTwinDataBase
    {
        private const string relativePath = "Digital Twins";
        private const string dataBaseFileName = "DigitalTwins.db";

        /// <summary>
        /// Resolves to persistentDataPath/Digital Twins/DigitalTwins.db; the "Digital Twins"
        /// folder, with a space, is separate from digitalTwinsFolder below.
        /// </summary>
        private static readonly string dataBasePath = Path.Combine(Application.persistentDataPath,
            relativePath, dataBaseFileName);

        public static string digitalTwinsFolder => Path.Combine(Application.persistentDataPath, "DigitalTwins");
        /// <summary>
        /// For id "abc" this gives &lt;digitalTwinsFolder&gt;/abc.welsania.
        /// </summary>
        public static string digitalTwinPath(string id) => Path.Combine(digitalTwinsFolder, id + ".welsania");
        
        internal static void Save(WELSANIARequest data)
        {
            ValidateDataBasePath();
            // Writes the record under its procedure identifier and replaces any record already
            // stored for that key.
            ES3.Save(data.ProcedureIdentifier, data.WELSANIA, dataBasePath);
        }

        internal static Try<FileData> Load(string key)
        {
            ValidateDataBasePath();
            // A missing key returns the exception as the failed Try without reading any record.
            if (!ES3.KeyExists(key, dataBasePath)) return new KeyNotFoundException(key);

            var data = ES3.Load<FileData>(key, dataBasePath);
            if (File.Exists(data.FileId)) return data;

            // A record whose file is gone is removed, so the next Load of this key fails with
            // KeyNotFoundException instead.
            Remove(key);
            return new FileNotFoundException($"The Key `{key}` leads to a path `{data.FileId}` of file that doesn't exits!");
        }

        private static void SaveInHeadSets(WELSANIARequest data)
        {
            // The whole map is read, updated and written back, and an absent or empty database
            // file starts from an empty map.
            var map = new Dictionary<string, FileData>();
            
            if (UnifiedIO.File.Exists(dataBasePath))
            {
                var json = UnifiedIO.File.ReadAllText(dataBasePath);
                if (!string.IsNullOrEmpty(json))
                {
                    map = JsonConvert.DeserializeObject<Dictionary<string, FileData>>(json);
                }
            }
            
            map[data.ProcedureIdentifier] = data.WELSANIA;
            
            var newJson = JsonConvert.SerializeObject(map);
            UnifiedIO.File.WriteAllText(dataBasePath, newJson);
        }
        
        private static Try<FileData> LoadInHeadSet(string key)
        {
            if (!UnifiedIO.File.Exists(dataBasePath)) return new KeyNotFoundException(key);

            var json = UnifiedIO.File.ReadAllText(dataBasePath);
            if (string.IsNullOrEmpty(json)) return new KeyNotFoundException(key);

            // A key absent from the map turns the empty lookup into KeyNotFoundException, the same
            // failure as an absent or empty file.
            return Option.Some(JsonConvert.DeserializeObject<Dictionary<string, FileData>>(json))
                .Bind(map => map.LookUp(key))
                .ToTry(() => new KeyNotFoundException(key));
        }

        private static void ValidateDataBasePath()
        {
            if (!Directory.Exists(Path.GetDirectoryName(dataBasePath))) Directory.CreateDirectory(Path.GetDirectoryName(dataBasePath));
        }

        internal static void Remove(string key)
        {
            if (ES3.KeyExists(key, dataBasePath)) ES3.DeleteKey(key, dataBasePath);
        }
    }
}
