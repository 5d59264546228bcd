/*
 * Loads a digital twin as a GameObject. It takes a local file when DigitalTwinDataBase has a
 * record for the procedure, and otherwise downloads the file first and saves a record. With
 * caching on, it tries the cache first. On a miss it builds the object from the file, caches it,
 * then reads the cache again to resolve. Building reads the file's version and sizes, rejects
 * files newer than VERSION, extracts the scene file, loads it twice through ES3, imports meshes,
 * applies active states and cleans up. Results, progress and errors are all reported through a
 * Deferred.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Cysharp.Threading.Tasks;
using Frontline.Data;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using ES3Internal;
using UnityEngine;
using Teldazo.Modules.WELSANIA;
using UnityEngine.Networking;
using Object = UnityEngine.Object;
using Try = SELVEVIK.FunctionalPatterns.Try;

namespace Frontline.Modules.WELSANIA
{
    public static class DigitalTwinImporter
    {
        /// <summary>
        /// A found record loads the local file named by its FileId; a failed lookup downloads, with
        /// UsePooling passed on as the cache flag.
        /// </summary>
        public static Promise<GameObject> LoadDigitalTwin(WELSANIARequest data)
        {
            return DigitalTwinDataBase
                .Load(data.ProcedureIdentifier)
                .Match(fileData => LoadLocalDigitalTwin(fileData.FileId, data.UsePooling),
                    _ => DownloadDigitalTwin(data, data.UsePooling));
        }

        private static Promise<GameObject> DownloadDigitalTwin(WELSANIARequest data, bool useCache = true)
        {
            var deferred = new Deferred<GameObject>();

            //async void function call that will end the promise
            LoadDigitalTwinAfterDownloading(deferred, data, useCache).Forget();

            return deferred.Promise;
        }

        /// <summary>
        /// The method is fire-and-forget, so failures reach the caller only through the deferred: a
        /// failed download rejects it, and a success starts the normal load pipeline on the
        /// downloaded path.
        /// </summary>
        private static async UniTaskVoid LoadDigitalTwinAfterDownloading(Deferred<GameObject> deferred, WELSANIARequest data, bool useCache)
        {
            Try<string> tempWelsaniaPath = await DownloadDigitalTwin(data, deferred);

            tempWelsaniaPath.Match(path =>
            {
                // load a downloaded welsania
                var fileCache = LoadDigitalTwinPipeline(deferred, path, useCache);
                fileCache.Forget();
            }, deferred.Reject);
        }

        private static async UniTask<Try<string>> DownloadDigitalTwin(WELSANIARequest data, Deferred<GameObject> deferred)
        {
            // The request is built from the remote FileId before the next line overwrites FileId
            // with the local path, so these two lines must stay in this order.
            UnityWebRequest request = UnityWebRequest.Get(data.WELSANIA.FileId);
            data.WELSANIA.FileId = DigitalTwinDataBase.digitalTwinPath(data.ProcedureIdentifier);
            request.downloadHandler = new DownloadHandlerFile(data.WELSANIA.FileId);

            var asyncOperation = request.SendWebRequest();

            // Polls once per frame and broadcasts the download progress, from 0 to 1, until the
            // request is done.
            while (!asyncOperation.isDone)
            {
                deferred.BroadcastProgress("Downloading Digital Twin", asyncOperation.progress);

                await UniTask.Yield();
            }

            if (request.isNetworkError || request.isHttpError)
            {
                // The Exception converts implicitly to a failed Try<string>, like the caught
                // exception below.
                return new Exception($"Failed to download digital twin\nstatus code: {request.responseCode}\nmessage: {request.error}");
            }

            try
            {
                // The record is saved only after a successful download, with FileId already
                // pointing at the local file.
                DigitalTwinDataBase.Save(data);
            }
            catch (Exception e)
            {
                return e;
            }

            return data.WELSANIA.FileId;
        }

        public static Promise<GameObject> LoadLocalDigitalTwin(string path, bool useCache = true)
        {
            return Promise.UniTask<string, bool, GameObject>(LoadDigitalTwinPipeline, path, useCache);
        }

        private static async UniTask LoadDigitalTwinPipeline(Deferred<GameObject> deferred, string path, bool useCache)
        {
            if (string.IsNullOrEmpty(path))
            {
                deferred.Reject(new Exception("You tried to open digital twin in empty path!"));
                return;
            }

            // Without caching, the object is built straight from the file and shown, because
            // PostProcessLoading receives !useCache.
            if (!useCache)
            {
                LoadDigitalTwinFromLocalStorage(deferred, path, false).Forget();
            }
            else
            {
                var option = await DigitalTwinImporterCacheUtils.TryLoadingCache(path, deferred.Promise.CancellationToken);

                // A cache hit resolves at once; the Action from CreateCacheAndInstantiateObject
                // runs only on a miss.
                option.Match(deferred.Resolve, CreateCacheAndInstantiateObject(deferred, path));
            }
        }

        private static Action CreateCacheAndInstantiateObject(Deferred<GameObject> deferred, string path)
        {
            return () =>
            {
                var subDeferred = new Deferred<GameObject>();
                // A failed build (a newer file's version among others) fails the outer load too.
                subDeferred.Promise.Then(() => OnCacheCreatedSuccess(deferred, path).Forget()).Fail(deferred.Reject);

                LoadDigitalTwinFromLocalStorage(subDeferred, path, true).Forget();
            };
        }

        /// <summary>
        /// The outer deferred resolves with the object read back from the cache, not with the root
        /// the build produced.
        /// </summary>
        private static async UniTaskVoid OnCacheCreatedSuccess(Deferred<GameObject> deferred, string path)
        {
            var option = await DigitalTwinImporterCacheUtils.TryLoadingCache(path, deferred.Promise.CancellationToken);

            option.Match(deferred.Resolve, () => deferred.Reject(new Exception("Failed to load cache after creating it!")));
        }

        private static async UniTaskVoid LoadDigitalTwinFromLocalStorage(Deferred<GameObject> deferred, string path, bool useCache)
        {
            try
            {
                var importingData = new DigitalTwinImportingData(path);

                await UniTask.Yield();

                // The version is read in the DigitalTwinImportingData constructor.
                if (importingData.welsaniaVersion > WELSANIAExportingConstants.VERSION)
                {
                    throw new UnsupportedWelsaniaException();
                }

                // Cancelling the load deletes the extracted scene file.
                deferred.Promise.CancellationToken.Register(() => DigitalTwinImporterIOUtils.DeleteSceneFile(importingData.ExtractedScenePath));
                DigitalTwinImporterLoadingUtils.StartBroadcastingProgress(deferred, deferred.Promise.CancellationToken, importingData.LoadingEvents);

                PreProcessLoading(importingData);

                await ProcessLoading(importingData);

                // When building for the cache, the root is left inactive; when loading directly,
                // it is shown.
                await PostProcessLoading(importingData, !useCache);

                if (useCache)
                {
                    DigitalTwinImporterCacheUtils.CacheObject(path, importingData.Root);
                }

                deferred.Resolve(importingData.Root);

                // Clearing runs after Resolve, so the caller already holds the root before its
                // references here are dropped.
                ClearLoadingData(importingData);
            }
            catch (Exception e)
            {
                if (useCache)
                {
                    // A failed build removes its cache attempt before the deferred is rejected.
                    DigitalTwinImporterCacheUtils.RemoveCacheAttempt(path);
                }

                deferred.Reject(e);
            }
        }

        private static async UniTask PostProcessLoading(DigitalTwinImportingData data, bool showRoot)
        {
            // Both load passes are finished by now, so the extracted scene file is no longer
            // needed.
            DigitalTwinImporterIOUtils.DeleteSceneFile(data.ExtractedScenePath);
            ES3.ClearGameObjectsPool(data.Settings);

            await DigitalTwinImporterMeshUtils.ImportMeshes(data);
            data.WelsaniaMeshSerializationData.Clear();

            ES3.SetGameObjectsActiveState(data.Settings);

            // Root activation comes last, after the meshes and per-object active states are in
            // place.
            data.Root.SetActive(showRoot);
        }

        private static void ClearLoadingData(DigitalTwinImportingData data)
        {
            data.Clear();

            // Unused assets are unloaded, the ES3 reference manager is cleared and a full
            // collection is forced, so this step is costly.
            Resources.UnloadUnusedAssets();
            ES3ReferenceMgrBase.Current.Clear();
            GC.Collect();
        }

        private static async UniTask ProcessLoading(DigitalTwinImportingData data)
        {
            //First loading just to create the game objects and their prefab:
            //This allows us to later achieve super optimized hierarchy and prefab loading without any run-time reflection!
            await DigitalTwinImporterIOUtils.LoadSceneFile(data.ExtractedScenePath, data.Settings);

            // Turning this off moves the progress getters from the first pass to the second.
            data.IsFirstJsonLoading = false;
            
            data.Root = await DigitalTwinImporterIOUtils.LoadSceneFile(data.ExtractedScenePath, data.Settings);
            // Reads the "Data" key from the same extracted file; the setter also computes
            // MeshesLoadingPerFrame.
            data.WelsaniaMeshSerializationData = ES3.Load<WELSANIAMeshSerializationData>("Data", data.ExtractedScenePath, data.Settings);
            
            DigitalTwinImporterEnvironmentUtils.LoadEnvironmentSettings(data);
        }

        /// <summary>
        /// The pool is created before extraction and before both load passes that use these
        /// settings.
        /// </summary>
        private static void PreProcessLoading(DigitalTwinImportingData data)
        {
            ES3.CreateGameObjectsPool(data.Settings);
            DigitalTwinImporterIOUtils.ExtractSceneFile(data.Path, data.ExtractedScenePath, data.SceneSize);
        }
    }

    /// <summary>
    /// Serializable holder for fog, skybox and lightmap values that are saved and restored with a
    /// twin.
    /// </summary>
    [Serializable]
    public class EnvironmentSettingsData
    {
        public bool UseFog;
        public Color FogColor;
        public float FogDensity;
        public Material SkyBoxMaterial;
        public LightmapData[] LightmapData;
    }
}
