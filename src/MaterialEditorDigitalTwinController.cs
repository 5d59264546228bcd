/*
 * Swaps materials on scene parts when scriptable events fire, and remembers each part's starting
 * materials so they can be restored. Change and apply-all events pass a LocalMaterialData and a
 * set of (slot index, part ID) pairs into ChangePartMaterial. Remove events pass the same kind of
 * pairs into ResetPartMaterial, which replays the saved original through ChangePartMaterial. The
 * first change to a part copies its StartMaterials into originalMaterialsDictionary, which is
 * shared through a scriptable variable.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.MaterialEditor;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Tools;
using UnityEngine;

public class MaterialEditorDigitalTwinController : MonoBehaviour
{
    [SerializeField] private ScriptableVariable<Dictionary<string, LocalMaterialData>> localMaterialDataDictionary;
    [SerializeField] private ScriptableVariable<Dictionary<string, LocalMaterialData>> workSpaceMaterialDataDictionary;
    [SerializeField] private ScriptableEventListener<LocalMaterialData, HashSet<(int, string)>> onChangeMultipleParts;
    [SerializeField] private ScriptableEventListener<LocalMaterialData, HashSet<(int, string)>> onRemoveMultipleParts;
    [SerializeField] private ScriptableEventListener onAppleAllMaterials;
    [SerializeField] private ScriptableVariable<Dictionary<string, List<Material>>> originalMaterialsDictionary;
    [SerializeField] private ScriptableVariable<SearchSettingsData> currentSearchSettingsData;
    [SerializeField] private ScriptableVariable<HashSet<string>> unfilteredPartsIDList;
    
    
    private void Awake()
    {
        // Each instance starts with an empty originals map before any handler is subscribed, so
        // snapshots from an earlier instance are dropped.
        originalMaterialsDictionary.Value = new Dictionary<string, List<Material>>();
        InitializeEvents();
    }

    private void OnDestroy()
    {
        UninitializeEvents();
    }

    private void InitializeEvents()
    {
        onChangeMultipleParts += ChangeMultiplePartsMaterial;
        onRemoveMultipleParts += RemoveMultiplePartsMaterial;
        onAppleAllMaterials += ApplyAllMaterials;
    }

    private void UninitializeEvents()
    {
        onChangeMultipleParts -= ChangeMultiplePartsMaterial;
        onRemoveMultipleParts -= RemoveMultiplePartsMaterial;
        onAppleAllMaterials -= ApplyAllMaterials;
    }

    private SELVEVIK.FunctionalPatterns.Option<LocalMaterialData> getMaterialData(string materialID)
    {
        // The local catalog is checked first, so an ID found in both dictionaries resolves to the
        // local entry.
        if (localMaterialDataDictionary.Value.TryGetValue(materialID, out var materialDataFromLocalCatalog))
        {
            return materialDataFromLocalCatalog;
        }

        if (workSpaceMaterialDataDictionary.Value.TryGetValue(materialID, out var materialDataFromWorkspace))
        {
            return materialDataFromWorkspace;
        }

        // Neither dictionary has the ID, so a null LocalMaterialData is returned as the Option
        // result.
        return (LocalMaterialData)null;
    }

    private SELVEVIK.FunctionalPatterns.Option<Material> GetMaterialByMaterialID(string materialID)
    {
        return getMaterialData(materialID).Select(data => data.GetMaterial());
    }

    private void AddOriginalMaterial(string partID, InteractableObject part)
    {
        // 修改：若已經有 partID， 就不要再存原始 Material
        // --> 原因：parts 為動態更換 Material 時，取到的 Material 是已被 App 改過的 Material，現有機制不支援手動這些 part 的 Material，同時也不支援記錄修改歷程。
        if (originalMaterialsDictionary.Value.ContainsKey(partID))
        {
            return;
        }
        // ToList copies the array contents, so later writes to StartMaterials in
        // ChangePartMaterial do not alter the saved originals.
        originalMaterialsDictionary.Value.Add(partID, part.StartMaterials.ToList());
    }

    private void ApplyAllMaterials()
    {
        foreach (var materialKeyValue in localMaterialDataDictionary.Value)
        {
            // Only the local catalog is applied here, each entry to the parts set it reports
            // itself.
            ChangeMultiplePartsMaterial(materialKeyValue.Value, materialKeyValue.Value.GetPartsHashSet());
        }
    }

    private void ChangePartByMaterialID(string materialID, string partID, int index)
    {
        GetMaterialByMaterialID(materialID).Do(material => ChangePartMaterial(partID, material, index));
    }

    private void ChangeMultiplePartsMaterial(LocalMaterialData material, HashSet<(int index, string PartID)> partsID)
    {
        foreach (var partkeyValue in partsID)
        {
            ChangePartMaterial(partkeyValue.PartID, material.GetMaterial(), partkeyValue.index);
        }
    }

    private void ChangePartMaterial(string partID, Material material, int materialIndex)
    {
        // Get InteractableObject
        InteractableObject part = InteractableObject.Get(partID);
        
        if (part == null)
        {
            return;
        }

        // The snapshot must be taken before StartMaterials[materialIndex] is overwritten below; it
        // is taken even for parts that then fail the renderer checks.
        AddOriginalMaterial(partID, part);


        part.gameObject.TryGetComponent<MeshRenderer>(out var renderer);

        // Both arrays must have the slot, so with two renderer slots, index 2 returns without any
        // change.
        if (renderer == null || renderer.sharedMaterials.Length <= materialIndex || part.StartMaterials.Length <= materialIndex)
        {
            return;
        }

        part.StartMaterials[materialIndex] = material;
        // sharedMaterials returns a copy of the array, so editing the slot only takes effect once
        // the copy is assigned back.
        var shearedMaterials = renderer.sharedMaterials;
        shearedMaterials[materialIndex] = material;

        
        
        // A grayed-out part keeps its current renderer look, but StartMaterials already holds the
        // new material.
        if (IsPartGrayedOut(partID, part))
        {
            return;
        }

        renderer.sharedMaterials = shearedMaterials;
    }

    private bool IsPartGrayedOut(string partID, InteractableObject part)
    {
        // A part counts as grayed out only when contextual filtering is on, the part still exists,
        // its holder is not selected and its ID is in the unfiltered set.
        return (currentSearchSettingsData.Value.IsContextualFilteringEnabled && part && !part.HolderRef.IsSelected && unfilteredPartsIDList.Value.Contains(partID));
    }

    private void ResetPartMaterial(string partID, int index)
    {
        if (!originalMaterialsDictionary.Value.ContainsKey(partID))
        {
            return;
        }
        // The restore goes through ChangePartMaterial, so the bounds checks and gray-out rule
        // apply here too, and the snapshot step there returns at once because the key exists.
        ChangePartMaterial(partID, originalMaterialsDictionary.Value[partID][index], index);
    }


    private void RemoveMultiplePartsMaterial(LocalMaterialData material, HashSet<(int index, string PartID)> partsList)
    {
        foreach (var part in partsList)
        {
            ResetPartMaterial(part.PartID, part.index);
        }
    }
}
