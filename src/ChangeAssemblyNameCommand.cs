/*
 * Renames every part in a selection as one undoable step. It writes the new name both to each
 * part's object data and to its PartsCatalogLists entry's AssemblyName. Do creates catalog entries
 * for parts that had none and records this in wasExists. Undo restores names from the
 * originalMetaDatas snapshot and deletes exactly those created entries. Both paths update the info
 * panel, refresh the scene objects list one frame later and save the collection locally, while
 * SetCanUndoRedo blocks further undo or redo for two frames.
 */
using System.Collections.Generic;
using SELVEVIK;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Tools;
using static SELVEVIK.Tools.InteractableObject;

public partial class PartsCatalogEditor
{
    private class ChangeAssemblyNameCommand : URBaseCommand
    {
        private string inputName;
        private List<InteractableObjectHolder> selectedObjects;
        private PartsCatalogInfoPanelViewer viewer;
        /// <summary>
        /// Holds names captured when the selection was made, keyed by GameobjectGUID. Undo reads
        /// Name from here, so every selected id must be present.
        /// </summary>
        private Dictionary<string, InteractibleObjectData> originalMetaDatas;
        private bool canUndoRedo;
        /// <summary>
        /// Holds a per-id flag set in Do. False means Do created the catalog entry, so Undo removes
        /// it again; true means the entry existed and Undo only resets its name.
        /// </summary>
        private Dictionary<string, bool> wasExists = new Dictionary<string, bool>();

        public ChangeAssemblyNameCommand(string name, List<InteractableObjectHolder> objects, PartsCatalogInfoPanelViewer viewer,
            Dictionary<string, InteractibleObjectData> originalMetaDatas)
        {
            // The snapshot is copied into a new dictionary, so the editor's clearing and refilling
            // of its own snapshot on the next selection does not change what this command
            // restores. The list copy below does the same for the selection.
            this.originalMetaDatas = new Dictionary<string, InteractibleObjectData>(originalMetaDatas);
            inputName = name;
            
            selectedObjects = new List<InteractableObjectHolder>(objects);
            this.viewer = viewer;
        }

        public override void Do()
        {
            foreach (var obj in selectedObjects)
            {
                // This is called once per object, so the two-frame lock restarts on each iteration
                // and the last call decides when undo and redo reopen.
                SetCanUndoRedo();

                var data = obj.interactable.ObjectData;
                var id = data.GameobjectGUID;

                data.Name = inputName;
                
                // The entry is assumed to exist, and the flag turns false only when the entry has
                // to be added first. Without that add, the indexer below would throw for a part
                // with no entry.
                wasExists[id] = true;
                if (!PartsCatalogLists.DataCollection.ContainsKey(id))
                {
                    PartsCatalogLists.AddDataToCollection(id, obj.interactable);
                    wasExists[id] = false;
                }

                PartsCatalogLists.DataCollection[id].MetaData.AssemblyName = inputName;
            }

            viewer.UpdateAssemblyName(inputName);

            Functions.instance.CallInXFrames(() =>
            {
                SceneObjectsListManager.Instance.Refresh();
            }, 1);

            SaveLocally();
        }

        public override void Undo()
        {
            foreach (var obj in selectedObjects)
            {
                SetCanUndoRedo();

                var data = obj.interactable.ObjectData;
                var id = data.GameobjectGUID;

                if (PartsCatalogLists.DataCollection.ContainsKey(id))
                {
                    PartsCatalogLists.DataCollection[id].MetaData.AssemblyName = originalMetaDatas[id].Name;
                }

                data.Name = originalMetaDatas[id].Name;
                // This is called once per object, so the panel ends up showing the last object's
                // original name.
                viewer.UpdateAssemblyName(originalMetaDatas[id].Name);
                
                if (!wasExists[id])
                {
                    // The entry was added by Do, so it is removed instead of being left with the
                    // restored name.
                    PartsCatalogLists.DataCollection.Remove(id);
                }
            }
            Functions.instance.CallInXFrames(() =>
            {
                SceneObjectsListManager.Instance.Refresh();
            }, 1);

            SaveLocally();
        }

        private void SetCanUndoRedo()
        {
            canUndoRedo = false;
            // Undo and redo are re-enabled two frames later, after the one-frame deferred list
            // refresh has run.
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
