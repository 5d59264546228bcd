/*
 * Sets the spare part flag on every selected part and on its catalog entry, creating any entries
 * that are missing, and on Undo restores each part's flag from the editor's snapshot. Entries that
 * Do created are removed again on Undo. The panel is then given either the shared restored flag or
 * null when the restored flags differ. Each step saves the collection locally, refreshes the list
 * one frame later and blocks undo and redo for two frames.
 */
using System.Collections.Generic;
using SELVEVIK;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Tools;
using static SELVEVIK.Tools.InteractableObject;

public partial class PartsCatalogEditor
{
    /// <summary>
    /// Undoable spare part flag change applied to both the object data and the catalog entry.
    /// </summary>
    private class ChangeIsItSparePartCommand : URBaseCommand
    {
        private bool input;
        private List<InteractableObjectHolder> selectedObjects;
        private PartsCatalogInfoPanelViewer viewer;
        private Dictionary<string, InteractibleObjectData> originalMetaDatas;
        private bool canUndoRedo;
        private Dictionary<string, bool> wasExists = new Dictionary<string, bool>();

        public ChangeIsItSparePartCommand(bool isItSparePart, List<InteractableObjectHolder> objects,
            PartsCatalogInfoPanelViewer viewer, Dictionary<string, InteractibleObjectData> originalMetaDatas)
        {
            this.originalMetaDatas = new Dictionary<string, InteractibleObjectData>(originalMetaDatas);
            input = isItSparePart;
            selectedObjects = new List<InteractableObjectHolder>(objects);
            this.viewer = viewer;
        }

        public override void Do()
        {
            SetCanUndoRedo();

            foreach (var obj in selectedObjects)
            {
                var data = obj.interactable.ObjectData;
                data.IsSparePart = input;
                var id = data.GameobjectGUID;
                
                // Recorded on every Do, so after Undo has removed a created entry, a redo creates
                // it again and still marks it as new.
                wasExists[id] = true;
                if (!PartsCatalogLists.DataCollection.ContainsKey(id))
                {
                    PartsCatalogLists.AddDataToCollection(id, obj.interactable);
                    wasExists[id] = false;
                }

                // Written after any creation, so new and existing entries both end up with the
                // input flag.
                PartsCatalogLists.DataCollection[id].MetaData.IsItSparePart = input;
            }

            viewer.UpdateIsItSparePart(input);

            Functions.instance.CallInXFrames(() =>
            {
                SceneObjectsListManager.Instance.Refresh();
            }, 1);

            SaveLocally();
        }

        public override void Undo()
        {
            SetCanUndoRedo();
            // Tracks whether all restored flags match, so the panel shows one value or null for
            // mixed. Example: originals true, true give true; true, false give null.
            bool sameIsItSparePart = true;
            bool? newVal = null;
            
            foreach (var obj in selectedObjects)
            {
                var data = obj.interactable.ObjectData;
                var id = data.GameobjectGUID;

                // The snapshot must hold every selected GameobjectGUID, or the dictionary indexer
                // throws before anything else is restored for this part.
                data.IsSparePart = originalMetaDatas[id].IsSparePart;
                
                // Takes the first part's value only; later parts are compared with it.
                newVal ??= originalMetaDatas[id].IsSparePart;
                // Once cleared, the flag stays false for the rest of the loop, whatever the later
                // parts hold.
                if (sameIsItSparePart && newVal != originalMetaDatas[id].IsSparePart)
                    sameIsItSparePart = false;

                if (PartsCatalogLists.DataCollection.ContainsKey(id))
                {
                    PartsCatalogLists.DataCollection[id].MetaData.IsItSparePart = originalMetaDatas[id].IsSparePart;
                }

                // This needs the key that Do wrote. The removal comes after the restore, so an
                // entry that Do created ends up gone rather than reset.
                if (!wasExists[id])
                {
                    PartsCatalogLists.DataCollection.Remove(id);
                }
            }

            // Null tells the panel that the selection is mixed.
            viewer.UpdateIsItSparePart(sameIsItSparePart ? newVal : null);
            
            Functions.instance.CallInXFrames(() =>
            {
                SceneObjectsListManager.Instance.Refresh();
            }, 1);

            SaveLocally();
        }

        private void SetCanUndoRedo()
        {
            canUndoRedo = false;
            Functions.instance.CallInXFrames(() => canUndoRedo = true, 2);
        }

        public override bool CanRedo()
        {
            return canUndoRedo;
        }

        public override bool CanUndo()
        {
            return canUndoRedo;
        }
    }
}
