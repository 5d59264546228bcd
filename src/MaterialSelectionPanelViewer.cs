/*
 * Rebuilds the selection panel's items whenever the shared material list changes, and once at
 * Start for its current value. Each rebuild destroys the previous items, creates one toggle item
 * per material in list order with the first one selected, or adds a single no-3D placeholder when
 * the list is null or empty. It then requests thumbnails for every listed material, using an empty
 * list when there is none.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data.MaterialEditor;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Responsible for showing the material selection panel
/// </summary>
public class MaterialSelectionPanelViewer: MonoBehaviour
{
    [SerializeField] MaterialItemThumbnailViewer materialItemPrefab;
    [SerializeField] GameObject selectionPanelContentHolder;
    [SerializeField] ToggleGroup selectionToggleGroup;

    [SerializeField]
    ScriptableVariable<List<LocalUIMaterialData>> uiSelectionMaterialItems;

    [SerializeField]
    ScriptableEventInvoker<List<Material>> requestMaterialThumbnailsEvent;
    /// <summary>
    /// Every item created by the last rebuild, including the placeholder, so the next rebuild can
    /// destroy them.
    /// </summary>
    List<MaterialItemThumbnailViewer> selectionMaterialItems;

    void Start()
    {
        selectionMaterialItems = new List<MaterialItemThumbnailViewer>();

        uiSelectionMaterialItems.OnValueChanged += OnUISelectionMaterialItemsChanged;
        OnUISelectionMaterialItemsChanged(uiSelectionMaterialItems.Value);
    }

    void OnDestroy()
    {
        uiSelectionMaterialItems.OnValueChanged -= OnUISelectionMaterialItemsChanged;
    }

    void OnUISelectionMaterialItemsChanged(List<LocalUIMaterialData> uIMaterials)
    {
        foreach (MaterialItemThumbnailViewer materialItem in selectionMaterialItems)
        {
            Destroy(materialItem.gameObject);
        }

        selectionMaterialItems.Clear();

        // A null list counts as zero items.
        for (int i = 0; i < (uIMaterials?.Count ?? 0); i++)
        {
            AddSelectionMaterialItem(uIMaterials[i], i, i == 0);
        }

        if (uIMaterials == null || uIMaterials.Count == 0)
        {
            AddNo3dItem();
        }

        var materialsList = uIMaterials?.Select(x => x.material).ToList() ?? new List<Material>();
        requestMaterialThumbnailsEvent.Invoke(materialsList);
    }

    void AddNo3dItem()
    {
        MaterialItemThumbnailViewer materialThumbnail = Instantiate(materialItemPrefab, selectionPanelContentHolder.transform);

        materialThumbnail.ToggleNo3DPartHolder(true);

        selectionMaterialItems.Add(materialThumbnail);
    }

    /// <summary>
    /// The index is written into the shared data object, so the data records its position in the
    /// panel.
    /// </summary>
    void AddSelectionMaterialItem(LocalUIMaterialData data, int index, bool isSelected)

    {
        MaterialItemThumbnailViewer materialThumbnail = Instantiate(materialItemPrefab, selectionPanelContentHolder.transform);

        data.selectionIndex = index;

        materialThumbnail.SetThumbnailInterface(data);

        materialThumbnail.SetIstogglable(true, selectionToggleGroup, isSelected);

        selectionMaterialItems.Add(materialThumbnail);
    }
}
