/*
 * Deletes the selected model parts as an undoable command. When it is created, the command
 * snapshots the selection keys, each part's transform with its current parent, and the modified
 * flag. Do unregisters materials, clears the selection and reparents every part under
 * deletedObjectsHolder. Undo restores the parents and materials, waits a frame, reselects the
 * parts and restores the flag.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Services/Model Deletion Editor")]
public class ModelDeletionEditor : ModelEditor
{
    public void DeleteParts()
    {
        new ModelDeletionCommand(this).Execute();
    }

    private class ModelDeletionCommand : URBaseCommand
    {
        private bool isWaiting;
        private List<string> selection;
        private List<(Transform, Transform)> originalParents;
        private ModelDeletionEditor editor;
        private bool originalWasDigitalTwinModified;

        public ModelDeletionCommand(ModelDeletionEditor editor)
        {
            this.editor = editor;
            selection = editor.selectedPartsGameObject.Value.Keys.ToList(); 
            originalParents = editor.selectedPartsGameObject.Value.Values.Select(e => (e.transform, e.transform.parent)).ToList();
            isWaiting = false;
            originalWasDigitalTwinModified = editor.wasDigitalTwinModified.Value;
        }

        /// <summary>
        /// Undo and redo are refused while an undo is still waiting for its frame.
        /// </summary>
        public override bool CanRedo() => !isWaiting;

        public override bool CanUndo() => !isWaiting;

        public override void Do()
        {
            isWaiting = false;
            editor.interactableObjectMaterialService.UnregisterMaterialsToMaterialEditor(selection);
            editor.ClearPartSelection();
            
            foreach (var (g, _) in originalParents)
            {
                g.parent = editor.deletedObjectsHolder.Value;
            }

            editor.refreshPartsCatalogDataEvent.Invoke();
            // Undo later puts back the value captured at construction rather than simply false.
            editor.wasDigitalTwinModified.Value = true;
        }

        public override void Undo() => UndoPartsDeletion().Forget();

        private async UniTaskVoid UndoPartsDeletion()
        {
            isWaiting = true;
            editor.interactableObjectMaterialService.RegisterMaterialsToMaterialEditor(selection);
            
            foreach (var (g, t) in originalParents)
            {
                g.parent = t;
            }

            editor.refreshPartsCatalogDataEvent.Invoke();
            
            // Reselection waits one frame after the parts are back under their parents and the
            // catalog refresh has been raised.
            await UniTask.Yield();
            
            editor.selectPartsEvent.Invoke(selection);
            isWaiting = false;
            editor.wasDigitalTwinModified.Value = originalWasDigitalTwinModified;
        }
    }
}
