/*
 * Passes the identifier of each item from openKnowledgeBaseItemEvent to
 * ItemsLoadingPipeline.LoadItem. The handler is added in Awake and removed in OnDestroy.
 */
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using UnityEngine;

public class KnowledgeBaseItemsLoadingController : MonoBehaviour
{
    [SerializeField] private ScriptableEventListener<Procedure> openKnowledgeBaseItemEvent;
    [SerializeField] private ItemsLoadingPipeline itemsLoadingPipeline;

    private void Awake()
    {
        InitEvents();
    }

    private void OnDestroy()
    {
        DeInitEvents();
    }

    private void InitEvents()
    {
        openKnowledgeBaseItemEvent += OnOpenKnowledgeBaseItem;
    }

    private void DeInitEvents()
    {
        openKnowledgeBaseItemEvent -= OnOpenKnowledgeBaseItem;
    }

    private void OnOpenKnowledgeBaseItem(Procedure item)
    {
        // Only the identifier is passed, and the pipeline fetches the full item again.
        itemsLoadingPipeline.LoadItem(item.ProcedureIdentifier);
    }
}
