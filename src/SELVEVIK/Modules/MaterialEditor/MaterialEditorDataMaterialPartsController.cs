/*
 * Keeps material part assignments in step with apply and reset requests, with undo. While enabled,
 * it listens on four scriptable events. Apply and reset take a UI selection whose parts are
 * grouped by the Unity Material they currently use, and turn it into undoable commands. The add
 * and remove listeners change a material's part set directly. The commands never edit part sets
 * themselves: they look up each Material's data in the reverse map and raise the add and remove
 * invokers. A workspace material with no local entry gets a local reference, stored under a fresh
 * GUID, when parts are applied or added to it.
 */
using System;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.MaterialEditor;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

namespace SELVEVIK.Modules.MaterialEditor
{
    public class MaterialEditorDataMaterialPartsController : MonoBehaviour
    {
        /// <summary>
        /// Local material entries keyed by their Guid; AddMaterialToMaterialDataDictionary writes
        /// here and notifies observers.
        /// </summary>
        [SerializeField]
        private ScriptableVariable<Dictionary<string, LocalMaterialData>> materialDataDictionary;
        /// <summary>
        /// Workspace materials keyed by workspace material ID; only read here, as the source for
        /// new workspace references.
        /// </summary>
        [SerializeField]
        private ScriptableVariable<Dictionary<string, LocalMaterialData>> workSpaceMaterialDataDictionary;
        /// <summary>
        /// Reverse map from a Unity Material to its data, used to find which entry currently holds
        /// a group of selected parts.
        /// </summary>
        [SerializeField]
        private ScriptableVariable<Dictionary<Material, LocalMaterialData>> materialToMaterialDataDictionary;
        [SerializeField]
        private ScriptableEventListener<LocalUIMaterialData, string> onApplyMaterialEvent;
        [SerializeField]
        private ScriptableEventListener<LocalUIMaterialData> onResetOverrideOfPartsEvent;
        [SerializeField]
        private ScriptableEventListener<LocalMaterialData, HashSet<(int, string)>> onAddMultiplePartsToMaterialEvent;
        [SerializeField]
        private ScriptableEventListener<LocalMaterialData, HashSet<(int, string)>> onRemoveMultiplePartsFromMaterialEvent;
        /// <summary>
        /// The commands change part sets only by raising these two invokers, never by calling the
        /// add and remove methods below directly.
        /// </summary>
        [SerializeField]
        private ScriptableEventInvoker<LocalMaterialData, HashSet<(int, string)>> addMultiplePartsToMaterialEventInvoker;
        [SerializeField]
        private ScriptableEventInvoker<LocalMaterialData, HashSet<(int, string)>> removeMultiplePartsFromMaterialEventInvoker;

        #region UnityMethods

        /// <summary>
        /// Because subscription happens only while enabled, a disabled controller ignores apply,
        /// reset, add and remove requests.
        /// </summary>
        private void OnEnable()
        {
            InitiateEvents();
        }

        private void OnDisable()
        {
            RemoveEvents();
        }

        #endregion

        private void InitiateEvents()
        {
            onApplyMaterialEvent += OnApplyMaterial;
            onResetOverrideOfPartsEvent += OnResetOverrideOfParts;
            onAddMultiplePartsToMaterialEvent += AddMultiplePartsToMaterial;
            onRemoveMultiplePartsFromMaterialEvent += RemoveMultiplePartsFromMaterial;
        }

        private void RemoveEvents()
        {
            onApplyMaterialEvent -= OnApplyMaterial;
            onResetOverrideOfPartsEvent -= OnResetOverrideOfParts;
            onAddMultiplePartsToMaterialEvent -= AddMultiplePartsToMaterial;
            onRemoveMultiplePartsFromMaterialEvent -= RemoveMultiplePartsFromMaterial;
        }

        /// <summary>
        /// Creates a local reference to a workspace material and registers it. It logs and returns
        /// null when the ID is not a workspace key, or is already a key of the local dictionary, so
        /// callers must check for null. The new entry is stored under a fresh GUID rather than the
        /// workspace ID, and starts out holding the given parts.
        /// </summary>
        private LocalMaterialData AddWorkSpaceReference(string workSpaceMaterialID,
            HashSet<(int instanceID, string part)> parts)
        {
            if (!workSpaceMaterialDataDictionary.Value.ContainsKey(workSpaceMaterialID))
            {
                Debug.LogError("WorkspaceMaterialDoesntExist");
                return null;
            }

            if (materialDataDictionary.Value.ContainsKey(workSpaceMaterialID))
            {
                Debug.LogError(
                    "Trying to add a workspace reference to a material that already have a workspace reference");
                return null;
            }

            string guid = Guid.NewGuid().ToString();
            Material workspaceMaterial = workSpaceMaterialDataDictionary.Value[workSpaceMaterialID].GetMaterial();
            LocalWorkspaceMaterialData localWorkspaceMaterialData =
                new LocalWorkspaceMaterialData(guid, workSpaceMaterialID, workspaceMaterial);
            localWorkspaceMaterialData.AddMultipleParts(parts);
            AddMaterialToMaterialDataDictionary(localWorkspaceMaterialData);
            return localWorkspaceMaterialData;
        }

