/*
 * Controls the remote support drawing menu. Its tool toggles, which are draw, beacon and marker,
 * set the marking type, and whether marking is allowed is passed to MarkingManager. Shared
 * variables open and close the panel, pause the view, follow the fullscreen video and set whether
 * the scan overlay button can show. The panel is hidden when drawing is not allowed or no
 * fullscreen video is shown. Button visibility is worked out again five frames after each open or
 * close. On small mobiles the panel's vertical position follows the screen orientation.
 */
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.UI;
using static SELVEVIK.Static.ApplicationConfig;

namespace InnovationJam.UI.ScriptableData
{
    public class RemoteSupportDrawMenuViewer : MonoBehaviour
    {
        [Header("UI Elements")] [SerializeField]
        private GameObject contentHolder = default;

        [SerializeField] private FrontlineButton drawButton = default;
        [SerializeField] private FrontlineButton beaconButton = default;
        [SerializeField] private FrontlineButton markerButton = default;
        [SerializeField] private FrontlineButton clearLastButton = default;
        [SerializeField] private FrontlineButton clearAllButton = default;
        [SerializeField] private FrontlineButton highResRequestButton = default;
        [SerializeField] private FrontlineButton pauseButton = default;
        [SerializeField] private FrontlineButton scanOverlayButton = default;

        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<bool> isRemoteSupportDrawMenuOpen = default;
        [SerializeField] private ScriptableVariable<bool> isRemoteSupportPaused = default;
        [SerializeField] private ScriptableVariable<bool> isRemoteSupportDrawOn = default;
        [SerializeField] private ScriptableVariable<bool> canDrawInRemoteSupport = default;
        [SerializeField] private ScriptableVariable<RemoteViewHolder> currentVideoInFullscreen = default;
        [SerializeField] private ScriptableVariable<bool> isScanOverlayButtonAvailableInRSVariable = default;

        [Header("Scriptable Events")]
        [SerializeField] private ScriptableEventInvoker requestHighResFrameEvent = default;
        [SerializeField] private ScriptableEventInvoker<bool> requestClearAllMarkingsEvent = default;
        [SerializeField] private ScriptableEventInvoker requestClearLastMarkingEvent = default;
        
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<bool> isShowPlanesVariable;
        [SerializeField] private ScriptableVariable<bool> isShowPointCloudVariable;
        
        private void Awake()
        {
            InitButtons();
            InitEvents();
            
            // The open flag is cleared without notify and then applied by hand, so the panel
            // starts hidden and the draw tool is not turned on.
            isRemoteSupportDrawMenuOpen.SetWithoutNotify(false);
            TogglePanelVisibility(isRemoteSupportDrawMenuOpen.Value);
            if (ApplicationConfig.IsSmallMobile()) {
                // Only small mobiles follow orientation changes, but the position below is set
                // once for every device.
                ScreenSizeManager.Instance.onOrientationChanged += SetPortraitMode;
            }
            SetPortraitMode();
        }

        private void OnDestroy()
        {
            ScreenSizeManager.Instance.onOrientationChanged -= SetPortraitMode;
        }

        private void SetPortraitMode()
        {
            bool isPortraitMobile = ApplicationConfig.IsSmallMobile() && ScreenSizeManager.Instance.IsPortrait();
            if (contentHolder.TryGetComponent(out RectTransform rectTransform)) {
                // Only Y changes: -100 in portrait on a small mobile and -44 otherwise, while X
                // stays as it is.
                rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, isPortraitMobile ? -100 : -44);
            }
        }

        private void InitEvents()
        {
            isRemoteSupportDrawMenuOpen.Connect(this, TogglePanelVisibility);
            // Both the shared pause variable and the pause toggle go through OnPauseButtonClicked.
            isRemoteSupportPaused.Connect(this, OnPauseButtonClicked);
            isRemoteSupportDrawOn.Connect(this, OnDrawActiveChanged);
            currentVideoInFullscreen.Connect(this, OnFullScreenChanged);
            // The handler only acts on false, so being allowed to draw never opens the panel by
            // itself.
            canDrawInRemoteSupport.Connect(this, SetPanelVisibilityOff);
            isScanOverlayButtonAvailableInRSVariable.Connect(this, SetScanOverlayButtonVisibility);
        }

