/*
 * Hides a set of parts and, on undo, rebuilds the isolation and hidden state captured when the
 * command was built. Both constructors take the selected, isolated and hidden part lists from
 * DigitalTwinUndoRedoController, then record each selected part's IsVisible flag so undo can
 * restore it. OnDo moves the selected parts to the hidden layer, clears the selection and
 * refreshes the scene objects list. OnUndo lays out isolation first, then reapplies the saved
 * hidden parts, then restores each selected part.
 */
using SELVEVIK.Data;
using SELVEVIK.Lists.SceneObjects;
using UnityEngine;
using Microsoft.MixedReality.Toolkit.UI;
using System.Collections.Generic;
using SELVEVIK.Tools;
using Newtonsoft.Json;
using Frontline.ScriptableData.Variables;

namespace SELVEVIK.RuntimeManagment.Managers
{
    public class HidePartsCommand : IPersistantSyncDataCommand
    {
        /// <summary>
        /// The three part lists and originalVisibility are written to JSON through converters for
        /// InteractableObjectHolder, so a stored command refers to the same parts when read back.
        /// </summary>
        [JsonProperty] [JsonConverter(typeof(InteractableObjectHolderListConverter))]
        private List<InteractableObjectHolder> hiddenParts;
        [JsonProperty] [JsonConverter(typeof(InteractableObjectHolderListConverter))]
        private List<InteractableObjectHolder> isolatedParts;
        [JsonProperty] [JsonConverter(typeof(InteractableObjectHolderListConverter))]
        private List<InteractableObjectHolder> selectedParts;
        private bool unselect;
        /// <summary>
        /// Maps each selected part to its IsVisible value at construction; OnUndo looks up every
        /// part of selectedParts here, so both must hold the same parts.
        /// </summary>
        [JsonProperty] [JsonConverter(typeof(InteractableObjectHolderDictionaryConverter<bool>))]
        private Dictionary<InteractableObjectHolder, bool> originalVisibility = new Dictionary<InteractableObjectHolder, bool>();

        public HidePartsCommand()
        {
            DigitalTwinUndoRedoController.SetURCommandData(out selectedParts, out isolatedParts, out hiddenParts);
            InitOriginalVisibility();
        }

        /// <summary>
        /// When clickedItems is null, the controller's current selection stays as the set of parts
        /// to hide; otherwise a copy of clickedItems replaces it.
        /// </summary>
        public HidePartsCommand(List<InteractableObjectHolder> clickedItems, bool unselect = true)
        {
            DigitalTwinUndoRedoController.SetURCommandData(out selectedParts, out isolatedParts, out hiddenParts);
            if (clickedItems != null)
            {
                selectedParts = new List<InteractableObjectHolder>(clickedItems);
            }
            this.unselect = unselect;
            // Called after selectedParts is final, so the saved flags belong to exactly the parts
            // that OnDo will hide.
            InitOriginalVisibility();
        }

        private void InitOriginalVisibility()
        {
            if (selectedParts != null)
            {
                foreach (var part in selectedParts)
                {
                    originalVisibility[part] = part.IsVisible;
                }
            }
        }

        protected override void OnDo()
        {
            foreach (var item in selectedParts)
            {
                // Each part gets both the layer change and IsVisible = false before the selection
                // is cleared below.
                DigitalTwinUndoRedoController.SetPartLayer(item.interactable, item, "hidden");
                item.IsVisible = false;
            }
            ShowInPartsListManager.Instance.ClearSelectedParts(false);

            SceneObjectsListManager.Instance.RetrieveDataAndUpdate();
        }

        protected override void OnUndo()
        {
            ShowInPartsListManager.Instance.currentlyHiddenHolders.Clear();
            // With isolation active, every scene part goes to the hidden layer first and only the
            // isolated ones return to default; e.g. isolated {A, B} and hidden {B} leave only A on
            // the default layer once the hidden pass below has run.
            if (isolatedParts.Count > 0)
            {
                foreach (var item in RuntimeSceneManager.Instance.allSceneInteractableObjects)
                {
                    DigitalTwinUndoRedoController.SetPartLayer(item.interactable, item, "hidden", false);
                }

                foreach (var item in isolatedParts)
                {
                    DigitalTwinUndoRedoController.SetPartLayer(item.interactable, item, "default", false);
                }
            }
            else
            {
                foreach (var item in RuntimeSceneManager.Instance.allSceneInteractableObjects)
                {
                    DigitalTwinUndoRedoController.SetPartLayer(item.interactable, item, "default", false);
                }
            }
            ShowInPartsListManager.Instance.currentlyIsolatedParts = new List<InteractableObjectHolder>(isolatedParts);
            // Hidden parts are applied after isolation, so a part that is both isolated and hidden
            // ends hidden.
            foreach (var item in hiddenParts)
            {
                DigitalTwinUndoRedoController.SetPartLayer(item.interactable, item, "hidden");
            }
            foreach (var part in selectedParts)
            {
                // The flag comes from construction time, so a part that was already invisible
                // before the hide stays invisible after undo.
                part.IsVisible = originalVisibility[part]; // Restore to original state
                ShowInPartsListManager.Instance.OnPartClicked(part, false, false, true);
            }

            SceneObjectsListManager.Instance.RetrieveDataAndUpdate();
        }
    }
}
