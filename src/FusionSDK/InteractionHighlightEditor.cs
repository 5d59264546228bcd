/*
 * Edits a compound highlight interaction by keeping one InteractionHighlightData per selected
 * GameObject and rebuilding Data.interactionsData from those entries. When the parts editor
 * changes the selection, new entries are created for newly selected parts using the current type,
 * start time and end time. Type and duration events from the panel are pushed onto every stored
 * entry. Each change ends in OnDataChanged, which re-adds entries in selection order.
 * InitCallbacks assigns viewer and viewerData, which ResetEditor, SetHighlightData and interaction
 * changes all use.
 */
using System;
using Frontline.ScriptableData;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Interactions;
using SELVEVIK.Modules.Popups;
using SELVEVIK.Tools;
using Microsoft.MixedReality.Toolkit.Utilities.Solvers;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;

namespace FusionSDK {
    [Serializable]
    public class InteractionHighlightEditor : InteractionEditor<InteractionCompoundData> {

        /// <summary>
        /// Once connected in InitCallbacks, this event feeds durations into
        /// OnHighlightDurationChange, the same handler the panel's duration control uses.
        /// </summary>
        [SerializeField] private ScriptableEventListener<float> animationDurationChangedEvent = null;

        Viewer<AnimationBuilderHighlightPanelData, AnimationBuilderHighlightPanelEvent> viewer = null;
        AnimationBuilderHighlightPanelData viewerData;
        /// <summary>
        /// The type is stored in viewerData rather than in its own field, so setting it changes the
        /// data the panel draws.
        /// </summary>
        InteractionHighlightData.HighlightType highlightType {
            get => viewerData.HighlightType;
            set => viewerData.HighlightType = value;
        }

        /// <summary>
        /// Holds the parts editor's list by reference, so Clear and RemoveParts mutate that same
        /// list.
        /// </summary>
        List<GameObject> selectedParts;

        float startTime;
        /// <summary>
        /// Default end time of one second; new entries use it, and ResetEditor restores it.
        /// </summary>
        float endTime = 1.0f;

        /// <summary>
        /// Entries outlive deselection, so a reselected part keeps its settings; only currently
        /// selected parts reach Data.
        /// </summary>
        Dictionary<GameObject, InteractionHighlightData> objectsData = new Dictionary<GameObject, InteractionHighlightData>();


        #region Initialization

        protected override void InitCallbacks() {

            ScriptableDataUtils.Connect(animationDurationChangedEvent, this, OnHighlightDurationChange);            

            // Obtain UI viewer
            viewer = ViewersManager.GetViewer<AnimationBuilderHighlightPanelViewer>();
            AnimationBuilderHighlightPanelEvent evt = viewer.GetEvents();

            // Listen to UI events
            evt.OnHighlightTypeChange += OnHighlightTypeChange;
            evt.OnHighlightDurationChange += OnHighlightDurationChange;

            // Starts with no type, so IsSet stays false until a type is chosen.
            viewerData = new AnimationBuilderHighlightPanelData() {
                HighlightType = InteractionHighlightData.HighlightType.NONE,
                HighlightDuration = 0f,
            };

            viewer.Draw(viewerData);

            // Event Listeners
            manager.onInteractionChange += OnInteractionChange;
            manager.partsSelectEditor.onPartsChanged += OnSelectedPartsChanged;
        }

        private void OnDestroy() {
            manager.onInteractionChange -= OnInteractionChange;
            manager.partsSelectEditor.onPartsChanged -= OnSelectedPartsChanged;
        }

        private void OnInteractionChange() {
            // Length of the interaction without this editor's own data, used as the panel's upper
            // bound.
            float interactionTime = manager.interaction.GetInteractionTimeExcluding(Data);

            // Update UI values to match new maximum interaction time
            viewerData.maximumHighlightDuration = interactionTime;
            // Shown duration is also reset to the maximum: if the rest of the interaction lasts
            // 4s, both values become 4.
            viewerData.HighlightDuration = interactionTime;
            viewer.Draw(viewerData);
        }

        public void Clear() {
            objectsData.Clear();
            selectedParts?.Clear();
            // Calls the base reset directly rather than this class's override, so the panel and
            // the highlight type are left unchanged.
            base.ResetEditor();
        }

        public void RemoveParts(List<GameObject> partsToRemove) {

            // Null entries are skipped, and removing a part that is absent changes nothing.
            partsToRemove
                .Where(p => p != null)
                .ForEach(part => {
                    objectsData.Remove(part);
                    selectedParts?.Remove(part);
                });
        }

