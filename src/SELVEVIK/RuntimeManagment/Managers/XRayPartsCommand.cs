/*
 * X-rays the clicked parts, resolving each one to its group parent, and undoes that by un-X-raying
 * them and reselecting the clicked items. The constructor copies the item list and stores the
 * X-ray flag's value at that moment, so undo can restore it. In both directions the per-part X-ray
 * changes are scheduled five frames ahead through Functions.CallInXFrames.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Tools;
using UnityEngine;

namespace SELVEVIK.RuntimeManagment.Managers
{
    public class XRayPartsCommand : IPersistantSyncDataCommand
    {
        [JsonProperty] [JsonConverter(typeof(InteractableObjectHolderListConverter))]
        private List<InteractableObjectHolder> clickedItems;
        [JsonProperty] [JsonConverter(typeof(ScriptableVariableConverter<bool>), "Is XRay On Variable")]
        private ScriptableVariable<bool> isXrayOn;
        private bool xrayInitialState;

        public XRayPartsCommand(List<InteractableObjectHolder> clickedItems, ScriptableVariable<bool> isXrayOn)
        {
            this.isXrayOn = isXrayOn;
            // isXrayOn must be non-null here because its Value is read at once.
            xrayInitialState = isXrayOn.Value;
            this.clickedItems = new List<InteractableObjectHolder>(clickedItems);
        }
        
        protected override void OnDo()
        {
            isXrayOn.Value = true;
            ShowInPartsListManager.Instance.ClearSelectedParts(false);

            // The slicer is turned off before any part is X-rayed.
            CrossSectionHelper.instance.SetSlicerVariableState(false);

            foreach (var item in clickedItems)
            {
                // The tuple variables are declared inside the loop, so each scheduled lambda
                // captures its own partHolder.
                var (currentTransform, partHolder) = DigitalTwinUndoRedoController.GetMyGameobjectOrGroupParentWithHolder(item);
                Functions.instance.CallInXFrames(() =>
                {
                    ShowInPartsListManager.Instance.XrayPart(partHolder);
                }, 5);
            }            
            // This refresh runs in the current frame, before the X-ray calls scheduled above.
            SceneObjectsListManager.Instance.RetrieveDataAndUpdate();
        }

        protected override void OnUndo()
        {                
            isXrayOn.Value = xrayInitialState; 
            ShowInPartsListManager.Instance.ClearSelectedParts(false);

            // The outer call waits one frame and the un-X-ray calls inside it wait five more, so
            // they land six frames after undo, after the reselection loop below, which runs in the
            // frame they are scheduled.
            Functions.instance.CallInXFrames(() => 
            {
                foreach (var item in clickedItems)
                {
                    var (currentTransform, partHolder) = DigitalTwinUndoRedoController.GetMyGameobjectOrGroupParentWithHolder(item);
                    Functions.instance.CallInXFrames(() =>
                    {
                        ShowInPartsListManager.Instance.UnXrayPart(partHolder);
                    }, 5);
                }
                foreach (var item in clickedItems)
                {
                    // The clicked items themselves are reselected, not their resolved group
                    // parents.
                    ShowInPartsListManager.instance.OnPartClicked(item, true, false, true);
                }
            }, 1);
        }
    }
}
