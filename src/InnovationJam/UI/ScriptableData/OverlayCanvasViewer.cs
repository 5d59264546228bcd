/*
 * Shows or hides overlay panels for the OverlayCanvasPanel value passed to Draw. A dictionary maps
 * panel values to visibility actions and is filled on the first Draw, and every action runs on
 * each Draw. Two shared bool variables also affect the fetching popup, and the 2D procedure panel
 * follows whether the digital twin is open.
 */
using System;
using System.Collections.Generic;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace InnovationJam.UI.ScriptableData
{
    public class OverlayCanvasViewer : Viewer<OverlayCanvasPanel, NoEvents>
    {
        /// <summary>
        /// Each action gets the requested panel value and sets its own panel's visibility, so one
        /// Draw updates every registered panel at once.
        /// </summary>
        private readonly Dictionary<OverlayCanvasPanel, Action<OverlayCanvasPanel>> panels =
            new Dictionary<OverlayCanvasPanel, Action<OverlayCanvasPanel>>();

        [SerializeField] private Canvas overlayCanvas;
        [SerializeField] private GameObject loadDigitalTwinPanel;
        [SerializeField] private GameObject Procedure2DPanel;
        [SerializeField] private GameObject FetchingPopup;
        [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
        [SerializeField] private ScriptableVariable<bool> isFetchingProcedures;

        private void Start()
        {
            overlayCanvas.gameObject.SetActive(true);
            isDigitalTwinOpen.Connect(this, OnDigitalTwinOpened);
        }

        public override void Draw(OverlayCanvasPanel data)
        {
            // The empty dictionary is the only sign that it has not been filled yet, so the
            // actions are built once, on the first Draw.
            if (panels.Count == 0)
            {
                PopulatePanels();
            }

            foreach (KeyValuePair<OverlayCanvasPanel, Action<OverlayCanvasPanel>> kp in panels)
            {
                kp.Value?.Invoke(data);
            }
        }

        protected override void InitEvents()
        {
            /* Defaulted */
        }

        private void OnDigitalTwinOpened(bool state) => Procedure2DPanel.SetActive(!state);
        public override NoEvents GetEvents() => NoEvents.NONE;

        private void PopulatePanels()
        {
            // LoadingDigitalTwin and PrepareProcedureBeforeLoading both drive the same panel with
            // the same test, so that panel is set twice per Draw to the same result.
            panels[OverlayCanvasPanel.LoadingDigitalTwin] = val =>
                loadDigitalTwinPanel.SetActive(value: val == OverlayCanvasPanel.LoadingDigitalTwin ||
                                                    val == OverlayCanvasPanel.PrepareProcedureBeforeLoading);
            panels[OverlayCanvasPanel.PrepareProcedureBeforeLoading] = val =>
                loadDigitalTwinPanel.SetActive(value: val == OverlayCanvasPanel.LoadingDigitalTwin ||
                                                    val == OverlayCanvasPanel.PrepareProcedureBeforeLoading);
            // The popup needs the FetchingPopup value plus either no fetch running or the twin
            // closed; for example, with a fetch running and the twin open, it stays hidden.
            panels[OverlayCanvasPanel.FetchingPopup] = val =>
                FetchingPopup.SetActive(value: val == OverlayCanvasPanel.FetchingPopup &&
                                               (!isFetchingProcedures.Value || !isDigitalTwinOpen.Value));
        }
    }
}
