/*
 * Loads one knowledge-base item by its identifier, trying the network service first and falling
 * back to the local service when that fails. A result from either source goes to
 * OnItemLoadedSuccess, which raises one of three events according to the item's ProcedureType.
 */
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Services/Items Loading pipeline")]
public class ItemsLoadingPipeline : ScriptableObject
{
    [SerializeField] private KnowledgeBaseNetworkService networkService;
    [SerializeField] private KnowledgeBaseLocalService localService;
    [SerializeField] private ScriptableEventInvoker<Procedure> procedureLoadedEvent;
    [SerializeField] private ScriptableEventInvoker<Procedure> mediaLoadedEvent;
    [SerializeField] private ScriptableEventInvoker<Procedure> digitalTwinLoadedEvent;
    [SerializeField] private ScriptableEventInvoker fetchingItemFinishedEvent;

    public void LoadItem(string itemIdentifier)
    {
        networkService.GetItemById(itemIdentifier)
            .Then(OnItemLoadedSuccess)
            .Fail(OnLoadRemoteItemFailed(itemIdentifier))
            .Finally(fetchingItemFinishedEvent.Invoke);
    }

    private System.Action OnLoadRemoteItemFailed(string itemIdentifier)
    {
        return () => localService
                .GetItemById(itemIdentifier)
                .Then(OnItemLoadedSuccess)
                .Fail(Debug.LogError);
    }

    private void OnItemLoadedSuccess(Procedure item)
    {
        // Any ProcedureType other than these three raises no event.
        switch (item.ProcedureType)
        {
            case ProcedureTypeEnum.REGULAR:
                procedureLoadedEvent.Invoke(item);
                break;
            case ProcedureTypeEnum.MEDIA:
                mediaLoadedEvent.Invoke(item);
                break;
            case ProcedureTypeEnum.Fusion:
                digitalTwinLoadedEvent.Invoke(item);
                break;
        }
    }
}
