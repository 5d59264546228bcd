/*
 * Turns X-ray off for every part and can turn it back on for the parts that were X-rayed. The
 * constructor copies the manager's XrayedObjects and the given selection. Both directions spread
 * their work over later frames with Functions.CallInXFrames, and CanUndo and CanRedo report false
 * until that delayed work has finished.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Tools;
namespace SELVEVIK.RuntimeManagment.Managers
{
    public class UnXRayAllPartsCommand : IPersistantSyncDataCommand
    {
        [JsonProperty] [JsonConverter(typeof(InteractableObjectHolderListConverter))]
        private List<InteractableObjectHolder> xrayedParts;
        [JsonProperty] [JsonConverter(typeof(InteractableObjectHolderListConverter))]
        private List<InteractableObjectHolder> selectedParts;
        /// <summary>
        /// Both start false; OnDo clears canUndo and OnUndo clears canRedo, and each is set true
        /// again only inside the last delayed step.
        /// </summary>
        private bool canUndo;
        private bool canRedo;
        [JsonProperty] [JsonConverter(typeof(ScriptableVariableConverter<bool>), "Is XRay On Variable")]
        private ScriptableVariable<bool> isXrayOn;

        public UnXRayAllPartsCommand(List<InteractableObjectHolder> selectedParts, ScriptableVariable<bool> isXrayOn)
        {
            // Without ShowInPartsListManager, the lists and the variable stay null.
            if (ShowInPartsListManager.Instance == null) return;
            xrayedParts = new List<InteractableObjectHolder>(ShowInPartsListManager.Instance.XrayedObjects);
            this.selectedParts = new List<InteractableObjectHolder>(selectedParts);
            this.isXrayOn = isXrayOn;
        }
        
        public override bool CanUndo()
        {
            return canUndo;
        }
        
        public override bool CanRedo()
        {
            return canRedo;
        }
        
        /// <summary>
        /// OnPartClicked is called with null first, then with each saved part and true as the
        /// second argument.
        /// </summary>
        private void KeepSelectedParts()
        {
            ShowInPartsListManager.instance.OnPartClicked(null, false, false, true);
            foreach(var part in selectedParts)
            {
                ShowInPartsListManager.instance.OnPartClicked(part, true, false, true);
            }
        }

        protected override void OnDo()
        {
            canUndo = false;
            if (isXrayOn != null)
            {
                isXrayOn.Value = false;
            }
            // The un-X-ray runs one frame later and the selection is restored one frame after
            // that, so the selection is applied once the X-ray state has changed.
            Functions.instance.CallInXFrames(() => 
                { 
                    ShowInPartsListManager.Instance.UnxrayAllParts(); 
                }, 1);
            Functions.instance.CallInXFrames(() => 
                { 
                    KeepSelectedParts();
                    canUndo = true;
                }, 2);
        }

        protected override void OnUndo()
        {
            canRedo = false;
            if (isXrayOn != null)
            {
                isXrayOn.Value = true;
            }
            // The saved parts are X-rayed at once; only the selection restore waits a frame.
            ShowInPartsListManager.Instance.XRaySelectedParts(xrayedParts);
            Functions.instance.CallInXFrames(() => 
            { 
                KeepSelectedParts(); 
                canRedo = true;
            }, 1);
        }
    }
}
