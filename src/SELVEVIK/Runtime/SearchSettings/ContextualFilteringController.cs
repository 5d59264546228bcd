/*
 * Keeps the grey-out state of parts in step with the shared set of part IDs to grey and with part
 * selection changes. When that set changes, parts that left it are reversed at once and newcomers
 * are greyed one frame later, skipping selected parts. Switching contextual filtering off restores
 * every greyed part. GrayedOutPartList is the controller's record of what it has greyed, and each
 * path updates it alongside the material service calls.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Runtime.SearchSettings;
using UnityEngine;
using Frontline.ScriptableData;

namespace SELVEVIK.Runtime.SearchSettings
{
    public class ContextualFilteringController : MonoBehaviour
    {
        [SerializeField] private ScriptableVariable<SearchSettingsData> currentSearchSettingsData;
        [SerializeField] private InteractableObjectMaterialService interactableObjectMaterialService;
        [SerializeField] private ScriptableVariable<HashSet<string>> unfilteredPartsIDList;
        [SerializeField] private ScriptableEventListener<bool, List<string>> partsSelectionChangedEvent;

        /// <summary>
        /// IDs this controller has greyed and not yet reversed; later reversals are chosen from
        /// this set.
        /// </summary>
        private HashSet<string> GrayedOutPartList = new();

        private void Start()
        {
            unfilteredPartsIDList.Value = new HashSet<string>();
            unfilteredPartsIDList.Connect(this, GreyOutUnfilteredParts);
            partsSelectionChangedEvent.Connect(this, OnPartsSelectionChanged);
        }

        private void OnPartsSelectionChanged(bool isSelected, List<string> partsList)
        {
            if (isSelected)
            {
                // Example: partsList [a, b] with only b greyed reverses and highlights b alone,
                // one frame later.
                this.In(1).Frames().Call(() => ReverseSelectedPart(partsList));
                return;
            }
            
            GrayOutNewUnselectedParts(partsList);
        }
        
        private void ReverseSelectedPart(List<string> partsList)
        {
            // Intersect copies GrayedOutPartList into its own set before yielding, so removing
            // from it inside the loop does not disturb the enumeration.
            foreach (var part in partsList.Intersect(GrayedOutPartList))
            {
                interactableObjectMaterialService.ReversePartMaterials(part);
                interactableObjectMaterialService.HighLightPart(part);
                GrayedOutPartList.Remove(part);
            }
        }

        private void GrayOutNewUnselectedParts(List<string> partsList)
        {
            this.In(1).Frames().Call(() =>
            {
                // Checked when the delayed call runs, not when the deselection arrived.
                if (!currentSearchSettingsData.Value.IsContextualFilteringEnabled)
                {
                    return;
                }

                foreach (var part in partsList.Intersect(unfilteredPartsIDList.Value))
                {
                    interactableObjectMaterialService.GrayOutPart(part);
                    GrayedOutPartList.Add(part);
                }
            });
        }

        private void GreyOutUnfilteredParts(HashSet<string> unfilteredPartsIDList)
        {
            if (!currentSearchSettingsData.Value.IsContextualFilteringEnabled)
            {
                ResetAllParts();
                return;
            }

            // Example: greyed {a, b} and a new set {b, c} resets a, keeps b and later greys c.
            var partsToReset = GrayedOutPartList.Except(unfilteredPartsIDList).ToHashSet();

            foreach (var part in partsToReset)
            {
                interactableObjectMaterialService.ReversePartMaterials(part);
            }
            
            GrayedOutPartList = GrayedOutPartList.Except(partsToReset).ToHashSet();

            // Except is lazy and is only enumerated inside the delayed call below.
            var partsToGreyOut = unfilteredPartsIDList.Except(GrayedOutPartList);
            
            this.In(1).Frames().Call(() =>
            {
                foreach (var part in partsToGreyOut)
                {
                    // Re-tested because greying or selection may have changed during the one-frame
                    // wait.
                    if (!GrayedOutPartList.Contains(part) && !interactableObjectMaterialService.IsPartSelected(part))
                    {
                        interactableObjectMaterialService.GrayOutPart(part);
                        GrayedOutPartList.Add(part);
                    }
                }
            });
        }

        private void ResetAllParts()
        {
            // Runs whether or not the parts are still in the shared set.
            foreach (var partID in GrayedOutPartList)
            {
                interactableObjectMaterialService.ReversePartMaterials(partID);
            }

            GrayedOutPartList.Clear();
        }
    }
}
