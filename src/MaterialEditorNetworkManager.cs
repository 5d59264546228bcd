/*
 * Turns material editor data that arrives as JSON strings inside small package objects into
 * library, local and workspace material data, and resolves uPromise deferreds with the results.
 * The package classes only hold raw strings, and their conversion methods pass them to
 * DeserializeMaterialEditorData, which reads the type names embedded in the JSON. The success
 * factories return callbacks that convert a received package and resolve the deferred they
 * captured. Publish and unpublish requests differ only in the mode string handed to
 * GetMaterialEditorRemoteData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SELVEVIK.Data;
using SELVEVIK.Data.MaterialEditor;
using SELVEVIK.Static;
using uPromise;

public static partial class MaterialEditorNetworkManager
{
    private class LibraryPackage
    {
        /// <summary>
        /// JSON text whose root object deserializes to LibraryMaterialsData.
        /// </summary>
        public string libraryMaterialDataDictionaryAsString;
        public LibraryMaterialsData ToLibraryMaterialsData()
        {
            return DeserializeMaterialEditorData<LibraryMaterialsData>(libraryMaterialDataDictionaryAsString);
        }
    }
    
    private class LocalMaterialPackage
    {
        public string localMaterialDataListAsString;
    }
    
    private class WorkspacePackage
    {
        public string materialId;
        public string materialDataAsString;
        /// <summary>
        /// Despite the name, this returns one LocalMaterialData built from materialDataAsString;
        /// materialId plays no part in it.
        /// </summary>
        public LocalMaterialData ToLibraryMaterialsData()
        {
            return DeserializeMaterialEditorData<LocalMaterialData>(materialDataAsString);
        }
    }
    
    private class MaterialEditorRemoteDataPackage
    {
        public string[] workSpaceMaterialDataList;
        public string localMaterialDataListAsString;
        public string libraryMaterialDataDictionaryAsString;

        /// <summary>
        /// A null or empty library string leaves LibraryMaterialDataDictionary as the constructor
        /// set it, while both lists are always returned non-null, and empty when their input is
        /// missing.
        /// </summary>
        public MaterialEditorRemoteData ToMaterialEditorRemoteData()
        {
            MaterialEditorRemoteData materialEditorRemoteData = new MaterialEditorRemoteData();

            //if no assets, this might happen.
            if (!string.IsNullOrEmpty(libraryMaterialDataDictionaryAsString))
            {
                materialEditorRemoteData.LibraryMaterialDataDictionary =
                    DeserializeMaterialEditorData<LibraryMaterialsData>(libraryMaterialDataDictionaryAsString);
            }
            
            //initialize in case it doesnt found the data
            materialEditorRemoteData.LocalMaterialDataList = new List<LocalMaterialData>();
            if (!string.IsNullOrEmpty(localMaterialDataListAsString))
            {
                // The local materials arrive as one JSON array, which is converted to a List.
                materialEditorRemoteData.LocalMaterialDataList = DeserializeMaterialEditorData<LocalMaterialData[]>(localMaterialDataListAsString).ToList();
            }
            
            //initialize in case it doesnt found the data
            materialEditorRemoteData.WorkspaceMaterialDataList = new List<LocalMaterialData>();
            if (workSpaceMaterialDataList != null)
            {
                foreach (string data in workSpaceMaterialDataList)
                {
                    // Blank entries are skipped so they don't end the loop; for example ["a", "",
                    // "b"] yields two workspace entries.
                    if (string.IsNullOrEmpty(data)) continue;
                    
                    LocalMaterialData wsMatData = DeserializeMaterialEditorData<LocalMaterialData>(data);
                    materialEditorRemoteData.WorkspaceMaterialDataList.Add(wsMatData);
                }
            }

            return materialEditorRemoteData;
        }
    }

    private static Action<LibraryPackage> OnGetLibraryMaterialDataSuccess(Deferred<LibraryMaterialsData> deferred)
    {
        // The lambda parameter shares the type's name but is the received package instance.
        return LibraryPackage => { deferred.Resolve(LibraryPackage.ToLibraryMaterialsData()); };
    }

    public static Promise<MaterialEditorRemoteData> GetPublishMaterialEditorRemoteData(string workspaceId,
        string modelID)
    {
        return GetMaterialEditorRemoteData(workspaceId, modelID, "publish");
    }

    public static Promise<MaterialEditorRemoteData> GetUnpublishMaterialEditorRemoteData(string workspaceId,
        string modelID)
    {
        return GetMaterialEditorRemoteData(workspaceId, modelID, "un_publish");
    }

    private static Action<MaterialEditorRemoteDataPackage> OnGetMaterialEditorRemoteDataSuccess(
        Deferred<MaterialEditorRemoteData> deferred)
    {
        return MaterialEditorRemoteDataPackage =>
        {
            deferred.Resolve(MaterialEditorRemoteDataPackage.ToMaterialEditorRemoteData());
        };
    }

    #region NetworkHelperMethods

    private static string SerializeMaterialEditorRemoteData(object data)
    {
        // TypeNameHandling.All writes type metadata for every object, so
        // DeserializeMaterialEditorData can rebuild the same concrete types.
        JsonSerializerSettings settings = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.All
        };
        return JsonConvert.SerializeObject(data, settings);
    }
    
    private static T DeserializeMaterialEditorData<T>(string data)
    {
        // Type names found in the input are resolved through KnownTypesBinder.Instance, and a new
        // settings object is built on every call.
        JsonSerializerSettings settings = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.All,
            SerializationBinder = KnownTypesBinder.Instance
        };
        // Malformed JSON makes JsonConvert throw here, and the exception reaches the caller, so a
        // conversion method fails before its deferred is resolved.
        return JsonConvert.DeserializeObject<T>(data, settings);
    }

    #endregion

}
