/*
 * Provides cut, copy and paste of model parts as undoable commands. Copy and Cut record the ids of
 * the selected parts and whether it was a cut. Paste then builds a PasteCommand, which duplicates
 * the copied parts and moves the duplicates under the target, or a CompleteCutCommand, which moves
 * the original parts there. Both commands share a base that records the selection, the target
 * parent and the prior modified flag when the command is built. Undo restores that selection and
 * flag.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Services;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Services/Model Copy Paste Editor")]
public class ModelCopyPasteEditor : ModelEditor
{
    [SerializeField] private InteractableObjectsIntegrationService interactableObjectIntegrationService;
    [SerializeField] private UIDataIntegrationService uiDataIntegrationService;
    private List<string> copiedParts;
    private bool wasCut;

    public void Cut() => Copy(true);

    public void Copy() => Copy(false);

    /// <summary>
    /// copiedParts and wasCut stay until the next Copy or Cut, so a later Copy replaces a pending
    /// cut and those parts stay where they are.
    /// </summary>
    private void Copy(bool isCut)
    {
        // Stores part ids only, not objects; the selection is cleared afterwards.
        copiedParts = selectedPartsGameObject.Value.Keys.ToList();
        wasCut = isCut;
        ClearPartSelection();
    }

    public void Paste()
    {
        // Nothing to paste, or more than one part selected as the target, aborts.
        if (copiedParts == null || copiedParts.Count == 0 || selectedPartsGameObject.Value.Count > 1)
            return;

        // wasCut is not reset here; CompleteCutCommand empties copiedParts instead, so a second
        // Paste after a cut returns at the guard above.
        if (wasCut)
            new CompleteCutCommand(this).Execute();
        else
            new PasteCommand(this).Execute();
    }

    /// <summary>
    /// The fields are protected so both subclasses read the same snapshot of the state before the
    /// paste, and they reuse it on every redo and undo.
    /// </summary>
    private abstract class PasteCommandBase : URBaseCommand
    {
        protected ModelCopyPasteEditor editor;
        protected List<string> selection;
        protected bool originalWasDigitalTwinModified;
        protected GameObject parent;

        /// <summary>
        /// Records the state before the paste for Undo: the modified flag, and the selected part
        /// ids that Undo selects again.
        /// </summary>
        public PasteCommandBase(ModelCopyPasteEditor editor)
        {
            this.editor = editor;
            originalWasDigitalTwinModified = editor.wasDigitalTwinModified.Value;

            selection = editor.selectedPartsGameObject.Value.Keys.ToList();

            // Target parent is the first selected part, else the main model, else null.
            parent = editor.interactableObjectIntegrationService
                           .GetGameObject(selection.FirstOrDefault())
                           .Reduce(() => editor.uiDataIntegrationService.GetMainModel()
                                              .Reduce(() => null));

            // Runs in the constructor, so the selection is cleared before Execute.
            editor.ClearPartSelection();
        }
    }

    private class PasteCommand : PasteCommandBase
    {
        private readonly List<GameObject> duplicatedParts;

        public PasteCommand(ModelCopyPasteEditor editor) : base(editor)
        {
            // Duplicates are made once at construction; redo reuses them.
            duplicatedParts = editor.interactableObjectIntegrationService.DuplicateGameObjects(editor.copiedParts);
            editor.uiDataIntegrationService.SetupSpecificModels(duplicatedParts);
        }

        public override void Do()
        {
            editor.ClearPartSelection();
            editor.interactableObjectMaterialService.RegisterMaterialsToMaterialEditor(duplicatedParts);
            
            foreach (var g in duplicatedParts)
            {
                // A part is never made its own parent.
                if (g.transform != parent.transform)
                    g.transform.parent = parent.transform;
            }

            editor.refreshPartsCatalogDataEvent.Invoke();
            // Selects the new parts by their ids, so after a paste the duplicates are selected,
            // not the originals.
            editor.selectPartsEvent.Invoke(duplicatedParts.Bind(editor.interactableObjectIntegrationService.GetId)
                                                          .ToList());
            // Undo puts back the value read in the base constructor rather than false.
            editor.wasDigitalTwinModified.Value = true;
        }

        /// <summary>
        /// Undo does not destroy the duplicates; it moves them under deletedObjectsHolder so a redo
        /// can reparent the same objects.
        /// </summary>
        public override void Undo()
        {
            editor.interactableObjectMaterialService.UnregisterMaterialsToMaterialEditor(duplicatedParts);
            editor.ClearPartSelection();
            
            foreach (var g in duplicatedParts)
                g.transform.parent = editor.deletedObjectsHolder.Value;

            editor.refreshPartsCatalogDataEvent.Invoke();
            editor.selectPartsEvent.Invoke(selection);
            editor.wasDigitalTwinModified.Value = originalWasDigitalTwinModified;
        }
    }

    private class CompleteCutCommand : PasteCommandBase
    {
        private readonly Dictionary<GameObject, Transform> originalParents;

        public CompleteCutCommand(ModelCopyPasteEditor editor) : base(editor)
        {
            // Remembers each cut part's parent so undo can restore the original hierarchy.
            originalParents = editor.interactableObjectIntegrationService
                                    .GetGameObjects(editor.copiedParts)
                                    .Reduce(() => new List<GameObject>())
                                    .ToDictionary(e => e, e => e.transform.parent);

            // Clearing the ids makes a cut pasteable only once.
            editor.copiedParts.Clear();
        }

        public override void Do()
        {
            editor.ClearPartSelection();

            // Moves the cut objects themselves, not copies. For example, cutting parts A and B
            // with part C selected puts A and B under C, and Undo puts each back under the parent
            // recorded in originalParents.
            foreach (var (g, _) in originalParents)
            {
                if (g.transform != parent.transform)
                    g.transform.parent = parent.transform;
            }

            editor.refreshPartsCatalogDataEvent.Invoke();
            editor.selectPartsEvent.Invoke(originalParents.Keys.Bind(editor.interactableObjectIntegrationService.GetId)
                                                          .ToList());
            editor.wasDigitalTwinModified.Value = true;
        }

        public override void Undo()
        {
            editor.ClearPartSelection();

            foreach (var (g, t) in originalParents)
                g.transform.parent = t;

            editor.refreshPartsCatalogDataEvent.Invoke();
            editor.selectPartsEvent.Invoke(selection);
            editor.wasDigitalTwinModified.Value = originalWasDigitalTwinModified;
        }
    }
}
