/*
 * Sets one catalog number on every selected part as a single undoable step. Each part's object
 * data Number and its PartsCatalogLists entry CatalogID are kept equal. Do adds catalog entries
 * for parts that lack them and notes this in wasExists, so Undo can restore numbers from the
 * originalMetaDatas snapshot and remove just those entries. After each change the panel is
 * updated, the scene objects list refreshes a frame later, the collection is saved locally, and
 * undo and redo stay disabled for two frames.
 */
using System.Collections.Generic;
using SELVEVIK;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Tools;
using static SELVEVIK.Tools.InteractableObject;

public partial class PartsCatalogEditor
{
    private class ChangeCatalogNumberCommand : URBaseCommand
    {
        private string inputNumber;
        private List<InteractableObjectHolder> selectedObjects;
        private PartsCatalogInfoPanelViewer viewer;
        /// <summary>
        /// Numbers captured at selection time, keyed by GameobjectGUID. Undo indexes this for every
        /// selected id.
        /// </summary>
        private Dictionary<string, InteractibleObjectData> originalMetaDatas;
        private bool canUndoRedo;
        /// <summary>
        /// False marks an entry that Do had to create and Undo must delete.
        /// </summary>
        private Dictionary<string, bool> wasExists = new Dictionary<string, bool>();

        public ChangeCatalogNumberCommand(string number, List<InteractableObjectHolder> objects, PartsCatalogInfoPanelViewer viewer,
            Dictionary<string, InteractibleObjectData> originalMetaDatas)
        {
            // Private copies of the snapshot and the selection keep this command's undo baseline
            // fixed after the editor moves on to another selection.
            this.originalMetaDatas = new Dictionary<string, InteractibleObjectData>(originalMetaDatas);
            inputNumber = number;
            selectedObjects = new List<InteractableObjectHolder>(objects);
            this.viewer = viewer;
        }

        public override void Do()
        {
            // The lock is taken once, before the loop, and lifts two frames later.
            SetCanUndoRedo();

            foreach (var obj in selectedObjects)
            {
                var data = obj.interactable.ObjectData;
                var id = data.GameobjectGUID;

                data.Number = inputNumber;
                
                wasExists[id] = true;
                // A part with no catalog entry gets one here. Otherwise the CatalogID write below
                // would fail on the missing key.
                if (!PartsCatalogLists.DataCollection.ContainsKey(id))
                {
                    PartsCatalogLists.AddDataToCollection(id, obj.interactable);
                    wasExists[id] = false;
                }

                PartsCatalogLists.DataCollection[id].MetaData.CatalogID = inputNumber;
            }

            // The panel gets the single new number, however many parts were changed.
            viewer.UpdateCatalogNumber(inputNumber);

            Functions.instance.CallInXFrames(() =>
            {
                SceneObjectsListManager.Instance.Refresh();
            }, 1);

            SaveLocally();
        }

        public override void Undo()
        {
            SetCanUndoRedo();

            foreach (var obj in selectedObjects)
            {
                var data = obj.interactable.ObjectData;
                var id = data.GameobjectGUID;

                // The CatalogID is written back only when an entry is present. Entries that Do
                // created are written here and then removed below.
                if (PartsCatalogLists.DataCollection.ContainsKey(id))
                {
                    PartsCatalogLists.DataCollection[id].MetaData.CatalogID = originalMetaDatas[id].Number;
                }
                
                data.Number = originalMetaDatas[id].Number;
                // Runs for each object, so the panel is left showing the last object's original
                // number.
                viewer.UpdateCatalogNumber(originalMetaDatas[id].Number);

                if (!wasExists[id])
                {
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
            // Re-enables both operations after two frames, one frame after the list refresh.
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