        /// <summary>
        /// Registers the entry under its Guid and under its Material, overwriting any entry already
        /// at either key; only the Guid dictionary is notified.
        /// </summary>
        private void AddMaterialToMaterialDataDictionary(LocalMaterialData materialData)
        {
            materialDataDictionary.Value[materialData.Guid] = materialData;
            materialToMaterialDataDictionary.Value[materialData.GetMaterial()] =
                materialData;
            materialDataDictionary.Notify();
        }

        #region OnApplyMaterial

        /// <summary>
        /// Uses the local entry for materialID when the lookup finds one. Otherwise it treats
        /// materialID as a workspace ID and first creates an empty reference. If that creation
        /// fails, nothing is applied and no undo step is recorded.
        /// </summary>
        private void OnApplyMaterial(LocalUIMaterialData selectionMaterialPartsData, string materialID)
        {
            MaterialEditorUtilities.GetLocalMaterialOrWorkspaceReference(materialDataDictionary.Value, materialID)
                .Match(
                    material => { ApplyMaterialWithUndo(material, selectionMaterialPartsData); },
                    () =>
                    {
                        LocalMaterialData workSpaceMaterialData =
                            AddWorkSpaceReference(materialID, new HashSet<(int instanceID, string part)>());
                        if (workSpaceMaterialData == null) return;
                        ApplyMaterialWithUndo(workSpaceMaterialData, selectionMaterialPartsData);
                    });
        }

        /// <summary>
        /// A null selection is ignored. The selection's Material-to-parts dictionary is copied so
        /// later changes to it don't alter what Do and Undo act on, though the part sets inside are
        /// still the selection's own objects.
        /// </summary>
        private void ApplyMaterialWithUndo(LocalMaterialData material, LocalUIMaterialData selectionMaterialPartsData)
        {
            if (selectionMaterialPartsData == null) return;

            Dictionary<Material, HashSet<(int, string)>> partsToApply =
                new Dictionary<Material, HashSet<(int, string)>>(selectionMaterialPartsData.parts);

            // Do and Undo both use the snapshot, so redo acts on the same selection as undo.
            new GenericActionCommand()
                .OnDo(() => ApplyMaterial(material, partsToApply))
                .OnUndo(() => UndoApplyMaterial(material, partsToApply))
                .Execute();
        }

        /// <summary>
        /// Reverses ApplyMaterial in the opposite order: the combined parts are first removed from
        /// the target, then each group is added back to the data its Material maps to. Groups whose
        /// Material has no entry in the reverse map are not restored.
        /// </summary>
        private void UndoApplyMaterial(LocalMaterialData material, Dictionary<Material, HashSet<(int, string)>> parts)
        {
            HashSet<(int, string)> partsFromPartsDictionary = GetPartsFromPartsDictionary(parts);
            removeMultiplePartsFromMaterialEventInvoker.Invoke(material, partsFromPartsDictionary);
            AddPartsToMaterialsByPartsDictionary(parts);
        }

        /// <summary>
        /// Example: {A: {(1, "x")}, B: {(2, "y")}} first removes (1, "x") from A's data and (2,
        /// "y") from B's data, then adds both pairs to material in one event. Removing before
        /// adding matters when the target is also a source, since the reverse order would strip the
        /// parts just added.
        /// </summary>
        private void ApplyMaterial(LocalMaterialData material, Dictionary<Material, HashSet<(int, string)>> parts)
        {
            RemovePartsFromMaterialsByPartsDictionary(parts);
            HashSet<(int, string)> partsToApply = GetPartsFromPartsDictionary(parts);
            addMultiplePartsToMaterialEventInvoker.Invoke(material, partsToApply);
        }

        #endregion

        #region OnResetOverrideOfParts

        private void OnResetOverrideOfParts(LocalUIMaterialData selectionMaterialPartsData)
        {
            ResetOverridesWithUndo(selectionMaterialPartsData);
        }

