using System.Collections.Generic;
using SELVEVIK.Data.ObjectTarget;
using SELVEVIK.NetworkManagement.Core;
using uPromise;

public partial class ObjectTargetNetworkDataManager
{
    private const string objectTargetManagement = "ObjectTargetManagment";

    /// <summary>
    /// The object targets of a model in one publish state, "publish" or "un_publish". The preview
    /// images come as links, downloaded afterwards.
    /// </summary>
    public static Promise<List<ObjectTargetItem>> GetObjectTargetItemsData(string workspaceId, string modelID, string publishState)
    {
        var deferred = new Deferred<List<ObjectTargetItem>>();
        GenericNetwork<List<ObjectTargetItem>>.Get(deferred.Resolve, response => deferred.Reject(response),
            $"{objectTargetManagement}/{workspaceId}/{modelID}/{publishState}");
        return deferred.Promise;
    }

    /// <summary>
    /// Posts the model's whole object target list, each item with its uploaded preview links; the
    /// list replaces the one the server held.
    /// </summary>
    public static Promise<string> PostObjectTargetItemsData(List<ObjectTargetItem> objectTargetItems, string workspaceId, string modelID)
    {
        var deferred = new Deferred<string>();
        GenericNetwork<string>.Post(deferred.Resolve, response => deferred.Reject(response),
            $"{objectTargetManagement}/{workspaceId}/{modelID}", objectTargetItems);
        return deferred.Promise;
    }
}
