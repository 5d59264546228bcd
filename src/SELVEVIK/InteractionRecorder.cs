/*
 * Singleton that keeps the first RecorderManager found in the scene. StopRecord stops its capture
 * and sets every collected canvas group's alpha to 1. SetCanvases gathers a CanvasGroup for each
 * Canvas, and SetOriginalAlphas records their alphas in originalAlphas. CheckRecord forwards to
 * StartRecord only while isOn is set.
 */
namespace SELVEVIK {
    using System.Collections.Generic;
    using System.Linq;
    using SELVEVIK.Procedure;
    using MaterialUI;
    using UnityEngine;
    using UnityEngine.Rendering;
    using UnityEngine.UI;

    public class InteractionRecorder : MonoBehaviour {
        public static InteractionRecorder Instance;
        public bool isOn = false;
        private RecorderManager recorderManager;
        private List<CanvasGroup> canvasGroups; // all canvases in scene
        private Dictionary<CanvasGroup, float>
            originalAlphas; // saved alphas to return canvases to prev state after recording

        private void Awake() {
            // A duplicate is only logged; Instance is still overwritten with the newest component.
            if (Instance != null) {
                Debug.LogError("Duplicated singleton");
            }

            Instance = this;
            // FirstOrDefault leaves recorderManager null when the scene has no RecorderManager.
            this.recorderManager = FindObjectsOfType<RecorderManager>().FirstOrDefault();
        }
        
        public void StartRecord(InteractiveIOUI InteractiveIOUI) {
        }

        private void StartVideo() {
            this.recorderManager.StartCapture();
        }

        public void StopRecord() {
            // Stopping needs both isOn and an active capture; otherwise canvases are left as they
            // are.
            if (!isOn) { 
                return; 
            }
            if (!this.recorderManager.IsRecording)
                return;

            this.recorderManager.StopCapture();

            SetCanvasesOnTo(true);
        }

        private void SetCanvases() {
            canvasGroups = new List<CanvasGroup>();
            // FindObjectsOfType returns active objects only. A canvas without a CanvasGroup gets
            // one added, so each canvas has exactly one group in the list.
            FindObjectsOfType<Canvas>().ToList().ForEach(canvas => {
                var canvasGroup = canvas.GetComponent<CanvasGroup>();
                if (canvasGroup == null) {
                    canvasGroup = canvas.gameObject.AddComponent<CanvasGroup>();
                }

                canvasGroups.Add(canvasGroup);
            });
        }

        private void SetOriginalAlphas() {
            originalAlphas = new Dictionary<CanvasGroup, float>();
            // Reads canvasGroups, so SetCanvases must run first or this throws on a null list.
            canvasGroups.ForEach(canvasGroup => { originalAlphas.Add(canvasGroup, canvasGroup.alpha); });
        }

        private void SetCanvasesOnTo(bool isCanvasOn) {
            // Nothing happens until SetCanvases has filled the list.
            if (canvasGroups == null) {
                return;
            }

            // Uses a fixed alpha of 1 or 0 for every group, not the values kept in originalAlphas.
            canvasGroups.ForEach(canvasGroup => { canvasGroup.alpha = isCanvasOn ? 1 : 0; });
        }
        
        public void CheckRecord(InteractiveIOUI interactionIOUIRef) {
            if (isOn) {
                StartRecord(interactionIOUIRef);
            }
        }
    }
}
