/*
 * Sets the same additional information text on every selected part and on its catalog entry, and
 * undoes that from the editor's pre-edit snapshot. Do records in wasExists which catalog entries
 * it had to create so that Undo can remove them again, which means Undo expects Do to have run
 * first on the same selection. Both steps refresh the scene list one frame later and write the
 * collection to the device cache, and each locks CanUndo and CanRedo for two frames.
 */
using System.Collections.Generic;
using SELVEVIK;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Tools;
using static SELVEVIK.Tools.InteractableObject;

public partial class PartsCatalogEditor
{
    /// <summary>
    /// Undoable change of additional information on every selected part.
    /// </summary>
    private class ChangeAdditionalInformationCommand : URBaseCommand
    {
        private string inputInfo;
        private List<InteractableObjectHolder> selectedObjects;
        private PartsCatalogInfoPanelViewer viewer;
        private Dictionary<string, InteractibleObjectData> originalMetaDatas;
        private bool canUndoRedo;
        private Dictionary<string, bool> wasExists = new Dictionary<string, bool>();
    
        public ChangeAdditionalInformationCommand(string info, List<InteractableObjectHolder> objects, PartsCatalogInfoPanelViewer viewer,
            Dictionary<string, InteractibleObjectData> originalMetaDatas)
        {
            // Only the dictionary is new; the value objects are the editor's own snapshot entries,
            // so the empty-string replacement below shows there as well.
            this.originalMetaDatas = new Dictionary<string, InteractibleObjectData>(originalMetaDatas);
            // Null originals become an empty string. The loop below uses null to mean "no value
            // seen yet", and a null on the first part would let the next part's value take its
            // place.
            foreach (var originalData in this.originalMetaDatas.Values)
            {
                if (originalData.AdditionalInformation == null) originalData.AdditionalInformation="";
            }
            inputInfo = info;
            selectedObjects = new List<InteractableObjectHolder>(objects);
            this.viewer = viewer;
        }

        public override void Do()
        {
            // Locked before any change, so the undo manager cannot step again until two frames
            // have passed and the deferred refresh has run.
            SetCanUndoRedo();

            foreach (var obj in selectedObjects)
            {
                var data = obj.interactable.ObjectData;
                var id = data.GameobjectGUID;

                data.AdditionalInformation = inputInfo;

                // Rewritten on every Do, so a redo after Undo records again whether the entry
                // existed at that moment.
                wasExists[id] = true;
                if (!PartsCatalogLists.DataCollection.ContainsKey(id))
                {
                    PartsCatalogLists.AddDataToCollection(id, obj.interactable);
                    wasExists[id] = false;
                }

                // Runs for new and existing entries alike, so the catalog entry ends up with the
                // input text either way.
                PartsCatalogLists.DataCollection[id].MetaData.AdditionalInformation = inputInfo;
            }

            viewer.UpdateAdditionalInformation(inputInfo);

            Functions.instance.CallInXFrames(() =>
            {
                SceneObjectsListManager.Instance.Refresh();
            }, 1);

            SaveLocally();
        }

        public override void Undo()
        {
            SetCanUndoRedo();

            bool originalAdditionalIsTheSame= true;
            string originalAdditional = null;
            
            foreach (var obj in selectedObjects)
            {
                var data = obj.interactable.ObjectData;
                var id = data.GameobjectGUID;
                
                // Parts missing from the snapshot are skipped and keep the new text.
                if (originalMetaDatas.ContainsKey(id))
                {
                    data.AdditionalInformation = originalMetaDatas[id].AdditionalInformation;
                    
                    // Seeds the comparison with the first snapshot value found; the constructor
                    // turned nulls into empty strings, so after the first part this never fires
                    // again.
                    if (originalAdditional == null)
                    {
                        originalAdditional = originalMetaDatas[id].AdditionalInformation;
                    }

                    if (originalAdditionalIsTheSame)
                    {
                        // String != compares contents. Example: originals "a" and "a" keep the
                        // flag true and the panel shows "a"; "a" then "b" clears it, and it stays
                        // cleared for the rest of the loop.
                        if(originalAdditional!=originalMetaDatas[id].AdditionalInformation)
                            originalAdditionalIsTheSame = false;
                    }

                    if (PartsCatalogLists.DataCollection.ContainsKey(id))
                    {
                        PartsCatalogLists.DataCollection[id].MetaData.AdditionalInformation =
                            originalMetaDatas[id].AdditionalInformation;
                    }

                    // The indexer needs the key written by Do, so Undo must follow a Do on this
                    // command.
                    if (!wasExists[id])
                    {
                        PartsCatalogLists.DataCollection.Remove(id);
                    }
                }
            }
            // Mixed originals show as null in the panel; an empty string is a real shared value.
            viewer.UpdateAdditionalInformation(originalAdditionalIsTheSame?originalAdditional:null);

            Functions.instance.CallInXFrames(() =>
            {
                SceneObjectsListManager.Instance.Refresh();
            }, 1);

            SaveLocally();
        }

        /// <summary>
        /// One lock serves both directions: it is false now and a callback sets it back to true two
        /// frames later.
        /// </summary>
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
