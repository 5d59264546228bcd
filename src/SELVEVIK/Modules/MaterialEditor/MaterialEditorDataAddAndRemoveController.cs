/*
 * Turns requests to delete, add, duplicate and share materials into undoable commands that edit
 * shared scriptable dictionaries. Those dictionaries hold local materials by guid, workspace
 * materials by guid, a lookup from Unity Material to its data, and library materials. Handlers
 * that create a material make a new guid first, so the do closure and the undo closure refer to
 * the same id, and every creation is undone through DeleteMaterial. A local material is deleted by
 * removing its entry, while a workspace material stays in its dictionary with IsDeleted set.
 * Deleting detaches the material's parts, and undoing a delete attaches them again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SELVEVIK.Data.MaterialEditor;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Events;
using SELVEVIK.FunctionalPatterns;


namespace SELVEVIK.Modules.MaterialEditor
{
    public class MaterialEditorDataAddAndRemoveController : MonoBehaviour
    {
        /// <summary>
        /// Local materials keyed by guid; writers call Notify after a change so listeners see the
        /// new contents.
        /// </summary>
        [SerializeField]
        private ScriptableVariable<Dictionary<string, LocalMaterialData>> materialDataDictionary;
        [SerializeField]
        private ScriptableVariable<Dictionary<string, LocalMaterialData>> workSpaceMaterialDataDictionary;
        /// <summary>
        /// Reverse lookup from the Unity Material returned by GetMaterial to its data; it is filled
        /// only through AddMaterialToMaterialDataDictionary.
        /// </summary>
        [SerializeField]
        private ScriptableVariable<Dictionary<Material, LocalMaterialData>> materialToMaterialDataDictionary;
        [SerializeField]
        private ScriptableVariable<LibraryMaterialsData> libraryMaterialDataDictionary;
        [SerializeField]
        private ScriptableEventListener<string> deleteMaterialEvent;
        [SerializeField]
        private ScriptableEventListener<bool> addNewStandardMaterialEvent;
        [SerializeField]
        private ScriptableEventListener<string> duplicateMaterialEvent;
        [SerializeField]
        private ScriptableEventListener<string> shareInWorkSpaceEvent;
        [SerializeField]
        private ScriptableEventListener<string> duplicateWorkSpaceMaterialEvent;

        /// <summary>
        /// Raised on undo of a delete with the restored material and its saved set of (sessionID,
        /// guid) parts, so those parts are assigned to it again.
        /// </summary>
        [SerializeField]
        private ScriptableEventInvoker<LocalMaterialData, HashSet<(int sessionID, string guid)>> addPartToMaterialEventInvoker;
        [SerializeField]
        private ScriptableEventInvoker<LocalMaterialData, HashSet<(int sessionID, string guid)>> removePartsFromMaterialEventInvoker;
        [SerializeField]
        private ScriptableEventInvoker<string> onMaterialWasDeletedEvent;
        [SerializeField]
        private ScriptableEventInvoker<LocalStandardMaterialData> onStandardMaterialAddedEvent;

        /// <summary>
        /// Handlers are attached in OnEnable and removed in OnDisable, so a disabled controller
        /// ignores every request.
        /// </summary>
        private void OnEnable()
        {
            InitiateEvents();
        }

        private void OnDisable()
        {
            RemoveEvents();
        }

        private void InitiateEvents()
        {
            deleteMaterialEvent += OnDeleteMaterial;
            addNewStandardMaterialEvent += OnAddNewStandardMaterial;
            duplicateMaterialEvent += OnDuplicateMaterial;
            shareInWorkSpaceEvent += OnShareInWorkspace;
            duplicateWorkSpaceMaterialEvent += OnDuplicateWorkSpaceMaterial;

        }

        private void RemoveEvents() {
            deleteMaterialEvent -= OnDeleteMaterial;
            addNewStandardMaterialEvent -= OnAddNewStandardMaterial;
            duplicateMaterialEvent -= OnDuplicateMaterial;
            shareInWorkSpaceEvent -= OnShareInWorkspace;
            duplicateWorkSpaceMaterialEvent -= OnDuplicateWorkSpaceMaterial;
        }

        /// <summary>
        /// Returns an empty Option when the utility finds no match. Callers use Do or Match, so a
        /// miss does nothing or falls through to the library lookup.
        /// </summary>
        private Option<LocalMaterialData> GetLocalOrWorkspaceMaterial(string materialID) {
            return MaterialEditorUtilities.GetLocalOrWorkspaceMaterial(materialDataDictionary.Value, workSpaceMaterialDataDictionary.Value, materialID);
        }

        /// <summary>
        /// Writes both lookups but notifies only the guid dictionary. An existing entry with the
        /// same guid or Material is overwritten, not duplicated.
        /// </summary>
        private void AddMaterialToMaterialDataDictionary(LocalMaterialData materialData) {
            materialDataDictionary.Value[materialData.Guid] = materialData;
            materialToMaterialDataDictionary.Value[materialData.GetMaterial()] = materialData;
            materialDataDictionary.Notify();
        }

        private void OnAddNewStandardMaterial(bool isWorkSpaceMaterial)
        {
            // The guid is made outside the lambdas so the undo closure deletes exactly the
            // material the do closure created.
            string guid = Guid.NewGuid().ToString();
            new GenericActionCommand()
                .OnDo(() =>
                {
                    AddNewStandardMaterial(isWorkSpaceMaterial, guid);
                })
                .OnUndo(() =>
                {
                    DeleteMaterial(guid);
                }).Execute();
        }

        private void AddNewStandardMaterial(bool isWorkSpaceMaterial, string guid) {
            StandardMaterialData standardMaterialData = new();
            LocalStandardMaterialData localStandardMaterialData = new(guid, standardMaterialData);
            // A workspace material is marked dirty and goes only into the workspace dictionary,
            // not the Material lookup. A local one is added without touching IsDirty.
            if (isWorkSpaceMaterial)
            {
                workSpaceMaterialDataDictionary.Value[guid] = localStandardMaterialData;
                localStandardMaterialData.IsDirty = true;
                workSpaceMaterialDataDictionary.Notify();
            }
            else
            {
                AddMaterialToMaterialDataDictionary(localStandardMaterialData);
            }
            // Fires on both branches, after the material is stored.
            onStandardMaterialAddedEvent.Invoke(localStandardMaterialData);
        }

        private void OnDeleteMaterial(string materialID)
        {
            GetLocalOrWorkspaceMaterial(materialID).Do(DeleteMaterialWithUndo);
        }

        /// <summary>
        /// A snapshot is taken with GetCopy before the delete runs, because undo restores from this
        /// snapshot and not from the entry the delete removes or flags.
        /// </summary>
        private void DeleteMaterialWithUndo(LocalMaterialData material) {
            LocalMaterialData copyMaterial = material.GetCopy();
            new GenericActionCommand()
                .OnDo(() =>
                {
                    // Deletes by the material's own Guid, which the lookup in OnDeleteMaterial
                    // resolved from the requested id.
                    DeleteMaterial(material.Guid);
                })
                .OnUndo(() =>
                {
                    UndoDeleteMaterial(copyMaterial);
                }).Execute();
        }

        private void UndoDeleteMaterial(LocalMaterialData materialToRestore) {
            
            // Workspace entries are only flagged on delete, so clearing IsDeleted restores them.
            // Local entries were removed, so a fresh copy of the snapshot is added back, which
            // leaves the snapshot unchanged.
            if (workSpaceMaterialDataDictionary.Value.TryGetValue(materialToRestore.Guid, out LocalMaterialData workSpaceMaterial))
            {
                workSpaceMaterial.IsDeleted = false;
                workSpaceMaterialDataDictionary.Notify();
            }
            else
            {
                AddMaterialToMaterialDataDictionary(materialToRestore.GetCopy());
            }


            // Parts are attached again after the entry is back, so the lookup in the local
            // dictionary can resolve it. The part set comes from the snapshot taken before the
            // delete.
            MaterialEditorUtilities.GetLocalMaterialOrWorkspaceReference(materialDataDictionary.Value, materialToRestore.Guid).Do((material) => {
                addPartToMaterialEventInvoker.Invoke(material, materialToRestore.GetPartsHashSet());
            });
        }

        private void DeleteMaterial(string materialID)
        {
            // Parts are detached first, while the material can still be resolved from the
            // dictionary.
            RemovePartsFromMaterial(materialID);
            // A local entry is removed outright. If the id is in neither dictionary, nothing
            // changes and no deletion event is raised.
            if (materialDataDictionary.Value.Remove(materialID))
            {
                materialDataDictionary.Notify();
                onMaterialWasDeletedEvent.Invoke(materialID);
            }
            //If the material is not found in the material data dictionary, it should be within the workspace material dictionary
            else if (workSpaceMaterialDataDictionary.Value.TryGetValue(materialID, out LocalMaterialData materialDataToBeDeleted))
            {
                materialDataToBeDeleted.IsDeleted = true;
                workSpaceMaterialDataDictionary.Notify();
                onMaterialWasDeletedEvent.Invoke(materialID);
            }

        }
        private void RemovePartsFromMaterial(string materialID) {

            // The lookup receives only the local dictionary. If it resolves nothing, no parts are
            // detached.
            MaterialEditorUtilities.GetLocalMaterialOrWorkspaceReference(materialDataDictionary.Value, materialID).Do((material) => {
                removePartsFromMaterialEventInvoker.Invoke(material, material.GetPartsHashSet());
            });
        }




        private void OnDuplicateMaterial(string materialID)
        {
            string guid = Guid.NewGuid().ToString();
            new GenericActionCommand()
                .OnDo(() =>
                {
                    DuplicateMaterial(materialID, guid);
                })
                .OnUndo(() =>
                {
                    DeleteMaterial(guid);
                }).Execute();

        }

        private void DuplicateMaterial(string materialID, string guid)
        {
            // Local and workspace materials are tried first, and the library only when both miss.
            // If the library misses too, nothing is added, and a later undo deletes a guid that
            // does not exist, which is a no-op.
            GetLocalOrWorkspaceMaterial(materialID).Match
            (material => 
            {
                DuplicateMaterial(material, guid);
            }, 
            () => 
            {
                DuplicateLibraryMaterial(materialID, guid);
            });
        }

        private void DuplicateLibraryMaterial(string materialID, string guid)
        {
            MaterialEditorUtilities.GetLibraryMaterial(libraryMaterialDataDictionary.Value, materialID).Do(material => 
            {
                DuplicateMaterial(material, guid);
            });
        }

        /// <summary>
        /// Every duplicate lands in the local dictionary under the new guid, whichever dictionary
        /// the source came from.
        /// </summary>
        private void DuplicateMaterial(LocalMaterialData toCopy, string newGuid) {
            LocalMaterialData newMaterialData = toCopy.GetCopy();
            newMaterialData.Guid = newGuid;
            AddMaterialToMaterialDataDictionary(newMaterialData);
        }

        private void OnShareInWorkspace(string materialID) {
            string guid = Guid.NewGuid().ToString();
            new GenericActionCommand().OnDo(() =>
                {
                    ShareInWorkSpace(materialID, guid);
                })
                .OnUndo(() =>
                {
                    DeleteMaterial(guid);
                }).Execute();
            // Shown once per request, outside the command, so undo and redo do not show it again.
            MaterialUI.ToastManager.ShowInstantly("<B>A shared material copy was created</B>,\nyou can find it in the 'Shared materials' category.", 5f, null);
        }

        private void ShareInWorkSpace(string materialID, string newGuid)
        {
            // A local entry that is itself a workspace reference is not shared again. Nothing is
            // added, and the matching undo finds no entry for the new guid.
            if (materialDataDictionary.Value.ContainsKey(materialID) && MaterialEditorUtilities.IsWorkspaceMaterialReference(materialDataDictionary.Value[materialID]))
            {
                return;
            }
            GetLocalOrWorkspaceMaterial(materialID).Match
            (material => 
            {
                ShareInWorkspaceMaterial(material, newGuid);
            }, 
            () => 
            {
                ShareInWorkspaceLibraryMaterial(materialID, newGuid);
            });
        }

        private void ShareInWorkspaceLibraryMaterial(string materialID, string newGuid)
        {
            MaterialEditorUtilities.GetLibraryMaterial(libraryMaterialDataDictionary.Value, materialID).Do(material =>
            {
                ShareInWorkspaceMaterial(material, newGuid);
            });
        }

        /// <summary>
        /// The copy goes into the workspace dictionary under the new guid and is marked dirty. The
        /// source material is left unchanged.
        /// </summary>
        private void ShareInWorkspaceMaterial(LocalMaterialData materialToShare, string newGuid)
        {
            LocalMaterialData materialToBeShared = materialToShare.GetCopy();
            materialToBeShared.IsDirty = true;
            materialToBeShared.Guid = newGuid;
            workSpaceMaterialDataDictionary.Value[newGuid] = materialToBeShared;
            workSpaceMaterialDataDictionary.Notify();
        }

        private void OnDuplicateWorkSpaceMaterial(string materialID)
        {
            string guid = Guid.NewGuid().ToString();
            new GenericActionCommand().OnDo(() =>
                {
                    DuplicateWorkSpaceMaterial(materialID, guid);
                })
                .OnUndo(() =>
                {
                    DeleteMaterial(guid);
                }).Execute();

        }

        private void DuplicateWorkSpaceMaterial(string materialID, string newGuid)
        {
            // An id that is not in the workspace dictionary does nothing. The copy is added to the
            // local dictionary with its IsDirty state as copied.
            if (!workSpaceMaterialDataDictionary.Value.ContainsKey(materialID)) return;
            LocalMaterialData material = workSpaceMaterialDataDictionary.Value[materialID].GetCopy();
            material.Guid = newGuid;
            AddMaterialToMaterialDataDictionary(material);
        }
    }
}
