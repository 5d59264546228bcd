/*
 * Restores geometry for MeshFilters that have none by reading it from a packed mesh file. While
 * enabled, it answers ApplicationConfig.OnGetMeshes. GetMeshes calls Init to take the file path
 * from ApplicationConfig.MeshAssetFilePath and gathers MeshFilters, including inactive ones.
 * GetMesh matches each empty filter to a MeshMap entry in meshEntries. A mesh already in
 * LoadedMeshesDictionary is assigned directly, and the rest are read as byte ranges from the file
 * and deserialized. The context menu methods do the same for the test fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELVOZO.MeshTools;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using UnityEngine;
using System.IO;
using EasyEditor;
using SELVEVIK.Managers;
using UnityEngine.Serialization;
using SELVEVIK.FunctionalPatterns;

public class FrontlineExporter : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it is null before the first Start runs and then refers to the last
    /// instance started.
    /// </summary>
    public static FrontlineExporter Instance;
    public List<ZeroStateManager> AllZeroStatesManager;
    public List<ObjectTrackingManager> AllObjects;

    [HideInInspector] public List<MeshFilter> AllSceneMeshFilters = new List<MeshFilter>();
    [HideInInspector] public List<MeshMap> meshEntries = new List<MeshMap>();
    /// <summary>
    /// Keyed by MeshId; GetMesh only reads this cache, and LoadMesh clears it.
    /// </summary>
    public Dictionary<int, Mesh> LoadedMeshesDictionary = new Dictionary<int, Mesh>();

    public string PathToScene = "";
    public string PathToBackupScene = "";
    public string PathToAssetBundle = "";
    public string PathToExportedMeshes = "";
    public string PathToMeshes = "";
    private int ExportVersion = 1;
    private byte[] MeshLoader = new byte[0];

    /// <summary>
    /// Static, so seek and read pairs are serialized across all instances and threads.
    /// </summary>
    private static readonly object fsLock = new object(); // thread synch lock

    private bool forceStop;
    public bool nullify;
    private ES3Settings ExportES3Settings;

    public void Awake()
    {

    }

    public void OnEnable()
    {
        ApplicationConfig.OnGetMeshes += GetMeshes;
    }

    public void OnDisable()
    {
        ApplicationConfig.OnGetMeshes -= GetMeshes;
    }

    public void Start()
    {
        Instance = this;
    }
    
    /// <summary>
    /// Seeks to fileOffset and issues one Read into a new buffer of size bytes; if Read returns
    /// fewer bytes, the rest of the buffer stays zero.
    /// </summary>
    public byte[] ReadFile(FileStream fs, int fileOffset, int size)
    {
        byte[] data = new byte[size];
        int numread = 0;

        lock (fsLock)
        {
            fs.Seek(fileOffset, System.IO.SeekOrigin.Begin);
            int n = fs.Read(data, numread, size);
            numread += n;
        }

        return data;
    }

    [ContextMenu("Load Sample Mesh")]
    public void LoadSampleMesh()
    {
        string storagePath = Application.dataPath + "/Meshes.frontline";

        // Load mesh
        using (ES3Reader reader = ES3Reader.Create(PathToAssetBundle))
        {
            // Reads the ES3 key built from MeshiIdTest, e.g. 3 reads "Mesh3", and assigns the
            // result to m.
            Mesh meshToLoad = m.sharedMesh;
            m.sharedMesh = reader.Read<Mesh>($"Mesh{MeshiIdTest}", meshToLoad);
        }
    }

    public MeshFilter m;
    public int MeshiIdTest = 0;
    public GameObject TestLoader;

    [ContextMenu("Load Sample Mesh2")]
    [Inspector]
    public void LoadMesh()
    {
        // The global path must be set before GetMeshes, because Init copies it into PathToMeshes.
        ApplicationConfig.MeshAssetFilePath = PathToAssetBundle;
        LoadedMeshesDictionary.Clear();
        GetMeshes(TestLoader);
    }

    public void GetMeshes(GameObject holder)
    {
        // Init refreshes PathToMeshes from the global mesh path before loading.
        Init();
        GetMesh(holder.GetComponentsInChildren<MeshFilter>(true));
    }

    public void GetMeshes(List<GameObject> holder)
    {
        Init();

        var deliver = new List<MeshFilter>();

        foreach (var obj in holder)
        {
            deliver.AddRange(obj.GetComponentsInChildren<MeshFilter>(true));
        }
        GetMesh(deliver.ToArray());
    }

    private bool WasInit = false;

    public void Init()
    {
        ExportES3Settings = new ES3Settings(
            ES3.CompressionType.Gzip,
            ES3.ReferenceMode.ByValue,
            ES3.Format.Binary,
            ES3.EncryptionType.None);
        PathToMeshes = ApplicationConfig.MeshAssetFilePath;
    }

    public void GetMesh(MeshFilter[] f)
    {

        // Only a null array stops here; an empty array logs a count of 0 and returns at the
        // fixedEntries check.
        if (f == null)
        {
            Debug.Log("List Is Empty");
            return;
        }

        Debug.Log($"searching for {f.Length} meshes");

        List<MeshMap> fixedEntries = new List<MeshMap>();

        foreach (var filetr in f)
        {
            // A filter needs loading when it is destroyed, has no shared mesh, or its mesh has no
            // vertices; filters that already have geometry are left alone.
            if (!filetr || filetr.sharedMesh == null || filetr.sharedMesh.vertices.Length == 0)
            {
                Debug.Log($"searching for mesh {filetr.name} From Dictionary");

                // Matches by GameObject, taking the first entry whose MeshFilterRef sits on the
                // same object.
                var map = meshEntries.Find(entry => entry.MeshFilterRef.gameObject == filetr.gameObject);

                Mesh meshToLoad;

                bool IsMeshIdren = false;

                if (map != null)
                {
                    if (LoadedMeshesDictionary.ContainsKey(map.MeshId))
                    {
                        if (LoadedMeshesDictionary.TryGetValue(map.MeshId, out meshToLoad))
                        {
                            Debug.Log($"Found mesh {map.MeshId} From Dictionary");
                            IsMeshIdren = true;
                        }
                        map.MeshFilterRef.sharedMesh = meshToLoad;
                    }
                }
                else
                {
                    Debug.LogError("Mesh is null " + filetr.name);
                }

                // Entries not found in the cache are queued for reading from the file; filters
                // with no entry are only logged.
                if (map != null && !IsMeshIdren)
                {
                    fixedEntries.Add(map);
                }
            }     
        }

        // Returning here means the mesh file is never opened when everything came from the cache
        // or nothing matched.
        if (fixedEntries.Count == 0)
        {
            return;
        }

        // Sorted by MeshId so the file is read in id order.
        fixedEntries = fixedEntries.OrderBy(map => map.MeshId).ToList();

        using FileStream fs = new FileStream(PathToMeshes, FileMode.Open);
        try
        {
            foreach (MeshMap map in fixedEntries)
            {
                // Each entry has its own try, so one bad range or failed deserialization is logged
                // and the remaining meshes still load; e.g. Offset 1024 and Size 512 reads bytes
                // 1024 to 1535.
                try
                {
                    var rawMeshData = ReadFile(fs, map.Offset, map.Size);
                    map.MeshFilterRef.sharedMesh = MeshSerializer.DeserializeMesh(rawMeshData);
                }
                catch (Exception e)
                {
                    Debug.LogError($"Faild loading mesh {e}");
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            fs.Close();
        }
    }
}
