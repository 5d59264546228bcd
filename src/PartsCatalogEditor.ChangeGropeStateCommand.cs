/*
 * Toggles the grouped flag on the catalog entries of a selection as one undoable step. Do stores
 * each part's prior state in originalValues, using null when the part had no entry and Do had to
 * create one. It then sets IsGrouped on every entry and rebuilds object data from the main model.
 * Undo writes the stored flags back, removes the entries Do created, and sets the panel's group
 * button to the shared prior value, or to false when the values differ. Both paths refresh the
 * parts list two frames later and save the collection locally.
 */
using System.Collections.Generic;
using SELVEVIK;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Tools;
using static SELVEVIK.Tools.InteractableObject;

public partial class PartsCatalogEditor
{
    private class ChangeGropeStateCommand : URBaseCommand
    {
        /// <summary>
        /// The grouped state that Do applies to every selected part.
        /// </summary>
        private bool input;
        private List<InteractableObjectHolder> selectedObjects;
        private PartsCatalogInfoPanelViewer viewer;
        private bool canUndoRedo;
        /// <summary>
        /// Keyed by GameobjectGUID. Null marks an entry created by Do, and a bool is the grouped
        /// state before Do.
        /// </summary>
        private Dictionary<string, bool?> originalValues = new Dictionary<string, bool?>();
    
        public ChangeGropeStateCommand(bool isGrouped, List<InteractableObjectHolder> objects, PartsCatalogInfoPanelViewer viewer)
        {
            input = isGrouped;
            selectedObjects = new List<InteractableObjectHolder>(objects);
            this.viewer = viewer;
        }

        public override void Do()
        {
            SetCanUndoRedo();
        
            foreach (var obj in selectedObjects)
            {
                var id = obj.interactable.ObjectData.GameobjectGUID;
                // Without an entry, the part has no prior grouping to restore, so null is stored
                // and Undo will delete the entry.
                if (!PartsCatalogLists.DataCollection.ContainsKey(id))
                {
                    PartsCatalogLists.AddDataToCollection(id, obj.interactable);
                    originalValues[id] = null;
                }
                else
                {
                    originalValues[id] = PartsCatalogLists.IsPartGrouped(id, false);
                }
                PartsCatalogLists.DataCollection[id].ViewData.IsGrouped = input;
            }
        
            // Runs after every flag is set, so the rebuild sees the whole selection's new state at
            // once.
            PartsCatalogLists.PopulateObjectsData(SingletonMonoBehavior<UIData>.Instance.SceneData.MainModel);
            
            viewer.UpdateGroupButton(input);

            //Hack for parts list refreshing earlier than it has to
            Functions.instance.CallInXFrames(() =>
            {
                SceneObjectsListManager.Instance.RetrieveDataAndUpdate();
            }, 2);

            SaveLocally();
        }
    
        public override void Undo()
        {
            SetCanUndoRedo();
        
            bool sameVal = true;
            bool? val = null;
            
            // Example for stored values {a: true, b: false}: val becomes true on a, b differs, so
            // sameVal turns false and the button is set to false. For {a: true, b: true}, sameVal
            // stays true and the button shows true.
            foreach (var obj in originalValues)
            {
                if (val == null) val = obj.Value;

                if (sameVal)
                {
                    if(val!=obj.Value)
                        sameVal = false;
                }
                
                if (obj.Value == null)
                {
                    // The entry did not exist before Do, so it is removed instead of reset.
                    PartsCatalogLists.DataCollection.Remove(obj.Key);
                }
                else
                {
                    // Value is known to be non-null here, so .Value unwraps the stored flag.
                    PartsCatalogLists.DataCollection[obj.Key].ViewData.IsGrouped = obj.Value.Value;
                }
            }
            
            PartsCatalogLists.PopulateObjectsData(SingletonMonoBehavior<UIData>.Instance.SceneData.MainModel);
            // GetValueOrDefault yields false when val is still null, for example when every stored
            // value was null.
            viewer.UpdateGroupButton(sameVal ? val.GetValueOrDefault() : false);

            //Hack for parts list refreshing earlier than it has to
            Functions.instance.CallInXFrames(() =>
            {
                SceneObjectsListManager.Instance.RetrieveDataAndUpdate();
            }, 2);

            SaveLocally();
        }

        private void SetCanUndoRedo()
        {
            canUndoRedo = false;
            // The same two-frame lock as the other commands, so the deferred list update runs
            // before another undo or redo.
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
