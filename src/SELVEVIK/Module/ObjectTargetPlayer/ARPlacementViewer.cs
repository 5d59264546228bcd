/*
 * Drives the on-screen controls for placing a digital twin in AR, switching between
 * object-detection, manual and no-tracking layouts. It keeps that UI in step with shared
 * scriptable variables and events. Changes to the tracking-mode string, the object target list, AR
 * open state and the active procedure node all flow into OnTrackingModeChanged or
 * SetupObjectDetectionUI, which hide every control and then re-enable the set for the current
 * mode. Button handlers write back to those shared variables or fire placement events instead of
 * changing the UI directly. While AR is open and placing, Update polls the active tracking manager
 * for quality and shows the confirm button only at a full 100%.
 */
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.ObjectTarget;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mode names are plain strings held in trackingModeVariable, so they are compared by value in
/// the switch statements and equality checks below.
/// </summary>
public static class ObjectTrackingMode
{
    public const string NewObject = "NewObject", Manual = "Manual", Object = "Object", Image = "Image", None = "None", SwitchOff = "SwitchOff", Unavailable = "Unavailable";
}

namespace SELVEVIK.Module.ObjectTargetPlayer
{
    public class ARPlacementViewer : MonoBehaviour
    {
        /// <summary>
        /// The quality bar's tint is blended between these two colours: bad at 0% quality and good
        /// at 100%.
        /// </summary>
        private readonly Color trackingQualityGoodColor = new Color(0.447f, 0.812f, 0.286f), trackingQualityBadColor = new Color(0.839f, 0.216f, 0.161f);
        [SerializeField] private GameObject debugImage;
        [SerializeField] private GameObject ViewerContainer;
        [SerializeField] private GameObject raycastAreaImage;
        [Header("UI Buttons")]
        [SerializeField] private FrontlineButton objectDetectionModeButton;
        [SerializeField] private FrontlineButton manualModeButton,
        resetTrackingButton,
        objectPlacementSettingsButton,
        arSettingsButton,
        placementButton,
        cancelPlacementButton,
        showDebugButton,
        confirmPlacementButton;
        [SerializeField] public FrontlineButton autoPlaceToggle;
        [SerializeField] private FrontlineText placementMessageText;
        [SerializeField] private RectTransform placementMessagePanel;
        [SerializeField] private FrontlineText trackingQualityPercentageText;
        [SerializeField] private FrontlineCustomImage trackingQualitySliderImage;
        [SerializeField] private Slider trackingQualityPercentageSlider;

        [Header("Scriptable Events")]
        [Header("Invoker Events")]
        [SerializeField] private ScriptableEventInvoker<RectTransform> openArPanelEvent = default;
        [SerializeField] private ScriptableEventInvoker requestTrackingSystemResetEvent = default;
        [SerializeField] private ScriptableEventInvoker<bool> setARPlacementEvent = default;
        [Header("Listener Events")]
        [SerializeField] private ScriptableEventListener onExitDigitalTwin = default;
        [SerializeField] private ScriptableEventListener<string> requestPlacementMessageEvent = default;

        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<bool> isPlacingAr = default, isHidingMesh = default, isObjectTargetActive = default, isPlacementTutorialActive = default, requiresPlacementTutorial = default;
        [SerializeField] private ScriptableVariable<List<ObjectTargetItem>> objectTargetItemList = default;
        [SerializeField] private ScriptableVariable<bool> isAROpen = default, isTargetAutoPlace = default;
        [SerializeField] private ScriptableVariable<string> trackingModeVariable = default;
        [SerializeField] private ScriptableVariable<bool> isVisionLibDebugOnVariable = default;
        [SerializeField] private ScriptableVariable<bool> isTargetSelectionEnabled = default;
        [SerializeField] private ScriptableVariable<bool> isProcedureOpen = default;
        [SerializeField] private ScriptableVariable<Node> activeProcedureNode = default;
        /// <summary>
        /// Holds the whole-number quality read in the last Update while placing, and decides
        /// whether the confirm button shows.
        /// </summary>
        int currentTargetQuality = 0;

