/*
 * Binds the material editor panel's search field, used-materials filter toggle and
 * materials-library toggle to shared scriptable variables in both directions. UI changes write
 * into the variables, with the filter going through a ScriptableBoolCommand. Variable changes are
 * mirrored back onto the buttons with the non-notifying setters, so the two sides don't keep
 * re-triggering each other. Start resets the filter button and the search prompt, subscribes, then
 * runs the base category start, and OnDestroy removes the same handlers.
 */
namespace SELVEVIK
{
    using System;
    using System.Collections.Generic;
    using Frontline.ScriptableData.Variables;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Data.MaterialEditor;

    /// <summary>
    /// Viewer for handling what is being viewed in the MaterialEditor 
    /// </summary>
    public class MaterialEditorPanelViewer : DigitalTwinEditorCategory
    {
        #region Variables and Properties

        [SerializeField]
        private FrontlineInputField searchMaterialsInputField = default;
        [SerializeField]
        private FrontlineButton filterUsedMaterialsButton = default;
        [SerializeField]
        private FrontlineButton materialsLibraryButton = default;
        [SerializeField]
        private ScriptableVariable<string> currentSearchPromptVariable = default;
        [SerializeField]
        private ScriptableVariable<List<LocalUIMaterialData>> uiSelectionMaterialItems = default;
        [SerializeField]
        private ScriptableVariable<Dictionary<string, GameObject>> selectedInteractableGameObjects = default;
        [SerializeField]
        private ScriptableVariable<bool> filterUsedMaterialsVariable = default;
        [SerializeField]
        private ScriptableVariable<bool> isMaterialsLibraryOpen = default;
        #endregion

        #region Unity Methods

        protected override void Start()
        {
            // Both resets run before InitializeEvents, so they reach no handler of this class. The
            // search prompt is cleared silently, so thumbnails that read the prompt later start
            // from an empty search.
            filterUsedMaterialsButton.SetIsOnWithoutNotify(false);
            currentSearchPromptVariable.SetWithoutNotify(String.Empty);

            // Subscribing before base.Start means any value the base start writes to these
            // variables is already mirrored onto the buttons.
            InitializeEvents();

            base.Start();
        }

        private void OnDestroy() => UninitializeEvents();
        private void InitializeEvents()
        {
            filterUsedMaterialsButton.onValueChanged += ToggleFilterUsedMaterials;
            uiSelectionMaterialItems.OnValueChanged += OnUISelectionMaterialItemsChanged;
            filterUsedMaterialsVariable.OnValueChanged += ChangeCheckboxValueWithoutNotify;
            searchMaterialsInputField.onValueChanged += OnSearchMaterialsInputFieldValueChanged;
            materialsLibraryButton.onValueChanged += OnMaterialsLibraryButtonClicked;
            isMaterialsLibraryOpen.OnValueChanged += OnIsMaterialsLibraryOpenChanged;
        }

        private void UninitializeEvents()
        {
            // Each removal mirrors one addition in InitializeEvents. A handler left on a
            // scriptable variable would still be invoked after this component is destroyed.
            filterUsedMaterialsButton.onValueChanged -= ToggleFilterUsedMaterials;
            uiSelectionMaterialItems.OnValueChanged -= OnUISelectionMaterialItemsChanged;
            filterUsedMaterialsVariable.OnValueChanged -= ChangeCheckboxValueWithoutNotify;
            searchMaterialsInputField.onValueChanged -= OnSearchMaterialsInputFieldValueChanged;
            materialsLibraryButton.onValueChanged -= OnMaterialsLibraryButtonClicked;
            isMaterialsLibraryOpen.OnValueChanged -= OnIsMaterialsLibraryOpenChanged;
        }
        #endregion

        #region Events Calls
        private void OnIsMaterialsLibraryOpenChanged(bool state)
        {
            // The equality check skips the redundant set when the change came from the button
            // itself via OnMaterialsLibraryButtonClicked. The non-notifying setter keeps the
            // button from writing the variable back.
            if (materialsLibraryButton.isOn != state)
            {
                materialsLibraryButton.SetIsOnWithoutNotify(state);
            }
        }

        private void OnMaterialsLibraryButtonClicked(bool state)
        {
            // Writing the variable raises OnValueChanged, which calls
            // OnIsMaterialsLibraryOpenChanged. That call finds the button already in the same
            // state and does nothing.
            isMaterialsLibraryOpen.Value = state;
        }

        private void OnUISelectionMaterialItemsChanged(List<LocalUIMaterialData> selectedMaterials)
        {
            var selectionItemsEnabled = selectedMaterials?.Count > 0;
            var selectedGameObjects = selectedInteractableGameObjects.Value?.Count > 0;
        }

        private void ToggleFilterUsedMaterials(bool state)
        {
            // The filter state goes through a command instead of a direct assignment. The
            // variable's resulting change comes back through ChangeCheckboxValueWithoutNotify.
            new ScriptableBoolCommand(filterUsedMaterialsVariable, state).Execute();
        }

        private void OnSearchMaterialsInputFieldValueChanged(string searchPrompt)
        {
            // Every keystroke updates the shared prompt. Each thumbnail listening to it re-runs
            // its case-insensitive name match.
            currentSearchPromptVariable.Value = searchPrompt;
        }
        #endregion

        #region UI

        /// <summary>
        /// Mirrors the filter variable onto the checkbox without raising onValueChanged, so
        /// ToggleFilterUsedMaterials is not re-entered when the variable changes elsewhere.
        /// </summary>
        private void ChangeCheckboxValueWithoutNotify(bool newValue)
        {
            filterUsedMaterialsButton.SetIsOnWithoutNotify(newValue);
        }
        #endregion
    }
}
