/*
 * State for one import. The constructor reads the version, scene size and object count from the
 * file. Setting GameObjectsCount builds the ES3Settings used by both load passes, and setting the
 * mesh serialization data computes how many meshes load per frame. The progress getters turn the
 * phase flags into three values, each from 0 to 1.
 */
using System.Linq;
using Frontline.Data;
using ES3Internal;
using Teldazo.Modules.WELSANIA;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    internal class DigitalTwinImportingData
    {
        public readonly string Path;
        public readonly string ExtractedScenePath;
        public readonly long SceneSize;

        /// <summary>
        /// Read before anything else so the importer can reject a newer file.
        /// </summary>
        public readonly int welsaniaVersion;
        
        public bool IsFirstJsonLoading;
        public bool IsLoadingMeshes;

        private const float LoadingSpeedMultiplier = 3f;
        public int MeshesLoadingPerFrame { get; private set; }

        public float MeshLoadingProgress;

        private WELSANIAMeshSerializationData welsaniaMeshSerializationData;
        public GameObject Root;

        public WELSANIAMeshSerializationData WelsaniaMeshSerializationData
        {
            get => welsaniaMeshSerializationData;
            set => SetExportDataHolder(value);
        }

        public ES3Settings Settings { get; private set; }

        public int GameObjectsCount
        {
            set => SetES3Settings(value);
        }

        public DigitalTwinImportingData(string path)
        {
            Path = path;
            welsaniaVersion = DigitalTwinImporterIOUtils.GetWelsaniaVersion(Path);
            Debug.Log($"WELSANIA version: {welsaniaVersion}, current version: {WELSANIAExportingConstants.VERSION}");
            // ExtractedScenePath is assigned before GameObjectsCount, so Settings.path gets it.
            ExtractedScenePath = DigitalTwinImporterIOUtils.TempPath(path);
            (SceneSize, GameObjectsCount) = DigitalTwinImporterIOUtils.GetSceneSize(Path);

            IsFirstJsonLoading = true;
            IsLoadingMeshes = false;
        }

        /// <summary>
        /// Returns a new array on every access, one getter per phase: the first pass, the second
        /// pass, then meshes.
        /// </summary>
        public System.Func<float>[] LoadingEvents => new System.Func<float>[]
        {
            () => FirstJsonLoadingProgress,
            () => SecondLoadingProgress,
            () => MeshLoadingProgress,
        };

        /// <summary>
        /// Follows Settings.Progress during the first pass and reads 1 once it has ended.
        /// </summary>
        private float FirstJsonLoadingProgress => IsFirstJsonLoading && !IsLoadingMeshes ? Settings.Progress : 1f;

        /// <summary>
        /// Reads 0 during the first pass, Settings.Progress during the second, and 1 once meshes
        /// are loading.
        /// </summary>
        private float SecondLoadingProgress => IsLoadingMeshes ? 1 : IsFirstJsonLoading ? 0f : Settings.Progress;

        private void SetES3Settings(int gameObjectsCount)
        {
            var objectsPerFrame = CalculateGameObjectsLoadingPerSecond(gameObjectsCount);

            Settings = new ES3Settings(
                DigitalTwinUtils.DigitalTwinES3Settings,
                gameObjectsCount,
                objectsPerFrame)
            {
                path = ExtractedScenePath,
            };
        }

        private void SetExportDataHolder(WELSANIAMeshSerializationData value)
        {
            welsaniaMeshSerializationData = value;
            MeshesLoadingPerFrame =
                CalculateGameObjectsLoadingPerSecond(welsaniaMeshSerializationData.meshEntries
                    .Sum(meshEntry => meshEntry.MeshFiltersAndMaterials.Count));
        }

        /// <summary>
        /// Rate is max(1, round(3·log2 n)): 1024 objects give 3·10 = 30, and a single object gives
        /// 0, raised to 1.
        /// </summary>
        private int CalculateGameObjectsLoadingPerSecond(int gameObjectsCount)
        {
            return Mathf.Max(1, Mathf.RoundToInt(LoadingSpeedMultiplier * Mathf.Log(gameObjectsCount, 2)));
        }

        /// <summary>
        /// Calls Clear on the mesh serialization data before dropping it, so that data must have
        /// been set by then.
        /// </summary>
        public void Clear()
        {
            Settings = null;
            welsaniaMeshSerializationData.Clear();
            welsaniaMeshSerializationData = null;

            Root = null;
        }
    }
}