        /// <summary>
        /// Handlers are wired before anything else so that the variable-driven calls below already
        /// reach a fully connected component. The viewer and message panel start hidden until
        /// placement begins or a message is shown.
        /// </summary>
        private void Awake()
        {
            InitButtons();
            InitEvents();
            if (ViewerContainer)
                ViewerContainer.SetActive(false);
            if (placementMessagePanel)
                placementMessagePanel.gameObject.SetActive(false);
            // Copies the stored auto-place value onto the toggle without notifying, so the toggle
            // does not write the same value back.
            OnSetAutoPlaceToggle(isTargetAutoPlace.Value);
        }

        private void InitButtons()
        {
            placementButton.clicked += OnPlacementButton;
            cancelPlacementButton.clicked += OnCancelPlacementButton;
            arSettingsButton.clicked += ArButtonClicked;
            objectPlacementSettingsButton.clicked += OpenPlacementTutorial;
            confirmPlacementButton.clicked += OnConfirmPlacementClicked;
            showDebugButton.onValueChanged += OnDebugButtonClicked;
            autoPlaceToggle.onValueChanged += OnSetAutoPlaceState;
            objectDetectionModeButton.onValueChanged += OnObjectDetectionModeButtonClicked;
            manualModeButton.onValueChanged += SetTrackingStateDynamic;
            resetTrackingButton.clicked += HardReset;
        }

        /// <summary>
        /// Each connection ties a scriptable event or variable to a handler on this component.
        /// Mode, target list, AR state and procedure node changes all end up rebuilding the visible
        /// controls.
        /// </summary>
        private void InitEvents()
        {
            ScriptableDataUtils.Connect(onExitDigitalTwin, this, OnExitDigitalTwin);
            ScriptableDataUtils.Connect<string>(trackingModeVariable, this, OnTrackingModeChanged);
            ScriptableDataUtils.Connect<bool>(isTargetAutoPlace, this, OnSetAutoPlaceToggle);
            ScriptableDataUtils.Connect<bool>(isPlacingAr, this, OnPlacingAR);
            ScriptableDataUtils.Connect<string>(requestPlacementMessageEvent, this, OnDisplayPlacementMessage);
            ScriptableDataUtils.Connect<List<ObjectTargetItem>>(objectTargetItemList, this, OnObjectTargetListChanged);
            ScriptableDataUtils.Connect<bool>(isAROpen, this, OnARModeChanged);
            ScriptableDataUtils.Connect<Node>(activeProcedureNode, this, OnActiveProcedureNodeChanged);
        }

        /// <summary>
        /// Rebuilds the object-detection layout when the procedure moves to a new node, so the
        /// placement settings button's visibility is rechecked. This happens whatever the current
        /// mode is, but only while AR is open and the node is not null.
        /// </summary>
        private void OnActiveProcedureNodeChanged(Node activeNode)
        {
            if (activeNode == null)
                return;

            if (!isAROpen.Value)
                return;

            SetupObjectDetectionUI();
        }
        #region trackingMode

        /// <summary>
        /// The order matters. Toggle states are set first, then every control is hidden, then the
        /// mode's own controls are re-enabled, and finally its hint message is shown.
        /// </summary>
        private void OnTrackingModeChanged(string mode)
        {
            SetTogglesState(mode);
            HideAllUI();
            SetupUIByMode(mode);
            ShowModeWelcomeMessage(mode);
        }

        /// <summary>
        /// Uses SetIsOnWithoutNotify so setting a toggle here does not fire its onValueChanged
        /// handler, which would write trackingModeVariable again and re-enter
        /// OnTrackingModeChanged. HideAllUI runs right after and turns both toggles off again, so
        /// only their on/off states last.
        /// </summary>
        private void SetTogglesState(string mode)
        {
            bool isValidMode = mode != ObjectTrackingMode.None && mode != ObjectTrackingMode.SwitchOff;
            manualModeButton.gameObject.SetActive(isValidMode);
            objectDetectionModeButton.gameObject.SetActive(isValidMode);
            manualModeButton.SetIsOnWithoutNotify(mode == ObjectTrackingMode.Manual);
			objectDetectionModeButton.SetIsOnWithoutNotify(mode == ObjectTrackingMode.Object);
        }

