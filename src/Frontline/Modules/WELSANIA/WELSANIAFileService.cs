/*
 * Exposes the WELSANIA file operations as a scriptable service asset: version checks compare a
 * file's version with the current exporter constant, Save goes to the exporter, and both load
 * methods go to the importer.
 */
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using Frontline.ScriptableData;
using UnityEngine;

namespace  Frontline.Modules.WELSANIA
{
    [CreateAssetMenu(menuName = "Scriptable Data/Services/WELSANIA File Service")]
    public class WELSANIAFileService : ScriptableData.WELSANIAFileService
    {
        public override bool IsWelsaniaVersionOld(int? version)
        {
            // A null version is neither old nor unsupported.
            return version is { } && version < WELSANIAExportingConstants.VERSION;
        }

        public override bool IsWelsaniaVersionUnsupported(int? version)
        {
            // Newer than the exporter's version is the same test the importer uses to reject a
            // file before extraction.
            return version is { } && version > WELSANIAExportingConstants.VERSION;
        }

        public override int GetVersion(string procedureIdentifier)
        {
            // Reads the version from where a downloaded file for this procedure would be stored.
            return DigitalTwinImporterIOUtils.GetWelsaniaVersion(DigitalTwinDataBase.digitalTwinPath(procedureIdentifier));
        }

        public override Promise Save(string path, GameObject root)
        {
            return DigitalTwinExporter.Save(path, root);
        }

        /// <summary>
        /// When the database has no entry, the file is downloaded and the request's WELSANIA.FileId
        /// is overwritten with the local path.
        /// </summary>
        public override Promise<GameObject> Load(WELSANIARequest request)
        {
            return DigitalTwinImporter.LoadDigitalTwin(request);
        }

        /// <summary>
        /// usePooling becomes the importer's useCache flag, so false parses the file directly and
        /// leaves the root active.
        /// </summary>
        public override Promise<GameObject> LoadFromLocalCache(string path, bool usePooling = true)
        {
            return DigitalTwinImporter.LoadLocalDigitalTwin(path, usePooling);
        }
    }
}
