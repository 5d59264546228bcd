/*
 * Mutable state carried through one export: the target, temp and mesh-temp paths, the root, the
 * counts and sizes filled in along the way, and the open mesh stream. MeshEntries and
 * AllSceneMaterialsList forward to WelsaniaMeshSerializationData, so that object must be set
 * before either is used.
 */
using System.Collections.Generic;
using System.IO;
using Frontline.Data;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    internal class DigitalTwinExportingData
    {
        public string Path;
        public string TempPath;
        public string MeshesPath;
        public int GameObjectsCount;
        public long SceneDataSize;
        public GameObject Root;
        public WELSANIAMeshSerializationData WelsaniaMeshSerializationData;

        public const int MeshesBatchSize = 1000;
        
        public int MeshesCounter;
        public int Index;
        
        /// <summary>
        /// Reads and writes go straight to the serialization data's list, so both sides share one
        /// list.
        /// </summary>
        public List<MeshEntry> MeshEntries
        {
            get => WelsaniaMeshSerializationData.meshEntries;
            set => WelsaniaMeshSerializationData.meshEntries = value;
        }

        public List<Material> AllSceneMaterialsList
        {
            get => WelsaniaMeshSerializationData.AllSceneMaterialsList;
            set => WelsaniaMeshSerializationData.AllSceneMaterialsList = value;
        }

        public Dictionary<Material, int> AllSceneMaterials = new Dictionary<Material, int>();
        /// <summary>
        /// Set by the exporter's using statement and disposed when that block ends.
        /// </summary>
        public FileStream MeshFileStream;
    }
}
