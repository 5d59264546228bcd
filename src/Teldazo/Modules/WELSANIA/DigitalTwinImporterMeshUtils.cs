using System.IO;
using System.Linq;
using TELVOZO.MeshTools;
using Cysharp.Threading.Tasks;
using Frontline.Modules.WELSANIA;
using Frontline.ScriptableData.Services;
using UnityEngine;
using UnityEngine.Rendering;

namespace Teldazo.Modules.WELSANIA
{
    /// <summary>
    /// Streams meshes out of the twin file, spreading the reads over frames and wiring each mesh
    /// and its materials into the scene.
    /// </summary>
    internal static class DigitalTwinImporterMeshUtils
    {
        internal static async UniTask ImportMeshes(DigitalTwinImportingData data)
        {
            ValidateService();
            
            data.IsLoadingMeshes = true;
            
            // Sorting by offset makes the reads move forward through the file in order.
            data.WelsaniaMeshSerializationData.meshEntries.Sort((a, b) => a.Offset.CompareTo(b.Offset));

            await using var fileStream = new FileStream(data.Path, FileMode.Open);
            
            int meshesCountFrameCountMax = data.WelsaniaMeshSerializationData.meshEntries.Count;
            int index = 0;
            float loadedMesh = 0;
            
            foreach (var meshEntry in data.WelsaniaMeshSerializationData.meshEntries)
            {
                // Every MeshesLoadingPerFrame entries the counter resets and the loop yields one
                // frame, e.g. with 10 per frame, entries 0-9 load, then a yield, then 10-19.
                int currentInx = index++;
                
                if (currentInx == data.MeshesLoadingPerFrame)
                {
                    index = 0;
                    await UniTask.Yield();
                }

                var mesh = ReadMeshFromFile(data, meshEntry, fileStream);

                loadedMesh++;
                
                // Progress is the share of entries read so far, e.g. 3 of 12 gives 0.25.
                data.MeshLoadingProgress = loadedMesh / meshesCountFrameCountMax;

                // One deserialized mesh is shared by every filter listed for the entry rather than
                // copied per filter.
                foreach (var (meshFilter, materialIndices) in meshEntry.MeshFiltersAndMaterials)
                {
                    AssignMesh(meshFilter, mesh);
                    AssignMaterials(data.WelsaniaMeshSerializationData, meshFilter, materialIndices);
                }
            }
        }

        private static InteractableObjectsIntegrationService interactableObjectsService;

        /// <summary>
        /// Looks the service up lazily once and caches it in a static field for later calls.
        /// </summary>
        private static void ValidateService()
        {
            if (interactableObjectsService == null)
            {
                interactableObjectsService = InteractableObjectsIntegrationService.GetService();
            }
        }

        private static Mesh ReadMeshFromFile(DigitalTwinImportingData data, MeshEntry meshEntry, FileStream fileStream)
        {
            byte[] data1 = new byte[meshEntry.Size];

            // Mesh offsets are relative to the end of the scene block, so SceneSize is added to
            // get the absolute position.
            fileStream.Seek(meshEntry.Offset + data.SceneSize, SeekOrigin.Begin);

            // A single Read call is assumed to fill the whole buffer.
            fileStream.Read(data1, 0, meshEntry.Size);

            data1 = DigitalTwinImporterIOUtils.Decrypt(data1);

            return MeshSerializer.DeserializeMesh(data1);
        }

        /// <summary>
        /// A collider on the same object gets the same mesh so physics matches what is drawn.
        /// </summary>
        private static void AssignMesh(MeshFilter meshFilter, Mesh mesh)
        {
            meshFilter.sharedMesh = mesh;

            if (meshFilter.TryGetComponent(out MeshCollider meshCollider))
            {
                meshCollider.sharedMesh = mesh;
            }   
        }

        private static void AssignMaterials(WELSANIAMeshSerializationData data, MeshFilter meshFilter, 
            System.Collections.Generic.List<int> materialIndices)
        {
            // Entries with no material indices keep whatever materials they already have.
            if (materialIndices.Count <= 0)
            {
                return;
            }
            
            var hasMeshRenderer = meshFilter.TryGetComponent<MeshRenderer>(out var meshRenderer);
            
            bool hasInteractableObject = interactableObjectsService.HasInteractableObject(meshFilter.gameObject);

            // Only objects with a renderer or an interactable registration have anywhere to put
            // materials.
            if(!hasMeshRenderer && !hasInteractableObject)
            {
                return;
            }
            
            Material[] materials = FindMeshFilterMaterials(data, materialIndices);

            SetMeshRendererSharedMaterials(hasMeshRenderer, meshRenderer, materials);

            SetInteractableObjectStartMaterials(meshFilter, hasInteractableObject, materials);
        }
        
        private static Material[] FindMeshFilterMaterials(WELSANIAMeshSerializationData data, 
            System.Collections.Generic.List<int> materialIndices)
        {
            // Negative indices are dropped, so the result can be shorter than the index list.
            return materialIndices.Where(i => i >= 0)
                .Select(i => data.AllSceneMaterialsList[i])
                .ToArray();
        }

        private static void SetMeshRendererSharedMaterials(bool hasMeshRenderer, MeshRenderer meshRenderer, 
            Material[] materials)
        {
            if (!hasMeshRenderer)
            {
                return;
            }
            
            meshRenderer.sharedMaterials = materials;
        }

        private static void SetInteractableObjectStartMaterials(MeshFilter meshFilter, bool hasInteractableObject, 
            Material[] materials)
        {
            if (!hasInteractableObject)
            {
                return;
            }
            
            interactableObjectsService.SetStartMaterials(meshFilter.gameObject, materials);
        }
    }
}
