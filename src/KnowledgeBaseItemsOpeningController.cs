/*
 * Connects each item-loaded event to its opening service. Procedures open their lobby, media go to
 * the media service and digital twins go to DigitalTwinOpeningService. Together with
 * ItemsLoadingPipeline, this completes the path from a loaded item to the service that opens it.
 */
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using UnityEngine;

public class KnowledgeBaseItemsOpeningController : MonoBehaviour
{
    [SerializeField] private ScriptableEventListener<Procedure> procedureLoadedEvent;
    [SerializeField] private ScriptableEventListener<Procedure> mediaLoadedEvent;
    [SerializeField] private ScriptableEventListener<Procedure> digitalTwinLoadedEvent;
    [SerializeField] private ProcedureOpeningService procedureOpeningService;
    [SerializeField] private MediaOpeningService mediaOpeningService;
    [SerializeField] private DigitalTwinOpeningService digitalTwinOpeningService;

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
        procedureLoadedEvent += procedureOpeningService.OpenProcedureLobby;
        mediaLoadedEvent += mediaOpeningService.OpenItem;
        digitalTwinLoadedEvent += digitalTwinOpeningService.OpenItem;
    }

    private void DeInitEvents()
    {
        // Removal uses the same method groups as InitEvents, so each handler added in Awake is
        // removed on destroy.
        procedureLoadedEvent -= procedureOpeningService.OpenProcedureLobby;
        mediaLoadedEvent -= mediaOpeningService.OpenItem;
        digitalTwinLoadedEvent -= digitalTwinOpeningService.OpenItem;
    }
}
