/*
 * Loads a 3D scene packaged as a Unity asset bundle, opens it as a scene and reports progress to a
 * loading page. A load request arrives through the event listener at Load, which cancels any
 * earlier load and then loads a cached file under persistentDataPath, downloads that file first,
 * or fetches the bundle straight from FileId as a URL. LoadBundle then splits an ES3 container
 * into separate bundle and mesh files if needed, loads the bundle (decrypting it when its header
 * is not the UnityFS signature), and LoadSceneCoroutine opens the bundle's first scene. The
 * coroutines share the cancellation source, the tracked coroutine, the web request and download
 * handler, the bundle request, the loaded bundle and the loaded flag. UnloadData and the cancel
 * path tear this state down, and the static Instance points at one live loader.
 */
using System;
using System.Collections;
using System.Linq;
using SELVEVIK.Data;
using SELVEVIK.Modules.Popups;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Utils;
using RTLTMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using System.Threading;
using Frontline.PagesSystem;
using Debug = UnityEngine.Debug;
using UnifiedIO;
using System.Text;
using File = System.IO.File;
using Path = System.IO.Path;


public class AssetBundleLoader : MonoBehaviour
{
    /// <summary>
    /// Shown while a load is running, hidden while the scene itself is loading, and shown again
    /// afterwards.
    /// </summary>
    [SerializeField] private GameObject stopLoadAssetBundleButton;

    [SerializeField] private ScriptableEventInvoker exitDigitalTwinEvent;
    [SerializeField] private ScriptableEventListener failedLoadingDigitalTwinEvent;
    [SerializeField] private ScriptableEventListener startLoadingDigitalTwinEvent;
    [SerializeField] private ScriptableEventInvoker doneLoadingDigitalTwinSceneEvent;
    [SerializeField] private ScriptableEventListener digitalTwinClosedEvent;

    /// <summary>
    /// Wired to Load(FileData) in InitEvents, so raising this event starts a load.
    /// </summary>
    [SerializeField] private ScriptableEventListener<FileData> loadAssetBundleEvent;

    [SerializeField] private ScriptableVariable<Project> activeProject;
    [SerializeField] private ScriptableVariable<Procedure> activeDigitalTwin;

    [SerializeField] private ScriptableEventInvoker<ItemLoadEventData> digitalTwinLoadingProgressEvent;

    [SerializeField] private ScriptableEventListener cancelDigitalTwinLoadEvent;
    [SerializeField] private KnowledgeBaseLocalService knowledgeBaseLocalService;
    [SerializeField] private Page digitalTwinLoadingPage;
    /// <summary>
    /// Reassigned in InitData from the global registry through an out parameter, so the Inspector
    /// value does not survive Awake.
    /// </summary>
    [SerializeField] private ScriptableVariable<string> activeDigitalTwinId;

    /// <summary>
    /// The first loader to wake claims this; OnDestroy hands it to another loader that is not being
    /// destroyed.
    /// </summary>
    public static AssetBundleLoader Instance;

    public UnityEvent OnOpenVirtualRoom = new UnityEvent();
    public UnityEvent OnLoadStarted;
    public UnityEvent OnLoadDone;
    public UnityEvent OnLoadFailed;
    public UnityEventBool OnVirtualRoomStateChange = new UnityEventBool();
    public UnityEventFloat OnDownloadProgress;
    public UnityEventFloat OnLoadUpdateEvent = new UnityEventFloat();
    public UnityEvent OnLoadSceneDone;
    public UnityEvent OnCloseEvent;

    public Text Text;
    public bool LoadAdditive = false;
    public bool LoadOnStart = false;
    public bool OverridePath = false;
    public bool LoadFromStreamingAssets = false;
    public string UrlForTesting = "http://localhost/uploads";
    public string BundleNameForTesting = "";
    public string DynamicScene;
    /// <summary>
    /// Set by whichever load path ran; LoadBundle treats null after loading as a failure.
    /// </summary>
    private AssetBundle myLoadedAssetBundle;
    private UnityWebRequest webRequest;
    private DownloadHandlerFile downloadHandler;
    private Timer<ProcedureLoadTimeData> procedureLoadTimer = new Timer<ProcedureLoadTimeData>();
    private string error = "";
    private Timer<ProcedureinitializationTimeData> procedureInitTimer = new Timer<ProcedureinitializationTimeData>();
    private ItemLoadEventData itemLoadEventData = new ItemLoadEventData();
    public FileData ActivefileData = new FileData();
    /// <summary>
    /// At most one bundle request is tracked; LoadBundleAsync waits until this is null before it
    /// starts another, and the unload and cancel paths set it back to null.
    /// </summary>
    private AssetBundleCreateRequest assetBundleRequest;
    /// <summary>
    /// These static globals are shared by every loader and are filled by InitData during Awake.
    /// </summary>
    private static ScriptableVariable<bool> deleteLastBuild;
    private static ScriptableVariable<bool> needToSaveDigitalTwinLocal;
    private static ScriptableVariable<string> lastDigitalTwinFileId;
    /// <summary>
    /// Set true as soon as a scene load starts and cleared by unload or cancel; while it is true
    /// LoadBundle refuses to load another bundle.
    /// </summary>
    private bool loaded = false;
    private Coroutine performanceGatheringCoroutine;
    private Coroutine catchCoroutine;
    private Coroutine catchSceneCoroutine;
    private AsyncOperation unloadUnusedDataTask;
    /// <summary>
    /// Replaced on every Load; the scene completion callback keeps the token from its own load, so
    /// only that load's cancellation affects it.
    /// </summary>
    private CancellationTokenSource wasLoadingCanceled;
    /// <summary>
    /// Static flag, set true before the bundle loads and false only after LoadSceneCoroutine
    /// returns on the success path.
    /// </summary>
    public static bool IsLoading;
    public bool useProjectFileManager = true; // use this to save a file localy
    /// <summary>
    /// Used as the return channel of BundelFileHeandler, because a coroutine cannot return a value.
    /// </summary>
    public string LoadBundlePath = "";
    public event Action<Procedure, FileData> OnDownloadSuccess;
    private bool isDestroyed;