        private void HideAllUI()
        {
            showDebugButton.gameObject.SetActive(false);
            autoPlaceToggle.gameObject.SetActive(false);
            ToggleQualityPercentageSlider(false);
            SetQualityPercentage(0);
            resetTrackingButton.gameObject.SetActive(false);
            objectPlacementSettingsButton.gameObject.SetActive(false);
            objectDetectionModeButton.gameObject.SetActive(false);
            manualModeButton.gameObject.SetActive(false);
            arSettingsButton.gameObject.SetActive(false);
            cancelPlacementButton.gameObject.SetActive(false);
            confirmPlacementButton.gameObject.SetActive(false);
            placementButton.gameObject.SetActive(false);
            debugImage.SetActive(false);
        }

        /// <summary>
        /// Image logs an error and SwitchOff does nothing, so in both cases every control stays
        /// hidden from HideAllUI. None shows only the place and cancel buttons.
        /// </summary>
        private void SetupUIByMode(string mode)
        {
            switch (mode)
            {
                case ObjectTrackingMode.Object:
                    SetupObjectDetectionUI();
                    break;
                case ObjectTrackingMode.Manual:
                    SetupManualPlacmentUI();
                    break;
                case ObjectTrackingMode.Image:
                    Debug.LogError("Image tracking UI is not implemented yet");
                    break;
                case ObjectTrackingMode.None:
                    cancelPlacementButton.gameObject.SetActive(true);
                    placementButton.gameObject.SetActive(true);
                    break;
                case ObjectTrackingMode.SwitchOff:
                    break;
            }
        }