        void OnSelectedPartsChanged(List<GameObject> selectedParts) {
            this.selectedParts = selectedParts;

            if (selectedParts != null) {

                // Data is created lazily on the first non-null selection.
                if (Data == null) {
                    Data = new InteractionCompoundData();
                }

                foreach (var part in selectedParts) {

                    // Existing entries are kept, so a part's type, times and colour override
                    // survive reselection.
                    if (!objectsData.ContainsKey(part)) {

                        var data = new InteractionHighlightData();

                        data.target = new SerializedGameobject(part);
                        data.type = highlightType;
                        data.startTime = startTime;
                        data.endTime = endTime;

                        objectsData[part] = data;
                    }
                }
            }

            // Also runs for a null selection; OnDataChanged then leaves interactionsData
            // untouched.
            OnDataChanged();
        }

        #endregion

        #region VIEWER CALLBACKS

        void OnHighlightTypeChange(InteractionHighlightData.HighlightType type, float value) {
            highlightType = type;

            if (value == 0f) {
                value = manager.interaction.GetInteractionTimeExcluding(Data);
            }

            // The type goes to every stored entry, including parts that are not currently
            // selected.
            foreach (var (_, data) in objectsData) {
                data.type = type;
            }

            OnDataChanged();
        }

        void OnHighlightDurationChange(float duration) {
            // Only the end time follows the duration; startTime is not changed.
            endTime = duration;
            viewerData.HighlightDuration = duration;

            foreach (var (_, data) in objectsData) {
                data.endTime = endTime;
            }

            OnDataChanged();
        }

        protected override void OnDataChanged() {
            base.OnDataChanged();

            if (Data != null && selectedParts != null) {
                // Rebuilt from scratch each time: selecting A and B, then only B, leaves a single
                // entry, for B.
                Data.interactionsData.Clear();

                foreach (var part in selectedParts) {
                    if (objectsData.ContainsKey(part)) {
                        Data.interactionsData.Add(objectsData[part]);
                    }
                }
            }
        }

        #endregion

        #region PUBLIC INTERFACE

        public override bool IsSet() {
            // Additionally requires a highlight type other than NONE.
            return base.IsSet() && highlightType != InteractionHighlightData.HighlightType.NONE;
        }

        public override void ResetEditor() {
            objectsData.Clear();

            // Runs after objectsData is emptied; this sets selectedParts to null, so OnDataChanged
            // skips the rebuild.
            OnSelectedPartsChanged(null);

            startTime = 0;
            endTime = 1.0f;
            highlightType = InteractionHighlightData.HighlightType.NONE;

            // The panel shows 1.0 to match the reset endTime.
            viewerData.HighlightDuration = 1.0f;
            viewer.Draw(viewerData);
            base.ResetEditor();
        }

        public void SetHighlightData(InteractionHighlightData.HighlightType type, float startTime, float endTime, Dictionary<GameObject, Color> colorOverrides) {
            highlightType = type;

            viewerData.HighlightDuration = endTime;
            viewer.Draw(viewerData);

            // Routed through the callbacks so every stored entry takes the new type and end time
            // before the colour overrides are applied.
            OnHighlightTypeChange(type, endTime);
            OnHighlightDurationChange(endTime);
            OnHighlightOverrideColorChange(colorOverrides);
        }

        private void OnHighlightOverrideColorChange(Dictionary<GameObject, Color> colorOverrides) {
            if (colorOverrides == null) {
                return;
            }

            // Only parts that already have an entry can receive an override.
            foreach(var (part, data) in objectsData) {
                colorOverrides.LookUp(part).Where(_ => data != null).Do(color => {
                    data.highlightColorOverride = color;
                });
            }
        }

        private void SetHighlightTypeAndDuration(InteractionHighlightData.HighlightType type, float value) {
            highlightType = type;
            viewerData.HighlightDuration = value;
            viewer.Draw(viewerData);
        }

        /// <summary>
        /// Sets interaction parts options for highlight
        /// </summary>
        /// <param name="allHighlightData"></param>
        public void SetPartsOptions(IEnumerable<InteractionHighlightData> allHighlightData) {
            foreach(var data in allHighlightData) {
                // Matched by the GameObject the target resolves to; data for parts without a
                // stored entry is skipped.
                objectsData.LookUp(data.target.GetGameObject()).Do(d => {
                    UpdatePartsOptionsHighlightData(d, data);
                });
            }

            OnDataChanged();
        }

        private void UpdatePartsOptionsHighlightData(InteractionHighlightData d, InteractionHighlightData data) {

            // Only the colour override is copied; the stored entry keeps its type and times.
            d.highlightColorOverride = data.highlightColorOverride;
        }

        #endregion
    }
}
