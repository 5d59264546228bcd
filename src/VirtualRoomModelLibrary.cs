/*
 * Builds the model library UI. Init is called by the room manager after its singleton and UIData
 * are set. It destroys the previous UI items, creates one item per library entry across all model
 * groups, and shares the resulting entry list with UIData. The public CreateItem(int) only closes
 * the media panel, and TogglePanel shows or hides the panel through the CanvasGroup.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Variables;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class VirtualRoomModelLibrary : MonoBehaviour
{
    public List<VirtualRoomMediaLibraryUIItem> AllVirtualRoomMediaLibraryUiItems;
    public List<VirtualRoomLibItem> AllVirtualRoomLibItems;
    public Transform MediaHolders;
    public VirtualRoomMediaLibraryUIItem PrefabRef;
    [SerializeField] private ScriptableVariable<bool> isMediaPanelOpen;
    private CanvasGroup canvasGroup;

    private void Awake()
    {
        // RequireComponent guarantees a CanvasGroup, so this lookup finds one.
        TryGetComponent(out canvasGroup);
    }


    public void Init()
    {
        foreach (var allVirtualRoomMediaLibraryUiItem in AllVirtualRoomMediaLibraryUiItems)
        {
            Destroy(allVirtualRoomMediaLibraryUiItem.gameObject);
        }

        AllVirtualRoomMediaLibraryUiItems.Clear();
        AllVirtualRoomLibItems.Clear();


        // Without UIData both lists stay empty and UIData's list is left unchanged.
        if (!VirtualMeetingRoomManager.Instance.uiDataRef)
        {
            return;
        }

        foreach (var virtualRoomLibItem in VirtualMeetingRoomManager.Instance.uiDataRef.ModelItemLibrary
                     .SelectMany(t => t.VirtualRoomLibItems))
        {
            // The id is the item count before adding, so items get ids 0, 1, 2 and so on in
            // flattened group order.
            CreateItem(virtualRoomLibItem, AllVirtualRoomMediaLibraryUiItems.Count);
        }

        // The library list is cleared above and refilled here, so it stays in step with the UI list.
        VirtualMeetingRoomManager.Instance.uiDataRef.AllVirtualRoomLibItems = AllVirtualRoomLibItems;
    }

    private void CreateItem(VirtualRoomLibItem itemRef, int id)
    {
        GameObject itemInstance =
            Instantiate(PrefabRef.gameObject, MediaHolders ? MediaHolders : PrefabRef.transform.parent);
        // The copy is activated, so an inactive template still yields visible items.
        itemInstance.SetActive(true);
        itemInstance.transform.localPosition = Vector3.zero;
        itemInstance.transform.localEulerAngles = Vector3.zero;
        itemInstance.transform.localScale = Vector3.one;


        VirtualRoomMediaLibraryUIItem item = itemInstance.GetComponent<VirtualRoomMediaLibraryUIItem>();
        item.Init(itemRef, id);
        AllVirtualRoomMediaLibraryUiItems.Add(item);
        AllVirtualRoomLibItems.Add(itemRef);
    }

    public void CreateItem(int id)
    {
        isMediaPanelOpen.Value = false;
    }

    private void TogglePanel(bool state)
    {
        // When hidden, the panel is fully transparent, not interactable and does not block
        // raycasts.
        canvasGroup.alpha = state ? 1 : 0;
        canvasGroup.interactable = state;
        canvasGroup.blocksRaycasts = state;
    }
}
