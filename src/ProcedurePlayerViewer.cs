/*
 * Drives the playback panel of an open procedure: step navigation, play and pause, camera lock,
 * TTS mute, AR and more-options buttons, and a timeline slider. Awake wires the fixed button
 * handlers, connects handlers to the shared scriptable variables and events, and applies the
 * mobile layout; after that, almost all updates arrive through those connections. A change of
 * active node redraws the buttons through Draw. The play, camera-lock and mute toggles are set
 * from the variables with SetIsOnWithoutNotify, so the UI follows state without firing their
 * handlers again. Most button clicks become event invocations or variable writes rather than
 * acting directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.ContextMenu;
using SELVEVIK.Data;
using SELVEVIK.NetworkManagement;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.Static;
using MaterialUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Handles player view logic.
/// </summary>
public class ProcedurePlayerViewer : MonoBehaviour {
    #region UI Elements

    [Header("UI Elements")]
    [SerializeField] private GameObject contentHolder;
    [SerializeField] private FrontlineButton playButton;
    [SerializeField] private FrontlineButton previousStepButton;
    [SerializeField] private FrontlineButton nextStepButton;
    [SerializeField] private FrontlineButton toggleCameraLockButton;
    [SerializeField] private FrontlineButton toggleMuteTTSButton;
    [SerializeField] private FrontlineButton arToggleButton;
    [SerializeField] private FrontlineButton moreOptionsButton;
    [SerializeField] private FrontlineButton restartProcedureButton;
    [SerializeField] private FrontlineButton endProcedureButton;
    [SerializeField] private Slider procedurePlaySlider;
    [SerializeField] private Transform playSliderArea;
    [SerializeField] private RectTransform timelineSliderArea;
    [SerializeField] private GameObject stepChangedIndicator;
    
    #endregion
    
    #region Scriptable Variables
    
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> isTTSActive;
    [SerializeField] private ScriptableVariable<bool> isCameraLocked;
    [SerializeField] private ScriptableVariable<bool> isProcedureAnimationPlaying;
    
    [Space]
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    /// <summary>
    /// The number of entries in this stack decides whether the Previous button is enabled.
    /// </summary>
    [SerializeField] private ScriptableVariable<Stack<NodeHistoryData>> activeProcedureHistory;
    [SerializeField] private ScriptableVariable<Node> activeProcedureNextNode;
    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
    [SerializeField] private ScriptableVariable<bool> isAROpen;
    [SerializeField] private ScriptableVariable<bool> supportAR;
    [SerializeField] private ScriptableVariable<float> activeProcedureNodeTime;
    
    [Space]
    [SerializeField] private ScriptableVariable<bool> isStepWithAnimation;
    [SerializeField] private ScriptableVariable<bool> isProcedureSummaryVisible;
    [SerializeField] private ScriptableVariable<ProcedureSettingsData> activeProcedureSettings;
    [SerializeField] private ScriptableVariable<Node> activeProcedureNodePopup;
    [SerializeField] private ScriptableVariable<bool> isAnimationPausedForCameraTween;
    [SerializeField] private ScriptableVariable<bool> isProcedureNodePopupOpen;
    
    #endregion
    
    #region Scriptable Events

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker playActiveNodeStepEvent;
    [SerializeField] private ScriptableEventInvoker requestNextProcedureNodeEvent;
    [SerializeField] private ScriptableEventInvoker requestPreviousProcedureNodeEvent;
    [SerializeField] private ScriptableEventInvoker<RectTransform> openMoreOptionsPanelEvent;
    [SerializeField] private ScriptableEventInvoker<RectTransform> openArPanelEvent;
    [SerializeField] private ScriptableEventInvoker requestCloseProcedureEvent;
    [SerializeField] private ScriptableEventInvoker restartProcedureEvent;
    [SerializeField] private ScriptableEventInvoker stopAllNodeActivitiesEvent;
    [SerializeField] private ScriptableEventListener confirmActivePopupEvent;

    #endregion
    
    #region Services
    
    [Header("Services")]
    [SerializeField] private AnimationBuilderProcedureService animationBuilderProcedureService;

    #endregion

    #region Private Fields

    private Tween delayedTween;
    
    #endregion

    /// <summary>
    /// The panel visibility is applied once from the current isProcedureOpen value, so it is right
    /// even before that variable changes.
    /// </summary>
    private void Awake() {
        InitButtons();
        InitEvents();
        SetMobileView();
        SetPanelVisibility(isProcedureOpen.Value);
    }

    /// <summary>
    /// The Connect calls take this component as their owner; the orientation callback is a plain C#
    /// event and is the one subscription removed by hand in OnDestroy.
    /// </summary>
    private void InitEvents() {
        isTTSActive.Connect(this, SetTtsActiveToggleVisibility);
        isProcedureOpen.Connect(this, OnProcedureOpenChanged);
        isCameraLocked.Connect(this, ToggleCameraLockButton);
        activeProcedureNode.Connect(this, OnActiveNodeChanged);
        activeProcedureNodePopup.Connect(this, OnActivePopupChanged);
        isProcedureNodePopupOpen.Connect(this, OnPopupVisibilityChanged);
        activeProcedureNodeTime.Connect(this, SetSliderValue);
        isProcedureAnimationPlaying.Connect(this, SetPlayButtonState);
        isProcedureSummaryVisible.Connect(this, OnProcedureSummaryVisibilityChanged);
        // Opening or closing the digital twin rewires the buttons that depend on the 3D view,
        // through Init3DButtons.
        isDigitalTwinOpen.Connect(this, Init3DButtons);
        isAnimationPausedForCameraTween.Connect(this, OnCameraMovingToInteractionStateChanged);
        confirmActivePopupEvent.Connect(this, OnPopupConfirmed);
        
        ScreenSizeManager.Instance.onOrientationChanged += SetMobileView;
    }
    
    private void OnDestroy() {
        ScreenSizeManager.Instance.onOrientationChanged -= SetMobileView;
    }

    private void InitButtons() {
        previousStepButton.clicked += OnPreviousStepButtonClicked;
        nextStepButton.clicked += OnNextStepButtonClicked;
        // The mute toggle is the inverse of isTTSActive: on means muted, so the variable receives
        // the negated value, and SetTtsActiveToggleVisibility negates it back.
        toggleMuteTTSButton.onValueChanged += val => { isTTSActive.Value = !val; };
        endProcedureButton.clicked += () => { requestCloseProcedureEvent.Invoke(); };
        restartProcedureButton.clicked += () => { restartProcedureEvent.Invoke(); };
    }
    
    /// <summary>
    /// Handlers are reset before any are added, so repeated calls do not stack subscriptions; when
    /// state is false nothing is added back, and these four buttons keep no handlers.
    /// </summary>
    private void Init3DButtons(bool state) {
        playButton.ResetEvents();
        toggleCameraLockButton.ResetEvents();
        arToggleButton.ResetEvents();
        moreOptionsButton.ResetEvents();

        if (!state) return;

        playButton.onValueChanged += OnPlayButtonToggle;
        toggleCameraLockButton.onValueChanged += ToggleCameraLock;
        arToggleButton.clicked += ArButtonClicked;
        moreOptionsButton.clicked += MoreOptionsButtonClicked;
    }

    private void OnCameraMovingToInteractionStateChanged(bool isCameraMoving) {
        // Play stays unclickable for as long as isAnimationPausedForCameraTween is true.
        playButton.interactable = !isCameraMoving;
    }

    #region View Logic

    private void OnProcedureOpenChanged(bool state) {
        SetPanelVisibility(state);
        ResetButtons(state);
        SetARToggleVisibility();

        // Closing a procedure re-enables Next, so a popup that had disabled it does not carry over
        // to the next procedure.
        if (!state) ToggleNextButtonInteractableState(true);
    }
    
    private void SetPanelVisibility(bool state) {
        contentHolder.SetActive(state);
    }

    private void ResetButtons(bool state) {
        // Only the toggle's look is cleared here; isCameraLocked itself is not written.
        if (!state && toggleCameraLockButton.isOn) ToggleCameraLockButton(false);
    }

    private void SetGuestPermissions() {
        if (!toggleCameraLockButton) return;
        SetCameraLockButtonVisibility();
    }

    #endregion
    
    #region Button Logic

    private void ToggleCameraLockButton(bool state) {
        // The toggle is changed only when it differs from the requested state, and the null check
        // covers an unassigned reference.
        if (toggleCameraLockButton && toggleCameraLockButton.isOn != state) toggleCameraLockButton.SetIsOnWithoutNotify(state);
    }

    private void OnPlayButtonToggle(bool play) {
        // Pausing writes the variable directly, but playing only raises playActiveNodeStepEvent
        // and does not set isProcedureAnimationPlaying here.
        if (!play) {
            isProcedureAnimationPlaying.Value = false;
            return;
        }

        playActiveNodeStepEvent.Invoke();
    }

    private void SetPlayButtonState(bool isPlaying) {
        playButton.SetIsOnWithoutNotify(isPlaying);
    }

    private void OnNextStepButtonClicked() {
        requestNextProcedureNodeEvent.Invoke();
    }

    private void OnPreviousStepButtonClicked() {
        requestPreviousProcedureNodeEvent.Invoke();
    }

    private void ToggleCameraLock(bool state) {
        isCameraLocked.Value = state;
    }

    private void SetTtsActiveToggleVisibility(bool state) {
        toggleMuteTTSButton.SetIsOnWithoutNotify(!state);
    }

    private void SetTimelineVisibility() {
        // Example: with the twin open, a node without animation support still shows the timeline
        // if the user may edit the procedure, and hides it if they may not.
        timelineSliderArea.gameObject.SetActive(isDigitalTwinOpen.Value && (activeProcedureNode.Value.NodeSupportAnimation() || PermissionsManager.CanEditProcedure()));
    }

    private void SetPlaySliderAreaVisibility() {
        playSliderArea.gameObject.SetActive(isDigitalTwinOpen.Value && animationBuilderProcedureService.NodeHaveAnimations());
    }

    private void OnActiveNodeChanged(Node data) {
        Draw(data);
        IndicateStepChanged(data);
    }

    private void OnPopupVisibilityChanged(bool state) {
        // Only on small mobiles does an open popup hide the whole panel. When the popup closes,
        // the panel comes back only if a procedure is still open.
        if (ApplicationConfig.IsSmallMobile()) SetPanelVisibility(!state && isProcedureOpen.Value);
    }

    private void OnActivePopupChanged(Node data) {
        ToggleNextButtonInteractableState(data);
    }

    private void ToggleNextButtonInteractableState(Node data) {
        ToggleNextButtonInteractableState(!ShouldDisableNextStep(data));
    }

    private void ToggleNextButtonInteractableState(bool state) {
        nextStepButton.interactable = state;
    }

    /// <summary>
    /// Null nodes are ignored and the previous drawing stays. Previous is enabled only with two or
    /// more history entries, so a count of 1 keeps it disabled.
    /// </summary>
    private void Draw(Node data) {
        if (data == null) return;

        previousStepButton.interactable = activeProcedureHistory.Value.Count > 1;
        SetNextEndNodeButton(data);
        SetNextButtonInteractable(data);
        SetPreviousButtonVisibility();
        SetGuestPermissions();
        // The slider goes back to the start for each new node; SetSliderValue moves it again as
        // activeProcedureNodeTime changes.
        procedurePlaySlider.value = 0f;
        SetTimelineVisibility();
        SetPlaySliderAreaVisibility();
        SetPlayButtonState(isProcedureAnimationPlaying.Value);
        SetCameraLockButtonVisibility();
        SetMobileView();
    }

    private void SetPreviousButtonVisibility() {
        var allowBack = ProcedureModsManager.ActiveMod.Features.ALLOW_BACK;
        // Previous is hidden, not just disabled, when the active mod does not allow going back.
        previousStepButton.gameObject.SetActive(allowBack);
    }

    private void SetNextButtonInteractable(Node data) {
        if (data == null) return;

        nextStepButton.interactable = !ShouldDisableNextStep(data);
    }

    /// <summary>
    /// The rules are checked in order. First, a node with two or more connections under
    /// ClickToSelect and no default connection disables Next. Otherwise, when the mod allows
    /// skipping, Next is disabled only while the active popup requires confirmation; without skip
    /// permission it is always disabled. Example: three connections, ClickToSelect on, one default,
    /// skipping allowed and a popup without confirmation gives false, so Next is enabled. A null
    /// popup also counts as not requiring confirmation.
    /// </summary>
    private bool ShouldDisableNextStep(Node data) {
        if (data != null && data.ConnectionsData is { Count: > 1 } && activeProcedureSettings.Value.ClickToSelect)
            if (!data.ConnectionsData.Any(o => o.IsDefault))
                return true;

        if (ProcedureModsManager.ActiveMod.Features.ALLOW_NEXT_SKIP) {
            return activeProcedureNodePopup.Value is { RequireConformation: true };
        }
        return true;
    }

    private void OnPopupConfirmed() {
        // Next is worked out again from the active node, so it stays disabled if
        // activeProcedureNodePopup still requires confirmation at this point.
        SetNextButtonInteractable(activeProcedureNode.Value);
    }

    private void SetSliderValue(float value) {
        procedurePlaySlider.value = value;
    }
    
    private void SetNextEndNodeButton(Node data) {
        // A node with at least one connection gets the Next Step label and icon; null or empty
        // connections turn the button into End.
        nextStepButton.textRef.text = data.ConnectionsData?.Count is > 0 ? "Next Step" : "End";
        nextStepButton.iconRef.Icon = data.ConnectionsData?.Count is > 0 ? AppIcons.Type.NextStep : AppIcons.Type.Stop;

        var state = DetermineNodeState();
        switch (state) {
            case NodeState.EndNode:
            case NodeState.NotActiveOrNotAllowed:
            case NodeState.MultipleConnections:
            case NodeState.HasNextNode:
            case NodeState.Default:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// The checks run in priority order: an upcoming end node wins even when skipping is not
    /// allowed, and with skipping allowed, two connections return MultipleConnections before
    /// HasNextNode is tested.
    /// </summary>
    private NodeState DetermineNodeState() {
        if (activeProcedureNextNode.Value is { isEndNode: true })
            return NodeState.EndNode;

        if (!ProcedureModsManager.ActiveMod.Features.ALLOW_NEXT_SKIP)
            return NodeState.NotActiveOrNotAllowed;

        // Assumes the active node is non-null; a null ConnectionsData counts as no connections.
        if (activeProcedureNode.Value.ConnectionsData?.Count > 1)
            return NodeState.MultipleConnections;

        if (activeProcedureNode.Value.ConnectionsData?.Count is > 0)
            return NodeState.HasNextNode;

        return NodeState.Default;
    }
    
    #endregion
    
    #region MobileView Logic

    private bool DeviceIsPortrait => Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown;

    /// <summary>
    /// The RectTransform is looked up again on every access rather than cached.
    /// </summary>
    private RectTransform rectTransform => gameObject.GetRectTransform();
    
    private void SetMobileView() {
        if (!ApplicationConfig.IsMobile()) return;
        // In portrait the pivot x is 0.5, which centres the panel horizontally; in landscape it is
        // 1, which anchors the panel by its right edge. The y pivot is kept.
        rectTransform.pivot = DeviceIsPortrait ? new Vector2(0.5f, rectTransform.pivot.y) : new Vector2(1, rectTransform.pivot.y);
        SetCameraLockButtonVisibility();
        // In portrait the restart button is hidden and Next shows only its icon.
        restartProcedureButton.transform.gameObject.SetActive(!DeviceIsPortrait);
        nextStepButton.textRef.transform.gameObject.SetActive(!DeviceIsPortrait);
    }

    private void SetARToggleVisibility()
    {
        // The AR button appears only on mobile, and only while AR is supported and the digital
        // twin is open.
        arToggleButton.gameObject.SetActive(supportAR.Value && isDigitalTwinOpen.Value && ApplicationConfig.IsMobile());
    }

    /// <summary>
    /// While AR is closed, a tap stops node activities and then opens AR; once AR is open, a tap
    /// opens the AR action menu anchored to this button.
    /// </summary>
    private void ArButtonClicked() {
        if (isAROpen.Value) {
            openArPanelEvent.Invoke(arToggleButton.GetComponent<RectTransform>());
        }
        else {
            stopAllNodeActivitiesEvent.Invoke();
            isAROpen.Value = true;
        }
    }

    private void MoreOptionsButtonClicked() {
        openMoreOptionsPanelEvent.Invoke(moreOptionsButton.GetComponent<RectTransform>());
    }
    
    /// <summary>
    /// Each node change plays a 0.2 s pulse: the indicator is reset to scale 1, grows to 1.2 wide
    /// and 1.4 high while its CanvasGroup fades from 1 to 0, and is deactivated when the fade ends.
    /// The indicator must carry a CanvasGroup for the fade to run.
    /// </summary>
    private void IndicateStepChanged(Node node) {
        if (node == null) return;
        
        stepChangedIndicator.SetActive(true);
        var canvasGroup = stepChangedIndicator.GetComponent<CanvasGroup>();
        var animationDuration = 0.2f;
        stepChangedIndicator.transform.localScale = Vector3.one;
        stepChangedIndicator.transform.DOScaleX(1.2f, animationDuration).From(1);
        stepChangedIndicator.transform.DOScaleY(1.4f, animationDuration).From(1);
        DOTween.To(()=> canvasGroup.alpha, x=> canvasGroup.alpha = x, 0, animationDuration).From(1).OnComplete(() => {
            stepChangedIndicator.SetActive(false);
        });
    }
    
    private void OnProcedureSummaryVisibilityChanged(bool state) {
        // The procedure summary hides the content; when the summary closes, the content returns
        // only while a procedure is still open.
        contentHolder.SetActive(!state && isProcedureOpen.Value);
    }

    /// <summary>
    /// Because of the IsMobile term, on mobile this always hides the button, so the call from
    /// SetMobileView can only hide it there.
    /// </summary>
    private void SetCameraLockButtonVisibility() {
        toggleCameraLockButton.gameObject.SetActive(isDigitalTwinOpen.Value 
                                                    && ProcedureModsManager.ActiveMod.Features.MOVE_CAMERA_TO_LOCATION 
                                                    && !ApplicationConfig.IsMobile());
    }

    #endregion
}
