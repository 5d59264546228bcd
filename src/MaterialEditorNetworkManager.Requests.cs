using SELVEVIK.Data;
using SELVEVIK.Data.MaterialEditor;
using SELVEVIK.NetworkManagement.Core;
using uPromise;

public static partial class MaterialEditorNetworkManager
{
    private const string materialEditorManagement = "MaterialEditorManagment";

    /// <summary>
    /// A model's material data in one publish state, "publish" or "un_publish": the workspace
    /// materials, the model's own materials and the library, each as type-named JSON.
    /// </summary>
    private static Promise<MaterialEditorRemoteData> GetMaterialEditorRemoteData(string workspaceId, string modelID, string publishState)
    {
        var deferred = new Deferred<MaterialEditorRemoteData>();
        GenericNetwork<MaterialEditorRemoteDataPackage>.Get(OnGetMaterialEditorRemoteDataSuccess(deferred), response => deferred.Reject(response),
            $"{materialEditorManagement}/{workspaceId}/{modelID}/{publishState}");
        return deferred.Promise;
    }

    /// <summary>
    /// Stores one workspace material (shared by the workspace's models) under its Guid.
    /// </summary>
    public static Promise PostWorkspaceMaterialData(LocalMaterialData materialData, string workspaceId)
    {
        var deferred = new Deferred();
        GenericNetwork<string>.Post(_ => deferred.Resolve(), response => deferred.Reject(response),
            $"{materialEditorManagement}/{workspaceId}/workspace-material",
            new WorkspacePackage { materialId = materialData.Guid, materialDataAsString = SerializeMaterialEditorRemoteData(materialData) });
        return deferred.Promise;
    }

    public static Promise DeleteWorkspaceMaterialData(LocalMaterialData materialData, string workspaceId)
    {
        var deferred = new Deferred();
        GenericNetwork<string>.Delete(_ => deferred.Resolve(), response => deferred.Reject(response),
            $"{materialEditorManagement}/{workspaceId}/workspace-material/{materialData.Guid}");
        return deferred.Promise;
    }

    /// <summary>
    /// Stores the model's own material list; it replaces the one the server held.
    /// </summary>
    public static Promise PostLocalMaterialData(LocalMaterialData[] localMaterialData, string workspaceId, string modelID)
    {
        var deferred = new Deferred();
        GenericNetwork<string>.Post(_ => deferred.Resolve(), response => deferred.Reject(response),
            $"{materialEditorManagement}/{workspaceId}/{modelID}/local-materials",
            new LocalMaterialPackage { localMaterialDataListAsString = SerializeMaterialEditorRemoteData(localMaterialData) });
        return deferred.Promise;
    }
}
