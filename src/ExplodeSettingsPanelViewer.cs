/*
 * Drives a settings panel for an exploded-parts view. Three sliders set a per-axis explode
 * multiplier and a fourth sets the maximum explode depth, and both are published through
 * scriptable variables. The panel opens on the explode-start event. It closes on the close event,
 * on a scene reset, or when the virtual-room or no-device flags change; that last case also zeroes
 * the axis sliders and clears undo history. Visibility is mirrored into isExplodePanelOpen, and
 * outside writes to that flag show or hide the panel. A lock toggle forces all three axis sliders
 * to one shared value.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Math = System.Math;

public class ExplodeSettingsPanelViewer : MonoBehaviour
{
    [Header("Events")]
    [SerializeField] private ScriptableEventListener<List<InteractableObjectHolder>> onExplodePartsStart;
    [SerializeField] private ScriptableEventListener onExplodePartsClose;
    [SerializeField] private ScriptableEventListener onResetScene;
    [SerializeField] private ScriptableEventInvoker onExplodePartsCloseInvoker;
    
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<Vector3> explodeMultiplier;
    [SerializeField] private ScriptableVariable<int> maxExplodeLevel;
    [SerializeField] private ScriptableVariable<bool> isVirtualRoomOpen;
    [SerializeField] private ScriptableVariable<bool> isNoDeviceOpen;
    [SerializeField] private ScriptableVariable<bool> isExplodePanelOpen;

    [SerializeField] private Slider xSlider;
    [SerializeField] private Slider ySlider;
    [SerializeField] private Slider zSlider;
    [SerializeField] private Slider maxLevelSlider;

    [SerializeField] private FrontlineButton closeButton;
    [SerializeField] private FrontlineButton lockButton;

    [SerializeField] private GameObject settingsPanelHolder;
    [SerializeField] private FrontlineText depthText;

    private void Awake()
    {
        InitEvents();
        InitializeSliders();
        InitializePanel();
    }

    private void InitEvents()
    {
        isExplodePanelOpen.OnValueChanged += ToggleVisibility;
        onExplodePartsClose += OnClose;
        onExplodePartsStart += OnExplodeStart;
        // Both handlers ignore the new value, so any change in either direction resets the
        // sliders, hides the panel and clears undo history.
        isVirtualRoomOpen.OnValueChanged += ResetAndClose;
        isNoDeviceOpen.OnValueChanged += ResetAndClose;
        onResetScene += OnClose;
    }

    private void InitializeSliders()
    {
        xSlider.onValueChanged.AddListener(OnSlidersChanged);
        ySlider.onValueChanged.AddListener(OnSlidersChanged);
        zSlider.onValueChanged.AddListener(OnSlidersChanged);
        // Moving the depth slider only updates its label; the depth reaches maxExplodeLevel
        // through OnEndDragEventTrigger or InitSliders.
        maxLevelSlider.onValueChanged.AddListener(UpdateDepthText);
        // Starts at the far end, which OnMaxLevelChanged maps to int.MaxValue and the label shows
        // as ∞.
        maxLevelSlider.value = maxLevelSlider.maxValue;
        // Called directly because a Slider only raises onValueChanged when its value actually
        // changes, so a slider already at its maximum would leave the label unset.
        UpdateDepthText(maxLevelSlider.value);
    }

    private void InitializePanel()
    {
        lockButton.onValueChanged += SetLockState;
        lockButton.isOn = true;
        
        // Closing is broadcast through the close event invoker rather than by calling OnClose
        // directly.
        closeButton.clicked += onExplodePartsCloseInvoker.Invoke;
        settingsPanelHolder.SetActive(false);
    }
    
    private void OnDestroy()
    {
        onExplodePartsClose -= OnClose;
        onExplodePartsStart -= OnExplodeStart;
        onResetScene -= OnClose;
        isVirtualRoomOpen.OnValueChanged -= ResetAndClose;
        isNoDeviceOpen.OnValueChanged -= ResetAndClose;
        isExplodePanelOpen.OnValueChanged -= ToggleVisibility;
    }

    /// <summary>
    /// Only engaging the lock does anything: the three axes snap to their average, e.g. 1, 2 and 3
    /// become 2 on each axis and the multiplier becomes (2, 2, 2). Unlocking leaves the values as
    /// they are.
    /// </summary>
    private void SetLockState(bool state)
    {
        if (state == false)
            return;
        
        var avg = (xSlider.value + ySlider.value + zSlider.value) / 3;
        OnSlidersChanged(avg);
    }

    /// <summary>
    /// Listener for all three axis sliders. While locked, the moved slider's value is copied to the
    /// others without notify so their own listeners don't fire again. The multiplier is then
    /// rebuilt from all three sliders, so unlocked axes keep independent values.
    /// </summary>
    private void OnSlidersChanged(float value)
    {
        if (lockButton.isOn)
        {
            xSlider.SetValueWithoutNotify(value);
            ySlider.SetValueWithoutNotify(value);
            zSlider.SetValueWithoutNotify(value);
        }
        
        explodeMultiplier.Value = new Vector3(xSlider.value, ySlider.value, zSlider.value);
    }

    /// <summary>
    /// The parts list passed by the event isn't used; opening always starts from zeroed axis
    /// sliders.
    /// </summary>
    private void OnExplodeStart(List<InteractableObjectHolder> a)
    {
        ToggleVisibility(true);
        InitSliders();
    }

    private void ResetAndClose(bool state)
    {
        InitSliders();
        OnClose();
        
        UndoRedoManager.TryToClear();
    }
    
    private void OnClose()
    {
        ToggleVisibility(false);
    }

    private void ToggleVisibility(bool isVisible)
    {
        settingsPanelHolder.SetActive(isVisible);
        // SetWithoutNotify keeps this write from invoking ToggleVisibility again through its own
        // subscription to the flag.
        isExplodePanelOpen.SetWithoutNotify(isVisible);
    }

    /// <summary>
    /// Zeroes the axes without notify and publishes the zero multiplier once through
    /// OnSlidersChanged. The depth slider keeps its position, but its level is republished.
    /// </summary>
    private void InitSliders()
    {
        xSlider.SetValueWithoutNotify(0);
        ySlider.SetValueWithoutNotify(0);
        zSlider.SetValueWithoutNotify(0);
        OnSlidersChanged(0);
        OnMaxLevelChanged(maxLevelSlider.value);
    }

    /// <summary>
    /// Public hook that commits the depth slider's current value to maxExplodeLevel, since the
    /// slider's own change listener only updates the label.
    /// </summary>
    public void OnEndDragEventTrigger()
    {
        OnMaxLevelChanged(maxLevelSlider.value);
    }
    
    /// <summary>
    /// A level within Mathf.Epsilon of the slider maximum means unlimited. With a maximum of 5,
    /// level 5 gives int.MaxValue and level 3 gives 3; other fractional values are truncated by the
    /// int cast.
    /// </summary>
    private void OnMaxLevelChanged(float level)
    {
        var isMaxValue = Math.Abs(level - maxLevelSlider.maxValue) < Mathf.Epsilon;
        maxExplodeLevel.Value = isMaxValue ? int.MaxValue : (int)level;
    }

    private void UpdateDepthText(float level)
    {
        // Same maximum test as OnMaxLevelChanged, so the label shows ∞ exactly when the published
        // level is int.MaxValue.
        var isMaxValue = Math.Abs(level - maxLevelSlider.maxValue) < Mathf.Epsilon;
        depthText.text = isMaxValue == false ? level.ToString() : "∞"; 
    }
}
