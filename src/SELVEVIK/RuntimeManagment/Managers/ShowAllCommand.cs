/*
 * Makes every part visible again and turns the environment on; undo restores the earlier
 * isolation, hidden parts and environment visibility. The constructor captures selected, isolated
 * and hidden lists from DigitalTwinUndoRedoController and whether the environment object is
 * active. OnDo empties the hidden and isolated tracking in ShowInPartsListManager, moves all scene
 * parts to the default layer and reapplies the captured selection. OnUndo rebuilds isolation first
 * and then re-hides the saved hidden parts.
 */
using System.Collections.Generic;
using UnityEngine;
using Microsoft.MixedReality.Toolkit.UI;
using SELVEVIK.Managers;
using SELVEVIK.Tools;
using SELVEVIK.Data;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK;

namespace SELVEVIK.RuntimeManagment.Managers
{
    public class ShowAllCommand : IPersistantSyncDataCommand
    {
        private List<InteractableObjectHolder> isolatedParts;
        private List<InteractableObjectHolder> hiddenParts;
        private List<InteractableObjectHolder> selectedParts;
        private bool wasEnvironmentVisible;
        private string currentCamera;

        public ShowAllCommand()
        {
            // If ShowInPartsListManager is absent, the lists stay null and wasEnvironmentVisible
            // stays false.
            if (ShowInPartsListManager.instance == null) return;
            DigitalTwinUndoRedoController.SetURCommandData(out selectedParts, out isolatedParts, out hiddenParts);
            wasEnvironmentVisible = GetEnvironmentVisibility();
        }

        /// <summary>
        /// Calls OnDo directly rather than going through the base class's Do.
        /// </summary>
        public void DoWithoutSync()
        {
            OnDo();
        }

        private bool GetEnvironmentVisibility()
        {
            // With no environment object the option is empty and Reduce supplies true, so undo
            // will turn the environment on.
            Option<bool> environmentState = UIData.GetEnvironment().Select(e => e.gameObject.activeSelf);
            
            return environmentState.Reduce(() => true); 
        }

        protected override void OnDo()
        {
            // Setting the state false and then true leaves the environment state true, whatever it
            // was before.
            RuntimeSceneManager.Instance.SetEnvState(false);
            RuntimeSceneManager.Instance.SetEnvState(true);

            // Both tracking collections are emptied to match the layer reset that follows.
            ShowInPartsListManager.Instance.currentlyHiddenHolders.Clear();
            ShowInPartsListManager.Instance.currentlyIsolatedParts.Clear();
            foreach (var part in RuntimeSceneManager.Instance.allSceneInteractableObjects)
            {
                DigitalTwinUndoRedoController.SetPartLayer(part.interactable, part, "default", false);
            }
            // The list refresh is skipped when no SceneObjectsListManager instance exists.
            if (SceneObjectsListManager.Instance)
            {
               SceneObjectsListManager.Instance.RetrieveDataAndUpdate();
            }
            ShowInPartsListManager.Instance.SetSelectedParts(selectedParts);
        }

        protected override void OnUndo()
        {
            RuntimeSceneManager.Instance.SetEnvState(wasEnvironmentVisible);

            ShowInPartsListManager.Instance.currentlyHiddenHolders.Clear();
            // With isolation, all parts are hidden and only the isolated ones return to default;
            // without it, every part returns to default. The hidden pass below overrides both.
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
            // A new list is assigned, so later edits in the manager do not change this command's
            // saved isolatedParts.
            ShowInPartsListManager.Instance.currentlyIsolatedParts = new List<InteractableObjectHolder>(isolatedParts);
            foreach (var part in hiddenParts)
            {
                DigitalTwinUndoRedoController.SetPartLayer(part.interactable, part, "hidden");
            }
            if (SceneObjectsListManager.Instance)
            {
                SceneObjectsListManager.Instance.RetrieveDataAndUpdate();
            }
        }
    }
}
