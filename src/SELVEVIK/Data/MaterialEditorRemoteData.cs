/*
 * Bundles local and workspace material data lists with the library materials data for the material
 * editor.
 */
using SELVEVIK.Data.MaterialEditor;
using System.Collections.Generic;

namespace SELVEVIK.Data
{
    public class MaterialEditorRemoteData
    {
        public List<LocalMaterialData> LocalMaterialDataList;
        public List<LocalMaterialData> WorkspaceMaterialDataList;
        public LibraryMaterialsData LibraryMaterialDataDictionary;
    }
}
