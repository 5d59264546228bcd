/*
 * Writes the hierarchy under a root GameObject to a file at the given path, going through
 * temporary files and then replacing the target. Meshes are written first to their own stream.
 * Meshes are then taken off every filter and collider while scene data and environment settings
 * are serialized, and put back afterwards. Sizes and the object count are then computed. The mesh
 * bytes are appended to the end of the temp file, followed by the sizes and a version number. The
 * mesh temp file is deleted and the temp file replaces the target. Any exception along the way
 * rejects the returned promise instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;
using SELVEVIK.FunctionalPatterns;
using ES3Internal;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Frontline.Modules.WELSANIA
{
    public static class DigitalTwinExporter
    {
        /// <summary>
        /// The promise resolves only after the target file has been replaced, and rejects with the
        /// first exception thrown by any step.
        /// </summary>
        public static Promise Save(string path, GameObject root)
        {
            return Promise.UniTask(SaveDigitalTwinToLocalCache, path, root);
        }


        /// <summary>
        /// A fresh Guid keeps two saves of the same name apart; for "Site.wt" this gives
        /// "&lt;persistentDataPath&gt;/Site&lt;guid&gt;Meshes.tmp".
        /// </summary>
        private static string GetMeshesTempPath(string path)
        {
            return Path.Combine(Application.persistentDataPath, $"{Path.GetFileNameWithoutExtension(path)}{Guid.NewGuid()}Meshes.tmp");
        }

        /// <summary>
        /// The temp file sits in the target's own directory, because ReplaceFileWithTemp renames it
        /// using only the target's file name.
        /// </summary>
        public static string GetTempPath(string path)
        {
            return Path.Combine(Path.GetDirectoryName(path), $"{Path.GetFileNameWithoutExtension(path)}{Guid.NewGuid()}.tmp");
        }

        private static async UniTask SaveDigitalTwinToLocalCache(Deferred deferred, string path, GameObject root)
        {
            Debug.Log("Start saving WELSANIA");
            try
            {
                var exportingData = new DigitalTwinExportingData
                {
                    Path = path, 
                    TempPath = GetTempPath(path), 
                    MeshesPath = GetMeshesTempPath(path), 
                    WelsaniaMeshSerializationData = new WELSANIAMeshSerializationData(),
                    Root = root
                };

                // The stream is stored on the exporting data so the mesh step writes through it;
                // ReadWrite is needed because it is read back when copied into the temp file
                // before it is disposed.
                await using (exportingData.MeshFileStream = new FileStream(exportingData.MeshesPath, FileMode.Create, FileAccess.ReadWrite))
                {
                    await DigitalTwinExporterMeshUtils.SaveMeshes(exportingData);

                    // Taking the meshes off first means the scene data below is serialized without
                    // mesh references, since the mesh bytes go in their own section.
                    var savedData = NullifyMeshes(exportingData);

                    try
                    {
                        DigitalTwinExporterIOUtils.SaveSceneData(exportingData);
                        DigitalTwinExporterEnvironmentUtils.SaveEnvironmentSettings(exportingData);
                    }
                    finally
                    {
                        // Restoring in finally gives the live scene its meshes back even when
                        // serialization throws.
                        RestoreMeshes(savedData);
                    }

                    await UniTask.Yield();

                    // SceneDataSize and GameObjectsCount are filled in here and written into the
                    // file by SaveSizes below.
                    DigitalTwinExporterIOUtils.ComputeSceneDataSize(exportingData);
                    ComputeGameObjectsCount(exportingData);

                    // FileMode.Open throws if the temp file is missing, so the scene-data step
                    // must already have produced it; seeking to the end appends after the scene
                    // data.
                    await using (var digitalTwinFileStream = new FileStream(exportingData.TempPath, FileMode.Open, FileAccess.Write))
                    {
                        digitalTwinFileStream.Seek(0L, SeekOrigin.End);
                        DigitalTwinExporterIOUtils.CopyMeshFileToDigitalTwinFile(exportingData.MeshFileStream, digitalTwinFileStream);

                        // The order is scene data, then mesh bytes, then sizes, then version, so
                        // the version is the last thing in the file.
                        DigitalTwinExporterIOUtils.SaveSizes(digitalTwinFileStream, exportingData);
                        SaveWelsaniaVersion(digitalTwinFileStream, exportingData);
                    }
                }
            
                // The mesh temp file is deleted only after the using block has disposed its
                // stream.
                UnifiedIO.File.Delete(exportingData.MeshesPath);

                Debug.Log("Replacing temp file with the final one");

                ReplaceFileWithTemp(exportingData);
                
                Debug.Log("WELSANIA saved successfully");
                deferred.Resolve();
            }
            catch (Exception e)
            {
                deferred.Reject(e);
            }
        }

        /// <summary>
        /// BitConverter uses the machine's byte order for the version bytes.
        /// </summary>
        private static void SaveWelsaniaVersion(FileStream digitalTwinFileStream, DigitalTwinExportingData data)
        {
            digitalTwinFileStream.Write( BitConverter.GetBytes(WELSANIAExportingConstants.VERSION));
        }

        /// <summary>
        /// Groups every filter and its collider under the mesh they share, so one Mesh key restores
        /// all of its users. Inactive children are included. A filter whose sharedMesh is already
        /// null is skipped.
        /// </summary>
        private static Dictionary<Mesh, Dictionary<MeshFilter, MeshCollider>> NullifyMeshes(DigitalTwinExportingData data)
        {
            var filters = data.Root.GetComponentsInChildren<MeshFilter>(true);
            var meshFiltersAndCollidersByMeshDictionary = new Dictionary<Mesh, Dictionary<MeshFilter, MeshCollider>>();

            foreach (var filter in filters)
            {
                if (filter == null || filter.sharedMesh == null)
                    continue;        

                if (!meshFiltersAndCollidersByMeshDictionary.TryGetValue(filter.sharedMesh, out Dictionary<MeshFilter, MeshCollider> meshFiltersAndCollider))
                    meshFiltersAndCollidersByMeshDictionary[filter.sharedMesh] = meshFiltersAndCollider = new Dictionary<MeshFilter, MeshCollider>();

                // A filter without a MeshCollider on its GameObject is stored with a null
                // collider, which RestoreMeshes then skips.
                meshFiltersAndCollider[filter] = filter.gameObject.GetComponent<MeshCollider>();
                
                filter.sharedMesh = null;
                if(meshFiltersAndCollider[filter] != null) meshFiltersAndCollider[filter].sharedMesh = null;
            }

            return meshFiltersAndCollidersByMeshDictionary;
        }

        /// <summary>
        /// Each filter, and its collider if any, gets back the mesh it was grouped under in
        /// NullifyMeshes.
        /// </summary>
        private static void RestoreMeshes(Dictionary<Mesh, Dictionary<MeshFilter, MeshCollider>> data)
        {
            foreach (var (mesh, meshFilterAndCollider) in data)
            {
                foreach (var (filter, collider) in meshFilterAndCollider)
                {
                    filter.sharedMesh = mesh;
                    if (collider != null)
                        collider.sharedMesh = mesh;
                }
            }
        }
        
        /// <summary>
        /// Any existing target is deleted first, so the rename does not collide with it.
        /// </summary>
        private static void ReplaceFileWithTemp(DigitalTwinExportingData exportingData)
        {
            if (UnifiedIO.File.Exists(exportingData.Path))
            {
                UnifiedIO.File.Delete(exportingData.Path);
            }

            UnifiedIO.File.Rename(exportingData.TempPath, Path.GetFileName(exportingData.Path));
        }
        
        private static void ComputeGameObjectsCount(DigitalTwinExportingData exportingData)
        {
            exportingData.GameObjectsCount = GetGameObjectsCount(exportingData.Root.transform);
        }

        /// <summary>
        /// Walks the tree depth-first with an explicit stack and counts the root, inactive objects
        /// included; a root with two children, one of which has a child, gives 4.
        /// </summary>
        private static int GetGameObjectsCount(Transform root)
        {
            var counter = 0;
            var stack = new Stack<Transform>();

            stack.Push(root);
            while (stack.Count > 0)
            {
                var current = stack.Pop();
                counter++;

                foreach (Transform child in current)
                {
                    stack.Push(child);
                }
            }

            return counter;
        }
    }
}
