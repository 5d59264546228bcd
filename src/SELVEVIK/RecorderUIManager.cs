/*
 * Connects the recorder panel's buttons. The close button always invokes toggleRecorderEvent with
 * false. The record, stop and snapshot buttons are wired only when a RecorderManager sits on the
 * same GameObject. Starting a capture makes the close button non-interactable and stopping
 * restores it, and OnDestroy stops any capture still running.
 */
namespace SELVEVIK {
    using System.Diagnostics;
    using Frontline.ScriptableData.Events;
    using MaterialUI;
    using UnityEngine;

    public class RecorderUIManager : MonoBehaviour {
        [SerializeField] private ScriptableEventInvoker<bool> toggleRecorderEvent;
        [SerializeField] private FrontlineButton closePanelButton;
        [SerializeField] private FrontlineButton recordVideoButton;
        [SerializeField] private FrontlineButton stopRecordingButton;
        [SerializeField] private FrontlineButton takeSnapshotButton;
        private RecorderManager recorderManager;

        public void ShowSnackBar(string header, string path) {
            // The message carries an "Open" link with id openFolder. Its callback ignores the
            // tuple it receives and hands path to Process.Start, which opens it with the operating
            // system's default handler.
            ToastManager.Show($"{header}\t<link=openFolder><#1AA1FF>Open</color></link>", tuple => {
                Process.Start(path);
            }, null, ("openFolder", ""));
        }

        #region Unity Callbacks

        private void Start() {
            closePanelButton.clicked += () => { this.toggleRecorderEvent.Invoke(false); };
            // Without a RecorderManager these three buttons get no handlers and do nothing when
            // clicked.
            if (TryGetComponent(out this.recorderManager)) {
                recordVideoButton.clicked += StartCapture;
                stopRecordingButton.clicked += StopCapture;
                takeSnapshotButton.clicked += TakeSnapshot;
            }
        }

        #endregion

        #region Private Methods

        private void TakeSnapshot() {
            this.recorderManager.SetOption(2);
            this.recorderManager.TakeScreenshot();
        }

        private void StartCapture() {
            this.recorderManager.StartCapture();
            // The close button stays non-interactable for as long as a capture runs through this
            // panel.
            closePanelButton.interactable = false;
        }

        private void StopCapture() {
            this.recorderManager.StopCapture();
            closePanelButton.interactable = true;
        }

        private void OnDestroy() {
            // Skipped if no RecorderManager was found.
            if (this.recorderManager != null && this.recorderManager.IsRecording) {
                // Going through StopCapture also restores the close button's interactable state.
                this.StopCapture();
            }
        }

        #endregion
    }
}
