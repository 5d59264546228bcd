/*
 * Turns the materials of the currently selected parts into a list of UI material entries, one per
 * material slot index, and keeps that list and the chosen entry in step with edits. When the
 * selection changes, the list is rebuilt and published through the shared selection variable. When
 * parts are added to or removed from a material, every entry's part-to-material map is rebuilt and
 * its thumbnail is refreshed and requested again. UI selection, apply and reset requests go back
 * out as events that carry the chosen entry, and listeners are attached in OnEnable and detached
 * in OnDisable.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.MaterialEditor;
using MaterialUI;
using UnityEngine;

namespace SELVEVIK.Modules.MaterialEditor
{
    public class MaterialEditorSelectionController : MonoBehaviour
    {
        [Header("Scriptable Variables")]
        [SerializeField] ScriptableVariable<Dictionary<string, List<Material>>> selectedPartsMaterials = default;
        [SerializeField] ScriptableVariable<List<LocalUIMaterialData>> uISelectionMaterialItems = default;
        [SerializeField] ScriptableVariable<Dictionary<string, List<Material>>> originalCADMaterialDictionary = default;

        [Header("Scriptable Event listeners")]
        [SerializeField] ScriptableEventListener<LocalUIMaterialData, bool> onSelectionMaterialSelectedEvent = default;
        [SerializeField] ScriptableEventListener<LocalUIMaterialData> onSelectionMaterialResetOverrideEvent = default;
        [SerializeField] ScriptableEventListener<LocalUIMaterialData> onUIApplyMaterialEvent = default;
        [SerializeField] ScriptableEventListener<LocalMaterialData, HashSet<(int index, string partGuid)>> onMultiplePartsAddedToMaterialEvent = default;
        [SerializeField] ScriptableEventListener<LocalMaterialData, HashSet<(int index, string partGuid)>> onMultiplePartsRemovedFromMaterialEvent = default;

        [Header("Scriptable Event invokers")]
        [SerializeField] ScriptableEventInvoker<LocalUIMaterialData, string> onApplyMaterialEvent = default;
        [SerializeField] ScriptableEventInvoker<LocalUIMaterialData> onResetOverrideOfPartsEvent = default;
        [SerializeField] ScriptableEventInvoker<LocalUIMaterialData> onMaterialThumbnailRefreshEvent = default;
        [SerializeField] ScriptableEventInvoker<List<Material>> requestMaterialThumbnailsEvent = default;
        [SerializeField] ScriptableEventInvoker selectAllAssemblyMaterialsEventInvoker = default;

        [Header("AssetsReferences")]
        [SerializeField] Material mixedMaterial = default;

        /// <summary>
        /// The entry list built on the last selection change, and the same instance handed to
        /// uISelectionMaterialItems; a rebuild assigns a fresh list instead of clearing this one.
        /// </summary>
        List<LocalUIMaterialData> uISelectionMaterialLists;
        /// <summary>
        /// The entry that apply requests are sent for; it is set to the first entry on a selection
        /// change and cleared on deselection.
        /// </summary>
        LocalUIMaterialData currentSelectedMaterial;

        void Awake()
        {
            uISelectionMaterialLists = new List<LocalUIMaterialData>();
            // Publishes an empty list at once, so the shared variable holds this list before any
            // selection change arrives.
            uISelectionMaterialItems.Value = uISelectionMaterialLists;
        }

        void OnEnable()
        {
            InitializeEvents();
        }

        void OnDisable()
        {
            UnInitializeEvents();
        }

        void InitializeEvents()
        {
            selectedPartsMaterials.OnValueChanged += OnSelectedPartsMaterialsChanged;

            onSelectionMaterialSelectedEvent += SetSelectedMaterialThumbnail;
            onUIApplyMaterialEvent += OnUIApplyMaterial;
            onSelectionMaterialResetOverrideEvent += OnUIResetOverride;
            onMultiplePartsAddedToMaterialEvent += updateThumbnailsAfterPartsAdded;
            onMultiplePartsRemovedFromMaterialEvent += UpdateThumbnailsAfterPartsRemoved;
        }

        void UnInitializeEvents()
        {
            selectedPartsMaterials.OnValueChanged -= OnSelectedPartsMaterialsChanged;

            onSelectionMaterialSelectedEvent -= SetSelectedMaterialThumbnail;
            onUIApplyMaterialEvent -= OnUIApplyMaterial;
            onSelectionMaterialResetOverrideEvent -= OnUIResetOverride;
            onMultiplePartsAddedToMaterialEvent -= updateThumbnailsAfterPartsAdded;
            onMultiplePartsRemovedFromMaterialEvent -= UpdateThumbnailsAfterPartsRemoved;
        }

        void updateThumbnailsAfterPartsAdded(LocalMaterialData materialData, HashSet<(int index, string partGuid)> partsAffected)
        {
            // Added parts take the material they were added to.
            updateThumbnailsAfterChange(materialData, partsAffected, materialData.GetMaterial());
        }

        void UpdateThumbnailsAfterPartsRemoved(LocalMaterialData materialData, HashSet<(int index, string partGuid)> partsAffected)
        {
            // With no custom material, affected parts fall back to their original CAD material.
            updateThumbnailsAfterChange(materialData, partsAffected);
        }

        void updateThumbnailsAfterChange(LocalMaterialData data, HashSet<(int index, string partGuid)> partsAffected, Material customMaterial = null)
        {
            // Every entry is rebuilt, not only the ones holding affected parts; unaffected parts
            // keep their previous material, so those entries stay the same but still get a
            // thumbnail refresh.
            foreach (LocalUIMaterialData uiMatData in uISelectionMaterialLists)
            {
                SetUIMaterialPartDictionaryAfterChange(uiMatData, partsAffected, customMaterial);
                RefreshUIMaterialThumbnail(uiMatData);
            }
        }

        void RefreshUIMaterialThumbnail(LocalUIMaterialData uiMaterialData)
        {
            // An entry whose parts all share one material shows that material; any other key
            // count, including zero, shows the shared mixed material.
            if (uiMaterialData.parts.Keys.Count == 1)
            {
                uiMaterialData.material = uiMaterialData.parts.Keys.First();
            }
            else
            {
                uiMaterialData.material = mixedMaterial;
            }

            onMaterialThumbnailRefreshEvent.Invoke(uiMaterialData);
            requestMaterialThumbnailsEvent.Invoke(new List<Material> { uiMaterialData.material });
        }

        private void SetUIMaterialPartDictionaryAfterChange(LocalUIMaterialData data, HashSet<(int index, string partGuid)> partsAffected, Material customMaterial = null)
        {
            List<(int index, string partGuid)> parts = GetListFromSelectionMaterialPartsDictionary(data.parts);
            // The copy is taken before Clear, so each part's earlier material can still be looked
            // up while the entry is refilled.
            var prevDictionary = new Dictionary<Material, HashSet<(int index, string partGuid)>>(data.parts);
            data.parts.Clear();

            foreach ((int index, string partGuid) part in parts)
            {
                Material material = GetMaterialFromDictionaryByPart(prevDictionary, part);
                // Only parts named in the change and present in the CAD dictionary are reassigned;
                // an affected part with no CAD entry keeps its previous material.
                if (partsAffected.Contains(part) && originalCADMaterialDictionary.Value.ContainsKey(part.partGuid))
                {
                    material = GetCustomOrCadMaterial(customMaterial, part);
                }

                data.AddPart(part.index, part.partGuid, material);
            }
        }

        Material GetMaterialFromDictionaryByPart(Dictionary<Material, HashSet<(int index, string partGuid)>> partsDictionary, (int index, string partGuid) part)
        {
            // The part always comes from this same dictionary's sets, so a matching key exists; if
            // a part were in two sets, the first key in enumeration order wins.
            return partsDictionary.Keys.First(material => partsDictionary[material].Contains(part));
        }

        Material GetCustomOrCadMaterial(Material customMaterial, (int index, string partGuid) part)
        {
            if (customMaterial != null)
            {
                return customMaterial;
            }

            // Indexed by the part's slot index within that part's original material list.
            return originalCADMaterialDictionary.Value[part.partGuid][part.index];
        }

        void SetSelectedMaterialThumbnail(LocalUIMaterialData data, bool isSelected)
        {
            // Events for entries outside the current list are ignored.
            if (!uISelectionMaterialItems.Value.Contains(data)) { return; }
            if (isSelected)
            {
                currentSelectedMaterial = data;
            }
            else
            {
                // Deselecting clears the current entry only if it is the one being deselected, so
                // a late deselect of an older entry does not drop a newer selection.
                if (currentSelectedMaterial == data)
                {
                    currentSelectedMaterial = null;
                }
            }
        }

        void OnUIApplyMaterial(LocalUIMaterialData materialToApply)
        {
            if (materialToApply == null)
            {
                ToastManager.ShowInstantly("No part with material is selected", 2.0f);
                return;
            }
            // Sends the currently selected entry together with the target entry's Guid.
            onApplyMaterialEvent.Invoke(currentSelectedMaterial, materialToApply.Guid);
        }

        void OnUIResetOverride(LocalUIMaterialData data)
        {
            onResetOverrideOfPartsEvent.Invoke(data);
        }

        List<(int index, string partGuid)> GetListFromSelectionMaterialPartsDictionary(Dictionary<Material, HashSet<(int index, string partGuid)>> parts)
        {
            List<(int index, string partGuid)> result = new List<(int index, string partGuid)>();

            foreach (KeyValuePair<Material, HashSet<(int index, string partGuid)>> element in parts)
            {
                result.AddRange(element.Value);
            }

            return result;
        }

        void OnSelectedPartsMaterialsChanged(Dictionary<string, List<Material>> selectedPartsVal)
        {
            // The selection is reset before rebuilding so it cannot point at an entry from the old
            // list.
            currentSelectedMaterial = null;
            uISelectionMaterialLists = new List<LocalUIMaterialData>();
            foreach (KeyValuePair<string, List<Material>> part in selectedPartsVal)
            {
                // Slot j of each part is merged into entry j: if part A holds red and blue and
                // part B holds red and green, entry 0 stays red with both parts, and entry 1
                // becomes a mixed entry holding A's blue and B's green.
                for (int j = 0; j < part.Value.Count(); j++)
                {
                    AddMaterialToSelectionList(part, j);
                }
            }

            if (uISelectionMaterialLists.Count > 0)
            {
                currentSelectedMaterial = uISelectionMaterialLists[0];
            }
            else
            {
                // An empty selection raises the select-all request instead of choosing an entry.
                selectAllAssemblyMaterialsEventInvoker.Invoke();
            }

            // Assigned last, so the list is complete when it replaces the old one.
            uISelectionMaterialItems.Value = uISelectionMaterialLists;
        }

        void AddMaterialToSelectionList(KeyValuePair<string, List<Material>> part, int index)
        {
            Material material = part.Value[index];
            // The first part to reach a new slot index creates the entry, named after its
            // material.
            if (index >= uISelectionMaterialLists.Count)
            {
                uISelectionMaterialLists.Add(CreateNewUIMaterialData(material, material.name));
            }
            else
            {
                // A different material in a slot that is already filled swaps the entry for a
                // mixed one carrying the earlier parts; an entry that is already mixed is kept as
                // it is.
                if (!uISelectionMaterialLists[index].material.Equals(material) && !uISelectionMaterialLists[index].material.Equals(mixedMaterial))
                {
                    uISelectionMaterialLists[index] = CreateMixedMaterial(uISelectionMaterialLists[index]);
                }
            }
            // The part is recorded under its own material even inside a mixed entry, which lets
            // RefreshUIMaterialThumbnail tell one material from several later.
            uISelectionMaterialLists[index].AddPart(index, part.Key, material);
        }

        LocalUIMaterialData CreateNewUIMaterialData(Material material, string materialName = "New Material", string guid = "")
        {
            return new LocalUIMaterialData(material, materialName, guid);
        }

        LocalUIMaterialData CreateMixedMaterial(LocalUIMaterialData prev = null, Material customMaterial = null)
        {
            LocalUIMaterialData newMixedMaterial = new LocalUIMaterialData(mixedMaterial, "Mixed Materials", "");
            if (prev != null)
            {
                newMixedMaterial.AddMultipleParts(prev.parts);
            }
            return newMixedMaterial;
        }
    }
}