        private void SetPanelVisibilityOff(bool state)
        {
            if (!state) {
                TogglePanelVisibility(false);
            }
        }
        
        /// <summary>
        /// This is both the handler for the open variable and a direct entry point, so it writes
        /// the variable back without notify to avoid calling itself again.
        /// </summary>
        private void TogglePanelVisibility(bool state)
        {
            contentHolder.SetActive(state);
            if (state) {
                // Opening always selects the draw tool, while beacon and marker are switched off
                // both when opening and when closing.
                drawButton.isOn = true;
            }

            beaconButton.isOn = false;
            markerButton.isOn = false;
            // Button visibility is refreshed five frames later and not at once.
            this.In(5).Frames().Call(SetButtonsVisibility);
            if (MarkingManager.Instance) {
                // Marking is enabled only while the panel is open and a tool is on, so closing
                // always disables it.
                MarkingManager.Instance.SetCanMarkState((drawButton.isOn || beaconButton.isOn || markerButton.isOn) && state);
            }
            isRemoteSupportDrawMenuOpen.SetWithoutNotify(state);
        }

        private void SetButtonsVisibility()
        {
            SetPauseButtonVisibility();
            SetRequestHdButtonVisibility();
            SetScanOverlayButtonVisibility(isScanOverlayButtonAvailableInRSVariable.Value);
            SetButtonsBackPanelVisibility();
        }

        private void SetButtonsBackPanelVisibility()
        {
            // The scan overlay button's parent acts as the back panel for the scan,
            // high-resolution and pause buttons, and it is hidden when none of the three is
            // active.
            bool isMenuAvailable = scanOverlayButton.gameObject.activeSelf || highResRequestButton.gameObject.activeSelf || pauseButton.gameObject.activeSelf;
            scanOverlayButton.transform.parent.gameObject.SetActive(isMenuAvailable);
        }
        
        private void SetScanOverlayButtonVisibility(bool state)
        {
            // A remote video in fullscreen always hides the scan button, whatever state is passed.
            if (currentVideoInFullscreen.Value != null && !currentVideoInFullscreen.Value.IsLocal) {
                scanOverlayButton.gameObject.SetActive(false);
                return;
            }
            
            scanOverlayButton.gameObject.SetActive(state);
            // Hiding the button while planes are shown also turns off planes and the point cloud
            // and resets the toggle without raising its handler.
            if (!state && isShowPlanesVariable.Value)
            {
                isShowPlanesVariable.Value = false;
                isShowPointCloudVariable.Value = false;
                scanOverlayButton.SetIsOnWithoutNotify(false);
            }
        }

        private void SetRequestHdButtonVisibility()
        {
            if (Singleton<RemoteConnectionManager>.HasInstance && Singleton<RemoteConnectionManager>.Instance.ActiveView) {
                // The button shows only for a remote active view whose current AR frame supports
                // high resolution.
                highResRequestButton.gameObject.SetActive(Singleton<RemoteConnectionManager>.Instance.ActiveView.ActiveArFrameInformation.IsHighResSupported && !Singleton<RemoteConnectionManager>.Instance.ActiveView.IsLocal);
                return;
            }
            
            highResRequestButton.gameObject.SetActive(false);
        }
        
        private void SetPauseButtonVisibility()
        {
            bool showPauseButton = false;

            if (Singleton<RemoteConnectionManager>.HasInstance && Singleton<RemoteConnectionManager>.Instance.ActiveView) {
                showPauseButton = !Singleton<RemoteConnectionManager>.Instance.ActiveView.IsLocal;
            }
            else {
                showPauseButton = false;
            }

            // With a frame system type, the NONE type clears the flag; with none, the flag is
            // false. So pause shows only for a remote view whose AR system is not NONE.
            RemoteConnectionManager.GetActiveFrameSystemType().Match(data => showPauseButton &= data != SupportArSystemType.NONE, () => showPauseButton = false);
            pauseButton.gameObject.SetActive(showPauseButton);
        }