        private void SetupManualPlacmentUI()
        {
            SetQualityPercentage(0);
            objectDetectionModeButton.gameObject.SetActive(true);
            manualModeButton.gameObject.SetActive(true);
            cancelPlacementButton.gameObject.SetActive(true);
            placementButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Applies the stored debug setting to both the toggle and the debug image. It also syncs
        /// the auto-place toggle and shows the full set of object-detection controls.
        /// </summary>
        private void SetupObjectDetectionUI()
        {
            showDebugButton.gameObject.SetActive(true);
            showDebugButton.SetIsOnWithoutNotify(isVisionLibDebugOnVariable.Value);
            OnDebugButtonClicked(isVisionLibDebugOnVariable.Value);
            autoPlaceToggle.gameObject.SetActive(true);
            autoPlaceToggle.SetIsOnWithoutNotify(isTargetAutoPlace.Value);
            SetQualityPercentage(0);
            resetTrackingButton.gameObject.SetActive(true);
            // The placement settings button appears only when ShouldShowObjectTargetList allows
            // it.
            objectPlacementSettingsButton.gameObject.SetActive(ShouldShowObjectTargetList());
            objectDetectionModeButton.gameObject.SetActive(true);
            manualModeButton.gameObject.SetActive(true);
            cancelPlacementButton.gameObject.SetActive(true);
            placementButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Example: with targets present and no procedure open, the result is true. With a
        /// procedure open whose active node is null or a Start node, the result is false.
        /// </summary>
        private bool ShouldShowObjectTargetList()
        {
            if (!HaveObjectTargets())
                return false;

            if (!isProcedureOpen.Value)
                return true;

            if (activeProcedureNode.Value == null)
                return false;

            if (activeProcedureNode.Value.NodeType == (int)Node.Type.Start)
                return false;
            return true;
        }

        private void ShowModeWelcomeMessage(string mode)
        {
            switch (mode)
            {
                case ObjectTrackingMode.Object:
                    ShowPlacementMessageObjectDetection();
                    break;
                case ObjectTrackingMode.Manual:
                    ShowPlacementMessageManual();
                    break;
                case ObjectTrackingMode.Image:
                    ShowImageDetection();
                    break;
                case ObjectTrackingMode.None:
                    ShowNone();
                    break;
            }
        }

        /// <summary>
        /// Only opening AR with targets present does anything here. It shows the object-detection
        /// controls and flags that the placement tutorial is required. Closing AR leaves the
        /// controls as they are.
        /// </summary>
        private void OnARModeChanged(bool state)
        {
            if (state && HaveObjectTargets())
            {
                SetupObjectDetectionUI();
                requiresPlacementTutorial.SetValueWithValidation(true);
            }
        }

        /// <summary>
        /// Placement is turned off, the selection and tutorial flags are set, and then placement is
        /// turned back on. Listeners that start placement therefore see those flags already set.
        /// </summary>
        public void OpenPlacementTutorial()
        {
            setARPlacementEvent?.Invoke(false);
            isTargetSelectionEnabled.SetValueWithValidation(true);
            requiresPlacementTutorial.SetValueWithValidation(true);
            setARPlacementEvent?.Invoke(true);
        }

        public void OnSetAutoPlaceState(bool state)
        {
            isTargetAutoPlace.SetValueWithValidation(state);
        }

        public void OnSetAutoPlaceToggle(bool state)
        {
            autoPlaceToggle.SetIsOnWithoutNotify(state);
        }

        /// <summary>
        /// Only turning the toggle on changes the mode. Turning it off does nothing, so a mode is
        /// left only by turning another mode's toggle on.
        /// </summary>
        private void SetTrackingStateDynamic(bool buttonState)
        {
            if (buttonState)
                trackingModeVariable.Value = ObjectTrackingMode.Manual;
        }

        private void OnObjectDetectionModeButtonClicked(bool buttonState)
        {
            if (buttonState)
                trackingModeVariable.Value = ObjectTrackingMode.Object;
        }

        /// <summary>
        /// A tracking-system reset is requested only in Object mode. In any other mode the reset
        /// button does nothing.
        /// </summary>
        public void HardReset()
        {
            if (trackingModeVariable.Value == ObjectTrackingMode.Object)
                requestTrackingSystemResetEvent?.Invoke();
        }

        private void OnExitDigitalTwin() { }

        private void ArButtonClicked()
        { 
            // The settings button's own RectTransform is passed as the event payload.
            openArPanelEvent.Invoke((RectTransform)arSettingsButton.transform);
        }

        /// <summary>
        /// Place and cancel both end placement the same way, by raising setARPlacementEvent with
        /// false.
        /// </summary>
        private void OnPlacementButton()
        {
            SetIsPlacingARState(false);
        }

        private void SetIsPlacingARState(bool state)
        {
            setARPlacementEvent.Invoke(state);
        }

        private void OnCancelPlacementButton()
        {
            SetIsPlacingARState(false);
        }

        /// <summary>
        /// Placement is ended and the quality readout is set to 100%. The bar's colour still comes
        /// from the live tracking quality.
        /// </summary>
        private void OnConfirmPlacementClicked()
        {
            SetIsPlacingARState(false);
            SetQualityPercentage(100);
        }

        /// <summary>
        /// Also called from SetupObjectDetectionUI to re-apply the stored value. Writing the same
        /// value back to the variable there is expected.
        /// </summary>
        private void OnDebugButtonClicked(bool state)
        {
            debugImage.SetActive(state);
			isVisionLibDebugOnVariable.SetValueWithValidation(state);
        }

        /// <summary>
        /// Show or hide AR based on tracking state
        /// </summary>
        /// <param name="state"></param>
        private void OnPlacingAR(bool state)
        {
            ViewerContainer.SetActive(state && isAROpen.Value);
        }

        private bool DoesObjectTrackingExist()
        {
            return FindObjectOfType<ObjectTrackingManager>() != null;
        }

        /// <summary>
        /// A null or empty list switches the mode to None, and any non-empty list switches it to
        /// Object. Either write then drives OnTrackingModeChanged through the connected variable.
        /// </summary>
        private void OnObjectTargetListChanged(List<ObjectTargetItem> itemList)
        {
            if (itemList == null || itemList.Count == 0)
                trackingModeVariable.Value = ObjectTrackingMode.None;
            else
                trackingModeVariable.Value = ObjectTrackingMode.Object;
        }

        /// <summary>
        /// Returns false when the variable reference, its list or the list's contents are missing.
        /// </summary>
        public bool HaveObjectTargets()
        {
            if (objectTargetItemList == null || objectTargetItemList.Value == null || objectTargetItemList.Value.Count == 0)
                return false;

            return objectTargetItemList.Value.Count > 0;
        }
        #endregion

        #region PlacementMessages

        /// <summary>
        /// Messages requested through the scriptable event use the same fade display as the
        /// per-mode hints.
        /// </summary>
        private void OnDisplayPlacementMessage(string message)
        {
            ShowPlacementMessage(message);
        }

        /// <summary>
        /// Shows a message below the AR manager panel
        /// </summary>
        private void ShowPlacementMessageManual()
        {
            ShowPlacementMessage($"Press and move the digital twin around\nthen click Place");
        }

        private void ShowPlacementMessageObjectDetection()
        {
            ShowPlacementMessage($"Match the virtual outline\nto the physical machine.");
        }

        private void ShowImageDetection()
        {
            ShowPlacementMessage($"Image detection is not implemented yet");
        }

        private void ShowNone()
        {
            ShowPlacementMessage($"No tracking mode available");
            ShowPlacementMessage($"Press and move the digital twin around\nthen click Place");
        }

        /// <summary>
        /// Show what to do when in AR, fades after a few seconds
        /// </summary>
        private void ShowPlacementMessage(string message)
        {
            if (!placementMessageText || !placementMessagePanel.transform.TryGetComponent(out CanvasGroup alpha))
                return;
            placementMessagePanel.gameObject.SetActive(true);
            placementMessageText.text = message;
            alpha.DOKill();
            alpha.DOFade(1f, .5f).From(0).OnComplete(() =>
            {
                alpha.DOFade(0f, 2f).From(1).SetDelay(20).OnComplete(() =>
                {

                    placementMessagePanel.gameObject.SetActive(false);
                });
            });
        }
        #endregion
        #region PercentageIndicators

        /// <summary>
        /// Shows or hides quality percentage slider
        /// </summary>
        /// <param name="state"></param>
        private void ToggleQualityPercentageSlider(bool state)
        {
            if (trackingQualityPercentageSlider)
                trackingQualityPercentageSlider.gameObject.SetActive(state);
        }
        /// <summary>
        /// Sets the Tracking Quality percentage in both the slider and numeral format
        /// </summary>
        /// <param name="percentage">0-100</param>
        private void SetQualityPercentage(int percentage)
        {
            if (!trackingQualityPercentageText || !trackingQualityPercentageSlider || !trackingQualitySliderImage)
                return;

            ToggleQualityPercentageSlider(percentage > 0);
            trackingQualityPercentageText.text = $"{percentage:0}%";
            // The slider value is clamped to 0..100, but the text shows the unclamped percentage.
            trackingQualityPercentageSlider.value = Mathf.Clamp(percentage, 0, 100);
            // GetQualityPercentage returns a float, so this is floating-point division that yields
            // 0..1 for Color.Lerp.
            float p = GetQualityPercentage() / 100;
            trackingQualitySliderImage.color = Color.Lerp(trackingQualityBadColor, trackingQualityGoodColor, p);
        }

        /// <summary>
        /// The manager's value is scaled by 100 and clamped, so 0.42 becomes 42. With no active
        /// manager the result is 0.
        /// </summary>
        private float GetQualityPercentage()
        {
            if (ObjectTrackingManager.ActiveObjectTrackingManager)
                return Mathf.Clamp(ObjectTrackingManager.ActiveObjectTrackingManager.GetQualityPercentage() * 100, 0, 100);

            return 0f;
        }

        /// <summary>
        /// Polls quality each frame only while AR is open and placement is running. The isPlacingAr
        /// reference is null-checked before its value is read.
        /// </summary>
        private void Update()
        {
            if (!isAROpen.Value)
                return;

            if (isPlacingAr && isPlacingAr.Value)
            {
                // The cast truncates, so 99.9 becomes 99. The confirm button therefore appears
                // only at a full 100 and only when auto-place is off.
                currentTargetQuality = (int)GetQualityPercentage();
                SetQualityPercentage(currentTargetQuality);
                confirmPlacementButton.gameObject.SetActive(currentTargetQuality >= 100 && !isTargetAutoPlace.Value);
            }
        }
        #endregion
    }
}
