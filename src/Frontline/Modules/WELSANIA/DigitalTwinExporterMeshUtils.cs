/*
 * Writes each distinct mesh under the export root to the mesh file stream once and records which
 * scene-wide material indices each MeshFilter's renderer uses. SaveMeshes resets the holders on
 * data, groups filters by shared mesh, writes each mesh's encrypted bytes with their offset and
 * size, then numbers materials in first-seen order. Filters on inactive objects are included.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TELVOZO.MeshTools;
using Cysharp.Threading.Tasks;
using SELVEVIK.Data;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    internal static class DigitalTwinExporterMeshUtils
    {
        internal static async UniTask SaveMeshes(DigitalTwinExportingData data)
        {
            Debug.Log("Start saving meshes");
            PrepareExportDataHolder(data);

            var meshSet = new Dictionary<Mesh, MeshEntry>();
            var allSceneMeshFilters = data.Root.GetComponentsInChildren<MeshFilter>(true);
            
            CreateAllMeshEntries(data, allSceneMeshFilters, meshSet);
            await SaveAllMeshes(data, meshSet);
            SaveAllMaterials(data);
            
            Debug.Log("Meshes saved successfully");
        }
        
        private static void PrepareExportDataHolder(DigitalTwinExportingData data)
        {
            data.MeshEntries = new List<MeshEntry>();
            data.AllSceneMaterialsList = new List<Material>();
            data.AllSceneMaterials = new Dictionary<Material, int>();
        }

        private static void CreateAllMeshEntries(DigitalTwinExportingData data, MeshFilter[] allSceneMeshFilters, Dictionary<Mesh, MeshEntry> meshSet)
        {
            foreach (var meshFilter in allSceneMeshFilters)
            {
                if (meshFilter.sharedMesh == null) continue;

                // Filters sharing a mesh join the first filter's entry, so the mesh is written
                // once and MeshEntries keeps first-seen order.
                if (meshSet.TryGetValue(meshFilter.sharedMesh, out var meshEntry))
                {
                    meshEntry.MeshFiltersAndMaterials[meshFilter] = new List<int>();
                    continue;
                }

                meshEntry = new MeshEntry();
                meshSet[meshFilter.sharedMesh] = meshEntry;
                meshEntry.MeshFiltersAndMaterials[meshFilter] = new List<int>();
                data.MeshEntries.Add(meshEntry);
            }
        }

        private static async Task SaveAllMeshes(DigitalTwinExportingData data, Dictionary<Mesh, MeshEntry> meshSet)
        {
            foreach (var pair in meshSet)
            {
                // MeshesCounter lives on data and is not reset here; from zero the first yield
                // comes before the 1001st mesh, then every 1001 meshes, so a long export spreads
                // over frames.
                if (data.MeshesCounter++ == 1_000)
                {
                    data.MeshesCounter = 0;
                    await UniTask.Yield();
                }
                
                SaveMeshToFile(data, pair);
            }
        }
        
        private static void SaveMeshToFile(DigitalTwinExportingData data, KeyValuePair<Mesh, MeshEntry> pair)
        {
            var serializedMesh = DigitalTwinExporterIOUtils.Encrypt(MeshSerializer.SerializeMesh(pair.Key));
            pair.Value.Size = serializedMesh.Length;
            // Offset is read before the write, so it points at the blob's first byte in the mesh
            // file: blobs of 500 then 300 bytes get offsets 0 and 500.
            pair.Value.Offset = data.MeshFileStream.Position;
            data.MeshFileStream.Write(serializedMesh);
        }

        private static void SaveAllMaterials(DigitalTwinExportingData data)
        {
            foreach (var meshEntry in data.MeshEntries)
            {
                foreach (var meshFilter in meshEntry.MeshFiltersAndMaterials.Keys)
                {
                    SaveMeshFilterMaterials(data, meshFilter, meshEntry);
                }
            }
        }
        
        private static void SaveMeshFilterMaterials(DigitalTwinExportingData data, MeshFilter meshFilter, MeshEntry meshEntry)
        {
            // Filters without a MeshRenderer keep the empty index list made for them in
            // CreateAllMeshEntries.
            if (!meshFilter.TryGetComponent(out MeshRenderer meshRenderer)) return;
            
            if (!meshEntry.MeshFiltersAndMaterials.TryGetValue(meshFilter, out var materials))
            {
                materials = new List<int>();
                meshEntry.MeshFiltersAndMaterials[meshFilter] = materials;
            }
            
            foreach (var sharedMaterial in meshRenderer.sharedMaterials)
            {
                // Null or destroyed material slots are skipped, so the index list can be shorter
                // than sharedMaterials.
                if (!sharedMaterial) continue;

                StoreMaterialInMeshEntry(data, materials, sharedMaterial);
            }
        }
        
        private static void StoreMaterialInMeshEntry(DigitalTwinExportingData data, List<int> materials, Material sharedMaterial)
        {
            // A known material reuses its index, which TryGetValue writes into data.Index.
            if (data.AllSceneMaterials.TryGetValue(sharedMaterial, out data.Index))
            {
                materials.Add(data.Index);
                return;
            }
            
            materials.Add(data.AllSceneMaterials.Count);
            // Count is read before the add, so the stored index equals the one added just above
            // and matches the material's position in AllSceneMaterialsList: materials A, B, A give
            // indices 0, 1, 0.
            data.AllSceneMaterials[sharedMaterial] = data.AllSceneMaterials.Count;
            data.AllSceneMaterialsList.Add(sharedMaterial);
        }
    }
}
