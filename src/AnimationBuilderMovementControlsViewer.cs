/*
 * Holds the data and event types for the move/rotate/pivot/hide toolbar, plus its view. Draw
 * writes presenter state onto the toggles. Tool and pivot changes leave through the events object,
 * which GetEvents creates and wires on its first call. The hide-part toggle instead binds to a
 * scriptable variable and raises a scriptable event. Update turns hotkeys into tool selections by
 * setting the toggles' isOn.
 */
using System;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK_Battlehub.RTCommon;
using UnityEngine;
using UnityEngine.UI;

public class AnimationBuilderMovementControlsData
{
    public RuntimeTool CurrentTool;
    public RuntimePivotMode CurrentPivotMode;
    public bool IsEditingPivot;
    /// <summary>
    /// Defaults to visible; a presenter must clear it to hide the pivot toggle, its info button and
    /// the options button.
    /// </summary>
    public bool IsPivotModeToggleVisible = true;
}

public class AnimationBuilderMovementControlsEvents
{
    public Action<RuntimeTool> OnToolChanged;
    public Action<RuntimePivotMode> OnPivotModeChanged;
    public Action OpenOptionsContextMenu;
    public Action<bool> OnPivotEditingStateChanged;
    public Action<bool> OnHiderPartChanged;
}

public class AnimationBuilderMovementControlsViewer : MonoBehaviour
{
    [SerializeField] private FrontlineButton moveToggle;
    [SerializeField] private FrontlineButton rotateToggle;
    [SerializeField] private FrontlineButton hidePartToggle;
    [SerializeField] private FrontlineButton pivotModeToggle;
    [SerializeField] private FrontlineButton pivotModeToggleInfoButton;
    [SerializeField] private FrontlineButton optionsButton;
    
    [SerializeField] private ScriptableVariable<bool> currentPartIsHidden;
    [SerializeField] private ScriptableEventInvoker<bool> partIsHiddenChangedEvent;
    private AnimationBuilderMovementControlsEvents events;

    /// <summary>
    /// Resyncs the toggle on enable because the variable may have changed while this component was
    /// unsubscribed.
    /// </summary>
    private void OnEnable()
    {
        currentPartIsHidden.OnValueChanged += OnCurretPartIsHiddenChanged;
        hidePartToggle.SetIsOnWithoutNotify(currentPartIsHidden.Value);
    }

    /// <summary>
    /// Resyncs the hide toggle before unsubscribing; it is resynced again on enable, since changes
    /// made while disabled would otherwise be missed.
    /// </summary>
    private void OnDisable()
    {
        hidePartToggle.SetIsOnWithoutNotify(currentPartIsHidden.Value);
        currentPartIsHidden.OnValueChanged -= OnCurretPartIsHiddenChanged;
    }
    
    private void OnCurretPartIsHiddenChanged(bool val)
    {
        hidePartToggle.SetIsOnWithoutNotify(val);
    }
    
    public void Draw(AnimationBuilderMovementControlsData data)
    {
        // The tool toggles are set without notify, so redrawing does not send OnToolChanged back
        // to the presenter.
        moveToggle.SetIsOnWithoutNotify(data.CurrentTool == RuntimeTool.Move);
        rotateToggle.SetIsOnWithoutNotify(data.CurrentTool == RuntimeTool.Rotate);
        
        // Unlike the tool toggles, this uses isOn rather than SetIsOnWithoutNotify, and only when
        // the state differs. An unchanged pivot mode therefore leaves the toggle untouched.
        if (pivotModeToggle.isOn != (data.CurrentPivotMode == RuntimePivotMode.Object))
        {
            pivotModeToggle.isOn = data.CurrentPivotMode == RuntimePivotMode.Object;
        }
        
        pivotModeToggle.gameObject.SetActive(data.IsPivotModeToggleVisible);
        // The hide toggle is removed while the pivot is being edited.
        hidePartToggle.gameObject.SetActive(!data.IsEditingPivot);
        optionsButton.gameObject.SetActive(data.IsPivotModeToggleVisible);
        pivotModeToggleInfoButton.gameObject.SetActive(data.IsPivotModeToggleVisible);
    }

    private void Update()
    {
        // Rotate is checked first and returns, so if both hotkeys are active in one frame, rotate
        // wins.
        if (HotkeyManager.IsKey(HotKey.RotateTool))
        {
            rotateToggle.isOn = true;
            return;
        }

        if (HotkeyManager.IsKey(HotKey.MoveTool))
        {
            moveToggle.isOn = true;
        }
    }
    
    public AnimationBuilderMovementControlsEvents GetEvents()
    {
        // Lazy creation runs InitEvents once, so handlers are never attached twice. Until
        // GetEvents is called, toggle changes are not reported through events.
        if (events == null)
        {
            events = new AnimationBuilderMovementControlsEvents();
            InitEvents();
        }

        return events;
    }

    protected void InitEvents()
    {
        moveToggle.onValueChanged += OnMoveButtonClicked;
        rotateToggle.onValueChanged += OnRotationButtonClicked;
        optionsButton.clicked += () => events.OpenOptionsContextMenu?.Invoke();
        // Hiding goes to the scriptable event, not to the events object; the variable then feeds
        // back through OnCurretPartIsHiddenChanged.
        hidePartToggle.onValueChanged += (val) => { partIsHiddenChangedEvent.Invoke(val); };

        moveToggle.SetTooltipOnAndOff("Hotkey: " + HotkeyManager.GetHotKeyName(HotKey.MoveTool), delay:0.2f, direction:ToolTipData.Direction.Bottom);
        rotateToggle.SetTooltipOnAndOff("Hotkey: " + HotkeyManager.GetHotKeyName(HotKey.RotateTool), delay: 0.2f, direction: ToolTipData.Direction.Bottom);
        hidePartToggle.SetTooltipOnAndOff("Hide/show part in this waypoint", delay: 0.2f, direction: ToolTipData.Direction.Bottom);
        
        pivotModeToggle.onValueChanged += val =>
        {
            // On maps to Object pivot and off to Center, matching the test Draw uses to set the
            // toggle.
            events.OnPivotModeChanged?.Invoke(val ? RuntimePivotMode.Object : RuntimePivotMode.Center);
        };
    }

    private void OnMoveButtonClicked(bool val)
    {
        // Only a toggle turning on reports a tool, so a toggle being switched off never raises
        // OnToolChanged.
        if (val == false)
            return;

        events.OnToolChanged?.Invoke(RuntimeTool.Move);
    }

    private void OnRotationButtonClicked(bool val)
    {
        if (val == false)
            return;

        events.OnToolChanged?.Invoke(RuntimeTool.Rotate);
    }
}
