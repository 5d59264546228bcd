/*
 * Sets one visibility type on the catalog view data of every selected part, adding catalog entries
 * for parts that have none. Do first records each part's previous visibility, or null for a part
 * with no entry. Undo walks those records to restore or remove entries and to pick the value the
 * panel shows. Each step saves the collection locally, refreshes the list one frame later and
 * blocks undo and redo for two frames.
 */
using System.Collections.Generic;
using SELVEVIK;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Tools;
using static SELVEVIK.Tools.InteractableObject;

public partial class PartsCatalogEditor
{
    /// <summary>
    /// Undoable visibility change. Originals are captured in Do rather than from the editor
    /// snapshot, since the snapshot holds no visibility.
    /// </summary>
    private class ChangeVisibilityTypeCommand : URBaseCommand
    {
        private PartsCatalogViewData.VisibilityType type;
        private List<InteractableObjectHolder> selectedObjects;
        private PartsCatalogInfoPanelViewer viewer;
        /// <summary>
        /// Filled by Do rather than the constructor, so each redo records the state as it is at
        /// that moment.
        /// </summary>
        private Dictionary<string, PartsCatalogViewData.VisibilityType?> originalInfo = new Dictionary<string, PartsCatalogViewData.VisibilityType?>();
        private bool canUndoRedo;
        private Dictionary<string, bool> wasExists = new Dictionary<string, bool>();

        public ChangeVisibilityTypeCommand(PartsCatalogViewData.VisibilityType visibilityType, List<InteractableObjectHolder> objects,
            PartsCatalogInfoPanelViewer viewer)
        {
            type = visibilityType;
            selectedObjects = new List<InteractableObjectHolder>(objects);
            this.viewer = viewer;
        }

        public override void Do()
        {
            SetCanUndoRedo();

            foreach (var obj in selectedObjects)
            {
                var id = obj.interactable.ObjectData.GameobjectGUID;

                // The original is read before the entry is created below; reading it afterwards
                // would record the new entry's visibility instead of null.
                if (!PartsCatalogLists.DataCollection.ContainsKey(id) )
                {
                    // Null marks a part that had no catalog entry, so Undo removes the entry
                    // instead of restoring a value.
                    originalInfo[id] = null;
                }
                else
                {
                    originalInfo[id] = PartsCatalogLists.DataCollection[id].ViewData.Visibility;
                }

                wasExists[id] = true;
                if (!PartsCatalogLists.DataCollection.ContainsKey(id))
                {
                    PartsCatalogLists.AddDataToCollection(id, obj.interactable);
                    wasExists[id] = false;
                }

                // Set after any creation, so both new and existing entries get the chosen type.
                PartsCatalogLists.DataCollection[id].ViewData.Visibility = type;
            }

            viewer.UpdateVisibility(type);
            
            Functions.instance.CallInXFrames(() =>
            {
                SceneObjectsListManager.Instance.Refresh();
            }, 1);

            SaveLocally();
        }

        public override void Undo()
        {
            SetCanUndoRedo();

            bool originalVisibilityIsTheSame = true;
            PartsCatalogViewData.VisibilityType? originalVisibility = null;
            
            // Iterates the captured originals, not the selection, so only parts seen by Do are
            // restored.
            foreach (var id in originalInfo)
            {
                // A null original also re-seeds the comparison value, so a part without an entry
                // does not count as a differing visibility.
                if (originalVisibility == null)
                {
                    originalVisibility = id.Value;
                }

                if (originalVisibilityIsTheSame)
                {
                    // Trace: records [null, Hidden] seed null and then reseed Hidden, so the panel
                    // gets Hidden; records [Hidden, null] compare Hidden with null, so the panel
                    // gets null.
                    if(originalVisibility!=id.Value)
                        originalVisibilityIsTheSame = false;
                }
                
                if (id.Value != null)
                {
                    // Restoring by indexer needs the entry to still be in the collection.
                    PartsCatalogLists.DataCollection[id.Key].ViewData.Visibility = id.Value.Value;
                }
                else
                {
                    PartsCatalogLists.DataCollection.Remove(id.Key);
                }

                if (!wasExists[id.Key])
                {
                    // For a null record this repeats the removal above; Dictionary.Remove just
                    // returns false when the key is already gone.
                    PartsCatalogLists.DataCollection.Remove(id.Key);
                }
            }

            // Null tells the panel that the restored values were mixed.
            viewer.UpdateVisibility(originalVisibilityIsTheSame ? originalVisibility : null);
            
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
