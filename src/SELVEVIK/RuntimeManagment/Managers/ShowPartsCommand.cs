/*
 * Shows a set of parts by moving them to the default layer, and on undo rebuilds the isolation and
 * hidden state captured at construction. Both constructors fill the selected, isolated and hidden
 * lists from DigitalTwinUndoRedoController; the one taking clickedItems replaces the selection
 * with a copy of those items. OnDo changes only the chosen parts and refreshes the scene objects
 * list. OnUndo resets isolation for all scene parts, reapplies the saved hidden parts, then passes
 * each chosen part back through OnPartClicked.
 */
using System.Collections.Generic;
using UnityEngine;
using SELVEVIK.Tools;
using SELVEVIK.Data;
using SELVEVIK.Lists.SceneObjects;
using System;

namespace SELVEVIK.RuntimeManagment.Managers
{
    public class ShowPartsCommand : IPersistantSyncDataCommand
    {
        private List<InteractableObjectHolder> isolatedParts;
        private List<InteractableObjectHolder> hiddenParts;
        private List<InteractableObjectHolder> selectedParts;
        private bool unselect;
        private Action<bool> callback;
        private Dictionary<InteractableObjectHolder, bool> originalVisibility = new Dictionary<InteractableObjectHolder, bool>();

        public ShowPartsCommand()
        {
            DigitalTwinUndoRedoController.SetURCommandData(out selectedParts, out isolatedParts, out hiddenParts);
        }

        public ShowPartsCommand(List<InteractableObjectHolder> clickedItems, bool unselect = true)
        {
            DigitalTwinUndoRedoController.SetURCommandData(out selectedParts, out isolatedParts, out hiddenParts);
            this.unselect = unselect;
            // A null clickedItems keeps the controller's selection as the set of parts to show.
            if (clickedItems != null)
            {
                selectedParts = new List<InteractableObjectHolder>(clickedItems);
                foreach (var part in clickedItems)
                {
                    originalVisibility[part] = part.IsVisible;
                }
            }
        }

        protected override void OnDo()
        {
            foreach (var part in selectedParts)
            {
                // Only the chosen parts change here; the manager's hidden and isolated collections
                // are not edited.
                DigitalTwinUndoRedoController.SetPartLayer(part.interactable, part);
            }
            SceneObjectsListManager.Instance.RetrieveDataAndUpdate();
        }

        protected override void OnUndo()
        {
            ShowInPartsListManager.Instance.currentlyHiddenHolders.Clear();
            // With isolation, all parts go hidden and only isolated ones return; e.g. isolated {A}
            // and no hidden parts leave only A shown. Without isolation, every part returns to
            // default.
            if (isolatedParts.Count > 0)
            {
                foreach (var part in RuntimeSceneManager.Instance.allSceneInteractableObjects)
                {
                    DigitalTwinUndoRedoController.SetPartLayer(part.interactable, part, "hidden", false);
                }
                foreach (var part in isolatedParts)
                {
                    DigitalTwinUndoRedoController.SetPartLayer(part.interactable, part, "default", false);
                }
            }
            else
            {
                foreach (var part in RuntimeSceneManager.Instance.allSceneInteractableObjects)
                {
                    DigitalTwinUndoRedoController.SetPartLayer(part.interactable, part, "default", false);
                }
            }
             ShowInPartsListManager.Instance.currentlyIsolatedParts = new List<InteractableObjectHolder>(isolatedParts);
            // Hidden parts are reapplied last, so a part that is both isolated and hidden ends
            // hidden.
            foreach (var part in hiddenParts)
            {
                DigitalTwinUndoRedoController.SetPartLayer(part.interactable, part, "hidden");
            }
            // Runs after the layers are final, so the selection is rebuilt on the restored scene.
            foreach (var part in selectedParts)
            {
                ShowInPartsListManager.Instance.OnPartClicked(part, false, false, true);
            }
            SceneObjectsListManager.Instance.RetrieveDataAndUpdate();
        }
    }
}
