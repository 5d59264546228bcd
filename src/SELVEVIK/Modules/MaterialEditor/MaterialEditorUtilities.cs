/*
 * Looks up material data by ID across local, workspace and library dictionaries and returns an
 * Option, so a miss is an explicit empty result. Workspace references are recognised by their
 * exact runtime type and matched on their workspace material ID rather than on the dictionary key.
 */
using System.Linq;
using SELVEVIK.Data.MaterialEditor;
using System.Collections.Generic;
using SELVEVIK.FunctionalPatterns;

namespace SELVEVIK.Modules.MaterialEditor
{
    public static class MaterialEditorUtilities
    {
        ///<Summary>
        /// Given a dictionary of local material datas and workspace material ID, 
        /// ensures we return the material data whether Local or Workspace ref
        ///</Summary>
        public static Option<LocalMaterialData> GetLocalMaterialOrWorkspaceReference(Dictionary<string, LocalMaterialData> materialDictionary, string workspaceMaterialID)
        {
            // A direct key match wins; only after it misses are the values scanned for a workspace
            // reference carrying that ID.
            if (materialDictionary.TryGetValue(workspaceMaterialID, out LocalMaterialData data)) { return data; }

            return GetWorkspaceReferenceMaterialData(materialDictionary, workspaceMaterialID)
                .Select(x => (LocalMaterialData)x);
        }

        ///<Summary>
        /// Given the local and workspace material datas, ensure we prioritize returning workspace override if found
        ///</Summary>
        public static Option<LocalMaterialData> GetLocalOrWorkspaceMaterial(Dictionary<string, LocalMaterialData> localMaterialDictionary, Dictionary<string, LocalMaterialData> workspaceMaterialDictionary, string materialID)
        {
            if (workspaceMaterialDictionary.TryGetValue(materialID, out LocalMaterialData data)) { return data; }
            if (localMaterialDictionary.TryGetValue(materialID, out data)) { return data; }
            return Option.None;
        }

        public static Option<LocalMaterialData> GetLibraryMaterial(LibraryMaterialsData libraryData, string materialID)
        {
            // Categories are scanned in dictionary enumeration order and the first one holding the
            // ID wins, so an ID present in two categories resolves to whichever comes first.
            foreach (KeyValuePair<string, Dictionary<string, LocalMaterialData>> categoryAndMaterials in libraryData.LibraryMaterialsDictionary)
            {
                if (categoryAndMaterials.Value.ContainsKey(materialID))
                {
                    return categoryAndMaterials.Value[materialID];
                }
            }

            return Option.None;
        }

        public static Option<LocalWorkspaceMaterialData> GetWorkspaceReferenceMaterialData(Dictionary<string, LocalMaterialData> materialDictionary, string workspaceMaterialID)
        {
            // When several references share the ID, the first one in enumeration order is
            // returned.
            return materialDictionary.Values
                .Where(IsWorkspaceMaterialReference)
                .Select(AsWorkspaceMaterial)
                .FirstOrDefault(x => x.workspaceMaterialID == workspaceMaterialID);
        }

        public static bool IsWorkspaceMaterialReference(object material)
        {
            // Compares exact types, so a subclass of LocalWorkspaceMaterialData is not treated as
            // a workspace reference.
            return typeof(LocalWorkspaceMaterialData) == material.GetType();
        }

        static LocalWorkspaceMaterialData AsWorkspaceMaterial(object material)
        {
            return material as LocalWorkspaceMaterialData;
        }
    }
}