        private void OnFullScreenChanged(RemoteViewHolder video)
        {
            // The panel stays open only if a video is fullscreen, drawing is allowed and the menu
            // was open; a null video always closes it.
            TogglePanelVisibility(video != null && canDrawInRemoteSupport.Value && isRemoteSupportDrawMenuOpen.Value);
            // The scan button's availability follows whether the fullscreen video is local here,
            // not the shared availability variable.
            SetScanOverlayButtonVisibility(video != null && video.IsLocal);
        }

        private void InitButtons()
        {
            drawButton.onValueChanged += OnDrawButtonClicked;
            beaconButton.onValueChanged += OnBeaconButtonClicked;
            markerButton.onValueChanged += OnMarkerButtonClicked;
            pauseButton.onValueChanged += OnPauseButtonClicked;
            clearLastButton.clicked += OnClearLastButtonClicked;
            clearAllButton.clicked += OnClearAllButtonClicked;
            highResRequestButton.clicked += OnHighResRequestButtonClicked;
            scanOverlayButton.onValueChanged += OnScanOverlayButtonClicked;
        }

        private void OnClearAllButtonClicked() => requestClearAllMarkingsEvent.Invoke(false);
        private void OnClearLastButtonClicked() => requestClearLastMarkingEvent.Invoke();
        private void OnMarkerButtonClicked(bool isActive) => SetActiveLocalMarkerType(isActive, (int) MarkingMode.Pin);
        private void OnBeaconButtonClicked(bool isActive) => SetActiveLocalMarkerType(isActive, (int)MarkingMode.Beacon);
        private void OnDrawButtonClicked(bool isActive) => SetActiveLocalMarkerType(isActive, (int)MarkingMode.Draw);

        /// <summary>
        /// Marking types go to MarkingManager as ints cast from MarkingMode.
        /// </summary>
        private void SetActiveLocalMarkerType(bool state, int markerType)
        {
            // This reads the toggles after the change, so turning one tool off while another is
            // still on leaves isAnyMarkerActive true.
            bool isAnyMarkerActive = drawButton.isOn || beaconButton.isOn || markerButton.isOn;
            // The marking type is set even when the tool is being turned off.
            MarkingManager.Instance.SetMarkingType(markerType);
            MarkingManager.Instance.SetCanMarkState(state && isAnyMarkerActive);
        }

        private void OnHighResRequestButtonClicked()
        {
            if (Singleton<RemoteConnectionManager>.HasInstance && Singleton<RemoteConnectionManager>.Instance.ActiveView != null) {
                // After a high-resolution request, the pause toggle shows as on without notify, so
                // the view's frozen state is not changed here.
                requestHighResFrameEvent.Invoke();
                SetPauseButtonState(true);
            }
        }

        private void OnPauseButtonClicked(bool state)
        {
            if (Singleton<RemoteConnectionManager>.HasInstance && Singleton<RemoteConnectionManager>.Instance.ActiveView != null)
            {
                // Without a remote connection manager or an active view, only the toggle state is
                // updated.
                Singleton<RemoteConnectionManager>.Instance.ActiveView.SetIsFreezedState(state);
            }

            SetPauseButtonState(state);
        }

        private void OnScanOverlayButtonClicked(bool state)
        {
            isShowPlanesVariable.Value = state;
            isShowPointCloudVariable.Value = state;
        }

        private void SetPauseButtonState(bool state) => pauseButton.SetIsOnWithoutNotify(state);

        private void OnDrawActiveChanged(bool state)
        {
            // The menu variable is written only when it differs, so an unchanged value raises no
            // notification.
            if (isRemoteSupportDrawMenuOpen.Value != state) {
                isRemoteSupportDrawMenuOpen.Value = state;
            }

            drawButton.isOn = state;
        }
    }
}