    // Use this for initialization
    void Awake()
    {
        // Duplicate loaders still run InitData and InitEvents below; only Start checks the
        // singleton.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.LogWarning($"AssetBundleLoader already exists ==> {this} != {Instance}");
        }

        InitData();
        InitEvents();
    }

    private void InitData()
    {
        // Globals are looked up by display name, so these strings must match the registry entries
        // exactly.
        GlobalScriptableData.TryToGetScriptableVariable("Delete Last Build", out deleteLastBuild);
        GlobalScriptableData.TryToGetScriptableVariable("Last Digital Twin File Id", out lastDigitalTwinFileId);
        GlobalScriptableData.TryToGetScriptableVariable("Need To Save Digital Twin Local", out needToSaveDigitalTwinLocal);
        GlobalScriptableData.TryToGetScriptableVariable("Active Digital Twin Id", out activeDigitalTwinId);
    }

    private void InitEvents()
    {
        // Each connection forwards the scriptable event to the matching UnityEvent or method on
        // this loader.
        ScriptableDataUtils.Connect(digitalTwinClosedEvent, this, OnCloseEvent.Invoke);
        ScriptableDataUtils.Connect(failedLoadingDigitalTwinEvent, this, OnLoadFailed.Invoke);
        ScriptableDataUtils.Connect(startLoadingDigitalTwinEvent, this, OnLoadStarted.Invoke);

        ScriptableDataUtils.Connect(loadAssetBundleEvent, this, Load);
        ScriptableDataUtils.Connect(cancelDigitalTwinLoadEvent, this, CancelLoadingAndGoBack);
    }

    private void DeInitEvents()
    {
    }

    private void Start()
    {
        // Only the singleton runs the test load and subscribes to the global unload.
        if (Instance != this)
        {
            return;
        }

        if (LoadOnStart)
        {
            // remote keeps its default false, so this test path is read as a local file through
            // LoadBundleAsync.
            StartCoroutine(LoadBundle(Path.Combine(UrlForTesting, BundleNameForTesting)));
        }

        // Removing before adding leaves exactly one subscription of this method.
        Functions.OnUnloadData.RemoveListener(UnloadData);
        Functions.OnUnloadData.AddListener(UnloadData);
    }

    private void SetLoadingValue(ItemLoadEventData data)
    {
        digitalTwinLoadingProgressEvent.Invoke(data);
    }

    /// <summary>
    /// Single-argument overload so the scriptable event listener can bind to it.
    /// </summary>
    public void Load(FileData fileData)
    {
        Load(fileData, false);
    }

    public async void Load(FileData fileData, bool isFromImmersive)
    {
        // Any earlier load is cancelled before the source is replaced. Its coroutine and request are
        // stopped, and its scene completion callback sees the old token and unloads.
        if (wasLoadingCanceled != null)
        {
            wasLoadingCanceled.Cancel();
            if (catchCoroutine != null)
            {
                StopCoroutine(catchCoroutine);
                catchCoroutine = null;
            }
            AbortWebRequest();
        }

        // A fresh source per load, so LoadFromPath and LoadBundle check only this load's token.
        wasLoadingCanceled = new CancellationTokenSource();

        ActivefileData = fileData;
        // Cleared so the previous scene name is not reused; LoadSceneCoroutine sets it again from
        // the new bundle.
        DynamicScene = null;
        if (stopLoadAssetBundleButton)
        {
            stopLoadAssetBundleButton.SetActive(true);
        }

        if (!isFromImmersive)
        {
            // Loads started from immersive mode keep the current page instead of switching to the
            // loading page.
            PagesService.SwitchPage(digitalTwinLoadingPage);
        }

        itemLoadEventData.Status = "LOADING";
        itemLoadEventData.Progress = 0;
        itemLoadEventData.ItemName = ActivefileData.FileName;
        SetLoadingValue(itemLoadEventData);

        OnLoadStarted.Invoke();
        if (fileData != null)
        {
            // With local saving on, the file is cached at persistentDataPath/_id and reused when
            // it exists; otherwise it is downloaded there first. With saving off, FileId is
            // fetched over HTTP into memory and nothing is written to disk.
            if (needToSaveDigitalTwinLocal.Value)
            {
                var localPath = Path.Combine(Application.persistentDataPath, fileData._id);
                Debug.Log(localPath);
                if (File.Exists(localPath))
                {
                    catchCoroutine = StartCoroutine(LoadBundle(localPath));
                }
                else
                {
                    catchCoroutine = StartCoroutine(DownloadBundleFromWeb(fileData.FileId, localPath));
                }
            }
            else
            {
                catchCoroutine = StartCoroutine(LoadBundle(fileData.FileId, true));
            }
        }

        // The catalog lists load alongside the bundle; LoadSceneCoroutine waits on
        // PartsCatalogLists.isLoading before activating the scene.
        PartsCatalogLists.GetAllLists(activeDigitalTwinId.Value);
    }

    /// <summary>
    /// Reads a bundle from disk, waits for any earlier bundle request to clear, and loads from
    /// memory when the file is encrypted or directly from the file otherwise.
    /// </summary>
    public IEnumerator LoadBundleAsync(string path)
    {
        Debug.Log("Loading bundle from file");
        itemLoadEventData.Status = "LOADING";
        itemLoadEventData.Progress = 0;
        SetLoadingValue(itemLoadEventData);

        OnLoadUpdateEvent.Invoke(0);

        yield return new WaitWhile(() => assetBundleRequest != null);

        // The whole file is read into memory even when it is not encrypted, because the header
        // check needs its bytes.
        var fusionFile = UnifiedIO.File.ReadAllBytes(path);
        if (CheckIfFileEncrypted(fusionFile))
        {
            Debug.Log("Decrypting Fusion File");
            var decryptedBytes = new AES_Encryptor().Decrypt(fusionFile, AES_Encryptor.ENCRYPTION_KEY);
            assetBundleRequest = AssetBundle.LoadFromMemoryAsync(decryptedBytes);
        }
        else
        {
            assetBundleRequest = AssetBundle.LoadFromFileAsync(path);
        }
        
        // Reports progress every frame until the request reports both full progress and done.
        while (!(assetBundleRequest.progress >= 1 && assetBundleRequest.isDone))
        {
            itemLoadEventData.Status = "LOADING";
            // Scales progress by 11/9 and clamps it, so the bar fills at 0.9 raw progress; for
            // example 0.45 becomes 0.55 and 0.9 becomes 1.
            itemLoadEventData.Progress = Mathf.Clamp01(11 * assetBundleRequest.progress / 9);
            SetLoadingValue(itemLoadEventData);
            OnLoadUpdateEvent.Invoke(assetBundleRequest.progress);
            yield return null;
        }

        yield return assetBundleRequest;

        myLoadedAssetBundle = assetBundleRequest.assetBundle;

        // On failure the field stays null, and LoadBundle reports the error from that.
        if (myLoadedAssetBundle == null)
        {
            Debug.Log("Failed to load AssetBundle!");
            yield break;
        }
    }
    
    /// <summary>
    /// Treats the file as encrypted unless its first 7 bytes read as the ASCII text "UnityFS", the
    /// header of an uncompressed-container Unity bundle.
    /// </summary>
    private bool CheckIfFileEncrypted(byte[] fusionFile)
    {
        var unityFSSignature = "UnityFS".ToCharArray();
        var fileSignature = new byte[unityFSSignature.Length];
        // 7 is the length of "UnityFS", so exactly the signature bytes are compared.
        Array.Copy(fusionFile, 0, fileSignature, 0, 7);
        var fileSignatureRead = Encoding.UTF8.GetString(fileSignature).ToCharArray();
        return !fileSignatureRead.SequenceEqual(unityFSSignature);
    }

    /// <summary>
    /// Streams the file straight to localPath through DownloadHandlerFile, shows progress, and on
    /// success hands the saved file to LoadBundle with isNew set.
    /// </summary>
    public IEnumerator DownloadBundleFromWeb(string url, string localPath)
    {
        SystemAudioManager.Say("Downloading the digital twin ");
        webRequest = new UnityWebRequest(url);
        webRequest.method = UnityWebRequest.kHttpVerbGET;
        downloadHandler = new DownloadHandlerFile(localPath);
        // An aborted download deletes its partial file, so the cache check in Load cannot later
        // mistake it for a finished file.
        downloadHandler.removeFileOnAbort = true;
        webRequest.downloadHandler = downloadHandler;
        webRequest.SendWebRequest();

        bool isTotalSizeEstimated = false;
        ulong estimatedTotalSize = 0;

        while (!webRequest.isDone)
        {
            if (!isTotalSizeEstimated && (webRequest.downloadProgress > 0))
            {
                // Estimates the total size once, at the first nonzero progress: for example 5 MB
                // downloaded at progress 0.1 gives an estimate of 50 MB.
                estimatedTotalSize = (ulong)(webRequest.downloadedBytes / webRequest.downloadProgress);
                isTotalSizeEstimated = true;
            }

            float downloadedMB = (float)(webRequest.downloadedBytes) / 1024 / 1024;
            float totalMB = (float)(estimatedTotalSize) / 1024 / 1024;

            // Until a size estimate exists, the status shows no megabyte figures.
            if (downloadedMB == 0 || estimatedTotalSize == 0)
            {
                itemLoadEventData.Status = $"DOWNLOADING";
                itemLoadEventData.Progress = webRequest.downloadProgress;
                SetLoadingValue(itemLoadEventData);
            }
            else
            {
                // Whole megabytes, for example "DOWNLOADING\n 12/50MB" for 12.3 MB of an estimated
                // 50 MB.
                itemLoadEventData.Status = $"DOWNLOADING\n {downloadedMB:F0}/{totalMB:F0}MB";
                itemLoadEventData.Progress = webRequest.downloadProgress;
                SetLoadingValue(itemLoadEventData);
            }

            OnDownloadProgress.Invoke(webRequest.downloadProgress);
            yield return new WaitForEndOfFrame();
        }

        // On failure the partial file is deleted so the next Load downloads again instead of
        // loading a broken file.
        if (webRequest.result == UnityWebRequest.Result.ConnectionError || webRequest.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(webRequest.error);
            ResetWebRequestAndDownloadHandler();
            if (File.Exists(localPath))
            {
                File.Delete(localPath);
            }
            OnLoadFailed.Invoke();
        }
        else
        {
            Debug.Log("Download saved to: " + localPath.Replace("/", "\\") + "\r\n" + webRequest.error);
            // isNew lets BundelFileHeandler extract an ES3 container once; catchCoroutine is
            // replaced so a later Load or ClearMemory can stop this load.
            catchCoroutine = StartCoroutine(LoadBundle(localPath, false, true));

            if (useProjectFileManager)
            {
                // With the project file manager enabled, records the downloaded file against the
                // active project and procedure.
                knowledgeBaseLocalService.SaveDigitalTwinMap(activeProject.Value, activeDigitalTwin.Value, ActivefileData);
            }


            OnDownloadSuccess?.Invoke(activeDigitalTwin.Value, ActivefileData);
        }

        // Runs on both branches; on the failure path the fields are already null, so the second
        // reset disposes nothing.
        ResetWebRequestAndDownloadHandler();
    }

    public void LoadTest(string path)
    {
        StartCoroutine(LoadBundle(path));
    }

    /// <summary>
    /// Main load pipeline: delete the previous cached file if configured, resolve an ES3 container
    /// into a bundle path, free memory, unload old bundles, load the new bundle, then open its
    /// scene and leave the loading page.
    /// </summary>
    IEnumerator LoadBundle(string path = "", bool remote = false, bool isNew = false)
    {
        SystemAudioManager.Say("Loading the digital twin , This menu may disappear a few times for up to 40 seconds in the process as we load the 3d files and animations");
        ApplicationConfig.IsSeperatedMeshes = false;
        DeleteLastDigitalTwinFileIfNeeded();
        LoadBundlePath = path;
        // BundelFileHeandler writes the resolved path into LoadBundlePath, and the next line reads
        // it back.
        yield return BundelFileHeandler(LoadBundlePath, isNew);
        path = LoadBundlePath;
        yield return ClearMemoryTemporaryEnumerator();

        IsLoading = true;
        itemLoadEventData.Status = "LOADING";

        // Unloads every loaded bundle, keeping its loaded objects, so an earlier bundle does not
        // stay loaded next to the new one.
        yield return UnloadUnusedData(true);

        Debug.Log($"Loading Bundle from '{path}'");

        // A scene from an earlier bundle is still open; it has to go through UnloadData or a
        // cancel first, and this branch only falls through to GoBack.
        if (loaded)
        {
            Debug.Log("can't load twice");
        }
        else
        {
            Debug.Log("downloading scene");

            if (LoadFromStreamingAssets)
            {
                yield return LoadFromStreamingAssetsCrt();
            }
            else
            {
                // loaderType is fixed at 0, so the remote flag alone chooses between the file
                // loader and the HTTP loader.
                int loaderType = 0;
                procedureLoadTimer.Start();
                switch (loaderType)
                {
                    case 0:
                    if (!remote)
                        yield return LoadBundleAsync(path);
                    else
                        yield return LoadFromPath(path);
                    break;
                }
            }

            // A null bundle means failure; error holds a message only when the streaming-assets or
            // HTTP loader set one.
            if (myLoadedAssetBundle == null)
            {
                Debug.Log($"Error: {error}");
                Text.text = "";
            }
            else
            {
                // A failing OnLoadDone listener is logged and does not stop the scene from
                // loading.
                try
                {
                    OnLoadDone.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }

                procedureLoadTimer.Stop(new ProcedureLoadTimeData());


                yield return ClearMemoryTemporaryEnumerator();
                // A cancel that arrives during the memory clear stops here, before the scene
                // loads; this also skips the GoBack below, which CancelLoadingAndGoBack does
                // itself.
                if (wasLoadingCanceled != null && wasLoadingCanceled.IsCancellationRequested)
                {
                    yield break;
                }

                yield return LoadSceneCoroutine();
                IsLoading = false;
            }
        }


        yield return null;
        // Leaves the loading page whether the load succeeded, failed or was refused as a second
        // load.
        PagesService.GoBack();
    }

    /// <summary>
    /// If the input is an ES3 container, points loading at inputPath+"bundle" and the mesh data at
    /// inputPath+"MeshData"; for example ".../abc" becomes ".../abcbundle" and ".../abcMeshData".
    /// The files are extracted only for a fresh download whose bundle file does not exist yet; a
    /// cached container is assumed to have been extracted earlier.
    /// </summary>
    private IEnumerator BundelFileHeandler(string inputPath, bool isNew)
    {
        string bundelFilePath = inputPath + "bundle";
        if (CheckIfBundleFile(inputPath))
        {
            //check if bundle file was already sepreated.
            if (isNew)
            {
                if (UnifiedIO.File.Exists(bundelFilePath))
                {
                    Debug.Log($"Found local bundleID {ApplicationConfig.MeshAssetFilePath}");
                }
                else
                {
                    //Save a seperated Asset Bundle To disk
                    yield return CreateNewFilesFromBundelFile(inputPath, ApplicationConfig.AssetBundleKeyName, bundelFilePath);

                    //Save the rest of the data as mesh file
                    yield return CreateNewFilesFromBundelFile(inputPath, ApplicationConfig.MeshesKeyName, inputPath + "MeshData");
                    Debug.Log($"Saved local bundleID {ApplicationConfig.MeshAssetFilePath}");
                }
            }

            // Tells other code that the meshes live in the separate MeshData file rather than
            // inside the bundle.
            ApplicationConfig.IsSeperatedMeshes = true;
            ApplicationConfig.MeshAssetFilePath = inputPath + "MeshData";
            inputPath = bundelFilePath;
        }

        LoadBundlePath = inputPath;
    }

    /// <summary>
    /// Tries to read the ES3 key list with the same settings used for extraction; any exception
    /// means the file is not a container and the path is used unchanged.
    /// </summary>
    private bool CheckIfBundleFile(string bundelFilePath)
    {
        var newFileSettings = new ES3Settings(ES3.CompressionType.Gzip, ES3.ReferenceMode.ByValue, ES3.Format.Binary_Alpha, ES3.EncryptionType.None);
        try
        {
            var keys = ES3.GetKeys(bundelFilePath, newFileSettings);
            Debug.Log($"{bundelFilePath} is a bundle file");
            Debug.Log($"the keys are {keys}");
            return true;
        }
        catch (System.Exception _)
        {
            Debug.Log($"{bundelFilePath} is not a bundle file");
            return false;
        }
    }

    /// <summary>
    /// Loads the byte array stored under dataKey and writes it to newFilesPath only when it is
    /// non-empty, then frees memory.
    /// </summary>
    private IEnumerator CreateNewFilesFromBundelFile(string bundelFilePath, string dataKey, string newFilesPath)
    {
        var newFileSettings = new ES3Settings(ES3.CompressionType.Gzip, ES3.ReferenceMode.ByValue, ES3.Format.Binary_Alpha, ES3.EncryptionType.None);
        byte[] myLoadedAssetBundle = ES3.Load<byte[]>(dataKey, bundelFilePath, newFileSettings);
        Debug.Log($"loaded data from {bundelFilePath} with key {dataKey} and size {myLoadedAssetBundle.Length}");
        if (myLoadedAssetBundle != null && myLoadedAssetBundle.Length != 0)
        {
            UnifiedIO.File.WriteBytes(newFilesPath, myLoadedAssetBundle);
        }
        Debug.Log($"saved data to {newFilesPath} with size {myLoadedAssetBundle.Length}");
        // Drops the local reference to the large array before the collection below runs.
        myLoadedAssetBundle = Array.Empty<byte>();
        yield return ClearMemoryTemporaryEnumerator();
    }

    /// <summary>
    /// When the delete flag is set, removes the cached file named by the last digital twin file id
    /// before the new load starts.
    /// </summary>
    private static void DeleteLastDigitalTwinFileIfNeeded()
    {
        if (deleteLastBuild.Value)
        {
            var localPath = Path.Combine(Application.persistentDataPath, lastDigitalTwinFileId.Value);
            if (UnifiedIO.File.Exists(localPath))
            {
                UnifiedIO.File.Delete(localPath);
                Debug.Log($"Deleted old file {localPath}");
            }
        }
    }

    /// <summary>
    /// Only raises the exit event; unloading happens through UnloadData.
    /// </summary>
    public void Close3D()
    {
        exitDigitalTwinEvent?.Invoke();
    }

    /// <summary>
    /// Starts LoadSceneCoroutine through the helper, which logs any exception it throws, then
    /// immediately clears memory and unused data.
    /// </summary>
    void LoadScene()
    {
        procedureInitTimer.Start(new ProcedureinitializationTimeData());
        CoroutineHelpMethods.StartTryCatchCoroutine(this, LoadSceneCoroutine(), (e) =>
        {
            if (e != null)
            {
                Debug.LogError(e.Message);
            }
        });

        ClearMemoryAndUnusedData();
    }

    /// <summary>
    /// Opens the first scene of a scene bundle, replacing the open scenes unless LoadAdditive is
    /// set, and waits for both the scene and the catalog lists before announcing completion.
    /// </summary>
    IEnumerator LoadSceneCoroutine()
    {
        if (myLoadedAssetBundle.isStreamedSceneAssetBundle)
        {
            if (stopLoadAssetBundleButton)
            {
                stopLoadAssetBundleButton.SetActive(false);
            }

            // Only the bundle's first scene is opened.
            DynamicScene = myLoadedAssetBundle.GetAllScenePaths()[0];
            Debug.Log("start loading DynamicScene " + DynamicScene);
            // Set before the async load so a LoadBundle running in the meantime refuses a second
            // load.
            loaded = true;

            // SceneManager loads by name, so for example "Assets/Twins/Plant.unity" becomes
            // "Plant".
            var scenePath = Path.GetFileNameWithoutExtension(DynamicScene);
            var loadingScene = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scenePath, LoadAdditive ? UnityEngine.SceneManagement.LoadSceneMode.Additive : UnityEngine.SceneManagement.LoadSceneMode.Single);


            // The token is captured now; if a later Load cancels this source, the completion
            // callback unloads this scene. Without a source the token can never be cancelled.
            var token = wasLoadingCanceled?.Token ?? CancellationToken.None;
            loadingScene.completed += CheckForCancellation(scenePath, token);


            while (!loadingScene.isDone)
            {
                yield return null;
            }

            yield return new WaitWhile(() => PartsCatalogLists.isLoading);

            // Makes the loaded scene active, so new GameObjects and the scene's lighting belong to
            // it.
            UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName(scenePath));

            Debug.Log(" Done loading DynamicScene " + DynamicScene);

            // Unloads the bundle with unloadAllLoadedObjects false, so the objects of the open
            // scene stay alive.
            yield return ClearMemoryFinalEnumerator(true);
            OnLoadSceneDone.Invoke();
            doneLoadingDigitalTwinSceneEvent.Invoke();
            procedureInitTimer.Stop();
            ApplicationConfig.Is3DActive = true;
        }
        else
        {
            Debug.LogError("Not a StreamedSceneAssetBundle");
        }

        // Started even when the bundle held no scene.
        performanceGatheringCoroutine = StartCoroutine(PerformanceGathering());

        if (stopLoadAssetBundleButton)
        {
            stopLoadAssetBundleButton.SetActive(true);
        }
    }

    /// <summary>
    /// Builds the completion callback that closes over one load's token and scene name.
    /// </summary>
    private Action<AsyncOperation> CheckForCancellation(string scenePath, CancellationToken token)
    {
        return (operation) =>
        {
            if (token.IsCancellationRequested)
            {
                UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(scenePath);
            }
        };
    }

    /// <summary>
    /// Takes a first performance sample after 5 seconds and another every 300 seconds, until
    /// UnloadData or StopAllCoroutines stops it.
    /// </summary>
    IEnumerator PerformanceGathering()
    {
        yield return new WaitForSeconds(5f);
        var timer = new Timer<ProcedurePerformanceData>();
        timer.StartWithFixedTime(this, new ProcedurePerformanceData(this, 10, 5f), 10.5f);
        while (true)
        {
            yield return new WaitForSeconds(300f);
            timer.StartWithFixedTime(this, new ProcedurePerformanceData(this, 10, 5f), 10.5f);
        }
    }

    /// <summary>
    /// Loads the test bundle from StreamingAssets through the legacy WWW cache, with cache version
    /// 1.
    /// </summary>
    private IEnumerator LoadFromStreamingAssetsCrt()
    {
        WWW www = WWW.LoadFromCacheOrDownload(Path.Combine(Application.streamingAssetsPath, BundleNameForTesting), 1);
        yield return www;
        error = www.error;
        if (string.IsNullOrEmpty(www.error))
        {
            myLoadedAssetBundle = www.assetBundle;
        }
        else
        {
            error = www.error;
        }
    }

    /// <summary>
    /// Downloads the whole bundle into memory, decrypts it when needed and loads it from memory; a
    /// cancel during the download returns without setting the bundle.
    /// </summary>
    private IEnumerator LoadFromPath(string path)
    {
        var www = UnityWebRequest.Get(path);
        www.SendWebRequest();
        while (!www.isDone)
        {
            // Only Load starts this path with remote true, and it always creates the token source
            // first.
            if (wasLoadingCanceled.IsCancellationRequested)
            {
                yield break;
            }
            itemLoadEventData.Status = "LOADING";
            itemLoadEventData.Progress = www.downloadProgress;
            SetLoadingValue(itemLoadEventData);

            OnLoadUpdateEvent.Invoke(www.downloadProgress);
            yield return null;
        }

        // An empty or null error string means the request succeeded.
        if (string.IsNullOrEmpty(www.error))
        {
            var fusionFile = www.downloadHandler.data;
            if (CheckIfFileEncrypted(fusionFile))
            {
                Debug.Log("Decrypting Fusion File");
                fusionFile = new AES_Encryptor().Decrypt(fusionFile, AES_Encryptor.ENCRYPTION_KEY);
            }

            assetBundleRequest = AssetBundle.LoadFromMemoryAsync(fusionFile);
            yield return assetBundleRequest;

            myLoadedAssetBundle = assetBundleRequest.assetBundle;

            www.Dispose();
        }
        else
        {
            error = www.error;
        }
    }

    /// <summary>
    /// Does nothing unless a scene was loaded. It unloads the scene together with its embedded
    /// objects and then finishes cleanup, either when that unload completes or at once when there
    /// was no scene to unload.
    /// </summary>
    public void UnloadData()
    {
        if (!loaded)
        {
            return;
        }

        if (performanceGatheringCoroutine != null)
        {
            StopCoroutine(performanceGatheringCoroutine);
        }
        AsyncOperation operation = null;
        try
        {
            Debug.Log("AssetBundleLoader: start unloading scene");
            // Finds the scene by the file name stored from the bundle's first scene path.
            var unloadingScene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(Path.GetFileNameWithoutExtension(DynamicScene));
            if (unloadingScene.isLoaded && unloadingScene.IsValid())
            {
                operation = UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(unloadingScene, UnityEngine.SceneManagement.UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError($"Failed to unload scene {ex}");
        }

        if (operation != null)
        {
            // The bundle is unloaded only after the scene unload has completed.
            operation.completed += _ =>
            {
                Debug.Log("Scene Unloaded.. starting FinisheUnloadDataAndClearMemmory");
                FinishUnloadDataAndClearMemory();
            };
        }
        else
        {
            Debug.Log("Scene was not unloaded.. starting FinisheUnloadDataAndClearMemmory");
            FinishUnloadDataAndClearMemory();
        }
    }

    /// <summary>
    /// Unload(true) destroys every object loaded from the bundle, then the loaded flag,
    /// OnCloseEvent and the memory cleanup follow.
    /// </summary>
    private void FinishUnloadDataAndClearMemory()
    {
        if (myLoadedAssetBundle != null)
        {
            myLoadedAssetBundle.Unload(true);
        }

        loaded = false;
        OnCloseEvent.Invoke();
        ClearMemoryAndUnusedData();
        // Started after ClearMemoryAndUnusedData, whose StopAllCoroutines would otherwise end it.
        StartCoroutine(ClearMemoryFinalEnumerator(true, true));
        ApplicationConfig.IsHeavyModel = false;
        ApplicationConfig.IsSeperatedMeshes = false;
    }

    /// <summary>
    /// Frees unreferenced assets and, when asked, unloads the tracked bundle and every loaded
    /// bundle while keeping their loaded objects.
    /// </summary>
    private IEnumerator UnloadUnusedData(bool unloadAssetBundle = false)
    {
        yield return Resources.UnloadUnusedAssets();
        if (unloadAssetBundle && assetBundleRequest != null)
        {
            if (assetBundleRequest.assetBundle != null)
            {
                assetBundleRequest.assetBundle.Unload(false);
            }
            assetBundleRequest = null;
        }

        if (unloadAssetBundle)
        {
            AssetBundle.UnloadAllAssetBundles(false);
        }

        unloadUnusedDataTask = null;
    }

    /// <summary>
    /// True for a request other than the current one, or for the current one while no scene name is
    /// set; for example the current request with DynamicScene set gives false.
    /// </summary>
    private bool CanUnloadCashedAssetBundle(AssetBundleCreateRequest cashedRequest)
    {
        return cashedRequest != assetBundleRequest || cashedRequest == assetBundleRequest && DynamicScene == null;
    }

    /// <summary>
    /// True when no bundle request is tracked or the tracked one has finished.
    /// </summary>
    private bool LoadingAssetBundleFinished => assetBundleRequest == null || assetBundleRequest.isDone;

    private void CancelLoadingAndGoBack()
    {
        SystemAudioManager.Stop();
        CancelLoading();
        PagesService.GoBack();
    }

    /// <summary>
    /// Cancels the token, stops every coroutine including the helper's cached ones, and only then
    /// starts the cleanup, which StopAllCoroutines would otherwise stop.
    /// </summary>
    public void CancelLoading()
    {
        wasLoadingCanceled?.Cancel();
        CoroutineHelpMethods.StopAllCashedCoroutine(this);
        StopAllCoroutines();
        StartCoroutine(CancelLoadingCoroutine());
    }

    /// <summary>
    /// Aborts any download, waits for a pending bundle request to finish, then unloads the bundle
    /// it produced.
    /// </summary>
    private IEnumerator CancelLoadingCoroutine()
    {
        AbortWebRequest();
        yield return new WaitUntil(() => LoadingAssetBundleFinished);
        UnloadCashedAssetBundle();
    }

    /// <summary>
    /// Clears loaded so the next LoadBundle is not refused.
    /// </summary>
    private void UnloadCashedAssetBundle()
    {
        if (assetBundleRequest != null && assetBundleRequest.assetBundle != null)
        {
            assetBundleRequest.assetBundle.Unload(false);
        }
        loaded = false;
        assetBundleRequest = null;
    }

    /// <summary>
    /// Forces a garbage collection, optionally after unloading unused assets, and logs the managed
    /// heap size before and after.
    /// </summary>
    public IEnumerator ClearMemoryTemporaryEnumerator(bool unloadUnusedAssets = false)
    {
        Debug.Log($"memory before Temporary clear ==> {GC.GetTotalMemory(false)}");
        if (unloadUnusedAssets)
        {
            yield return Resources.UnloadUnusedAssets();
            GC.Collect();
        }
        else
        {
            GC.Collect();
        }
        Debug.Log($"memory after Temporary clear ==> {GC.GetTotalMemory(false)}");
    }

    /// <summary>
    /// Like the temporary clear, but also disposes the web request and unloads both tracked bundles
    /// with the given flag.
    /// </summary>
    public IEnumerator ClearMemoryFinalEnumerator(bool unloadAssetBundle, bool unloadAllLoadedObjects = false)
    {
        Debug.Log($"memory before Final clear ==> {GC.GetTotalMemory(false)}");
        yield return Resources.UnloadUnusedAssets();
        ResetWebRequestAndDownloadHandler();
        if (unloadAssetBundle)
        {
            if (assetBundleRequest != null)
            {
                if (assetBundleRequest.assetBundle != null)
                {
                    assetBundleRequest.assetBundle.Unload(unloadAllLoadedObjects);
                }
                assetBundleRequest = null;
            }
            if (myLoadedAssetBundle != null)
            {
                myLoadedAssetBundle.Unload(unloadAllLoadedObjects);
            }
        }

        GC.Collect();
        Debug.Log($"memory after Final clear ==> {GC.GetTotalMemory(false)}");
    }

    /// <summary>
    /// Stops the tracked load coroutine and all other coroutines, but only when a load coroutine is
    /// tracked.
    /// </summary>
    [ContextMenu("Clear Memory")]
    public void ClearMemory()
    {
        if (catchCoroutine != null)
        {
            StopCoroutine(catchCoroutine);
            catchCoroutine = null;
            CoroutineHelpMethods.StopAllCashedCoroutine(this);
            StopAllCoroutines();
        }
    }

    [ContextMenu("Clear Memory and Unused Data")]
    public void ClearMemoryAndUnusedData()
    {
        Debug.Log("start clear memory and unused data");
        if (catchCoroutine != null)
        {
            StopCoroutine(catchCoroutine);
            catchCoroutine = null;
            CoroutineHelpMethods.StopAllCashedCoroutine(this);
            StopAllCoroutines();
        }
        StartCoroutine(UnloadUnusedData(true));
        Debug.Log("end clear memory and unused data");
    }

    /// <summary>
    /// Aborts the in-flight download and disposes both objects, so a half-written file is removed
    /// by the handler.
    /// </summary>
    private void AbortWebRequest()
    {
        if (webRequest != null || downloadHandler != null)
        {
            webRequest.Abort();
            ResetWebRequestAndDownloadHandler();
        }
    }

    /// <summary>
    /// The fields are nulled after disposal so later checks see that no request is running.
    /// </summary>
    private void ResetWebRequestAndDownloadHandler()
    {
        Debug.Log("start reset webRequest and downloadHandler");
        webRequest?.Dispose();
        downloadHandler?.Dispose();
        webRequest = null;
        downloadHandler = null;
        Debug.Log("end reset webRequest and downloadHandler");
    }

    /// <summary>
    /// Marks this loader as destroyed and hands Instance to the first other loader found, including
    /// inactive ones, that is not also being destroyed.
    /// </summary>
    private void OnDestroy()
    {
        DeInitEvents();

        isDestroyed = true;
        Instance = null;
        var allInstances = FindObjectsOfType<AssetBundleLoader>(true);
        foreach (var item in allInstances)
        {
            if (!item.isDestroyed)
            {
                Instance = item;
                break;
            }
        }
    }
}
