/*
 * Resets moved parts to their initial local placement and can put them back on undo. The
 * constructor records the handle tool in use and walks every ZeroStateManager's child
 * InteractableObjects, storing the current location of each part whose local position or rotation
 * differs from its initial value; Init repeats that walk. OnDo sets the control state to 0, clears
 * IsPartsMoved and resets each recorded part, while OnUndo reapplies the recorded locations and
 * the saved tool mode. In both, the transform held by Main Model Transform is left alone while AR
 * is open.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Managers;
using SELVEVIK.Tools;
using UnityEngine;

namespace SELVEVIK.RuntimeManagment.Managers
{

    public class ResetPartsCommand : IPersistantSyncDataCommand
    {
        [JsonProperty] [JsonConverter(typeof(InteractableObjectDictionaryConverter<LocationData>))]
        private Dictionary<InteractableObject, LocationData> partsLocations;
        /// <summary>
        /// Tool index from SetHandlesMode at construction, kept as an int so it can be written to
        /// JSON and passed back to SetControlState.
        /// </summary>
        [JsonProperty] private int mode;
        /// <summary>
        /// These two scriptable variables are looked up by name and are not serialized.
        /// </summary>
        [JsonIgnore] private ScriptableVariable<bool> isArOpen;
        [JsonIgnore] private ScriptableVariable<Transform> mainModelTransform;
        public ResetPartsCommand()
        {
            // Without SetHandlesMode nothing is captured and partsLocations stays null.
            if (SetHandlesMode.instance == null) return;
            mode = (int) SetHandlesMode.instance.RteBase.Tools.Current;
            
            partsLocations = new Dictionary<InteractableObject, LocationData>();
            foreach (var zeroStateManager in ZeroStateManager.allSceneZeroStateManager)
            {
                foreach (var part in zeroStateManager.AllChildInteractableObject)
                {
                    PopulateLocations(partsLocations, part);
                }
            }
            GlobalScriptableData.TryToGetScriptableVariable("Main Model Transform", out mainModelTransform);
            GlobalScriptableData.TryToGetScriptableVariable("Is AR Open Variable", out isArOpen);
        }

        /// <summary>
        /// Repeats the constructor's walk; parts already in partsLocations are skipped, so their
        /// first recorded location is kept.
        /// </summary>
        protected override void Init()
        {
            foreach (var zeroStateManager in ZeroStateManager.allSceneZeroStateManager)
            {
                foreach (var part in zeroStateManager.AllChildInteractableObject)
                {
                    PopulateLocations(partsLocations, part);
                }
            }
        }

        private void PopulateLocations(Dictionary<InteractableObject, LocationData> locations, InteractableObject interactableObject)
        {
            // Recursion stops at null and at parts already present, so no part is recorded or
            // descended into twice.
            if (interactableObject == null || locations.ContainsKey(interactableObject)) return;
            // Scale is not compared. Unity's Vector3 inequality is approximate, so differences
            // within its small tolerance do not count as moved.
            if (interactableObject.transform.localPosition != interactableObject.InitialLocalPosition ||
                interactableObject.transform.localEulerAngles != interactableObject.InitialLocalRotations)
                locations[interactableObject] = interactableObject.transform;
            // Children are visited even when this part is unchanged, but only through children
            // that have an InteractableObject; e.g. an unmoved part with a moved child records
            // just the child.
            foreach (Transform child in interactableObject.transform)
            {
                if (child.TryGetComponent(out InteractableObject interactable))
                {
                    PopulateLocations(locations, interactable);
                }
            }
        }
        
        protected override void OnDo()
        {
            SetHandlesMode.instance.SetControlState(0);
            SceneRefs.instance.IsPartsMoved.Value = false;
            
            foreach (var part in partsLocations.Keys)
            {
                // Skips the main model while AR is open so its placement is not reset.
                if (!(isArOpen.Value && part.transform == mainModelTransform.Value))
                    part.ResetLocation();
            }
        }

        protected override void OnUndo()
        {
            SceneRefs.instance.IsPartsMoved.Value = true;
            foreach (var (part,locationData) in partsLocations)
            {
                if (!(isArOpen.Value && part.transform == mainModelTransform.Value))
                    locationData.SetToTransform(part.transform);
            }
            SetHandlesMode.instance.SetControlState((int) mode);
        }
    }
}