        /// <summary>
        /// Unlike the apply path there is no null check, so a null selection throws when its parts
        /// are read.
        /// </summary>
        private void ResetOverridesWithUndo(LocalUIMaterialData selectionMaterialPartsData)
        {
            Dictionary<Material, HashSet<(int, string)>> partsToReset =
                new Dictionary<Material, HashSet<(int, string)>>(selectionMaterialPartsData.parts);

            new GenericActionCommand()
                .OnDo(() => ResetOverride(partsToReset))
                .OnUndo(() => UndoOverrideMaterial(partsToReset))
                .Execute();
        }

        /// <summary>
        /// Resetting only detaches the parts from their current material data; no other material
        /// receives them.
        /// </summary>
        private void ResetOverride(Dictionary<Material, HashSet<(int id, string part)>> partsToReset)
        {
            RemovePartsFromMaterialsByPartsDictionary(partsToReset);
        }

        /// <summary>
        /// Each group goes back to the data its Material maps to when undo runs; Materials no
        /// longer in the reverse map are skipped.
        /// </summary>
        private void UndoOverrideMaterial(Dictionary<Material, HashSet<(int id, string part)>> partsToRestore)
        {
            foreach (KeyValuePair<Material, HashSet<(int, string)>> part in partsToRestore)
            {
                materialToMaterialDataDictionary.Value.LookUp(part.Key)
                    .Do(materialData => { addMultiplePartsToMaterialEventInvoker.Invoke(materialData, part.Value); });
            }
        }

        #endregion

        /// <summary>
        /// Each group is removed from the data its Material currently maps to; Materials without an
        /// entry raise no event.
        /// </summary>
        private void RemovePartsFromMaterialsByPartsDictionary(
            Dictionary<Material, HashSet<(int, string)>> parts)
        {
            //Duplicating it as the enumeration can change the collection
            Dictionary<Material, HashSet<(int, string)>> partsNeedOverride =
                new Dictionary<Material, HashSet<(int, string)>>(parts);
            foreach (KeyValuePair<Material, HashSet<(int, string)>> partList in partsNeedOverride)
            {
                materialToMaterialDataDictionary.Value.LookUp(partList.Key)
                    .Do(materialData => { removeMultiplePartsFromMaterialEventInvoker.Invoke
                        (materialData, partList.Value); });
            }
        }

        private void AddPartsToMaterialsByPartsDictionary(
            Dictionary<Material, HashSet<(int, string)>> parts)
        {
            foreach (KeyValuePair<Material, HashSet<(int, string)>> partList in parts)
            {
                materialToMaterialDataDictionary.Value.LookUp(partList.Key)
                    .Do(materialData => { addMultiplePartsToMaterialEventInvoker.Invoke(materialData, partList.Value); });
            }
        }

        /// <summary>
        /// Flattens all groups into one set, so an (instance ID, part) pair listed under two
        /// Materials appears once. An empty dictionary gives an empty set.
        /// </summary>
        private HashSet<(int, string)> GetPartsFromPartsDictionary(
            Dictionary<Material, HashSet<(int, string)>> partsDictionary)
        {
            HashSet<(int, string)> partsFromPartsDictionary = new HashSet<(int, string)>();
            foreach (KeyValuePair<Material, HashSet<(int, string)>> material in partsDictionary)
            {
                partsFromPartsDictionary.UnionWith(material.Value);
            }

            return partsFromPartsDictionary;
        }

        /// <summary>
        /// Adds to the existing local entry for materialData.Guid when found. Otherwise it treats
        /// that Guid as a workspace ID and creates a reference holding the parts, which only logs
        /// an error if it is not one.
        /// </summary>
        private void AddMultiplePartsToMaterial(LocalMaterialData materialData,
            HashSet<(int instanceID, string part)> parts)
        {
            MaterialEditorUtilities.GetLocalMaterialOrWorkspaceReference(materialDataDictionary.Value,
                    materialData.Guid)
                .Match(material => { material.AddMultipleParts(parts); },
                    () => { AddWorkSpaceReference(materialData.Guid, parts); });
        }

        /// <summary>
        /// The parts are copied first, so RemoveMultipleParts never receives the caller's set,
        /// which may be the snapshot that both Do and Undo use.
        /// </summary>
        private void RemoveMultiplePartsFromMaterial(LocalMaterialData materialData, HashSet<(int, string)> parts)
        {
            HashSet<(int instanceID, string part)> copy = new HashSet<(int, string)>(parts);
            materialData.RemoveMultipleParts(copy);
        }
    }
}
