/*
 * Builds one button or toggle per connection of the active procedure node, and each one sends that
 * connection's target node id through nextProcedureNodeSelectedEvent. The ClickToSelect setting
 * picks the mode. A click sends the id at once; a toggle sends it when switched on, inside a
 * ToggleGroup that cannot be switched off. Options are destroyed and rebuilt on every node change,
 * on procedure close and on any change in summary visibility. Panel visibility combines
 * procedure-open, popup state and option count, and screen orientation decides whether the whole
 * object is active.
 */
using System;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ProcedureNodeOptionsViewer : MonoBehaviour
{
    [Header("Options UI")] [SerializeField]
    private GameObject contentHolder;

    [SerializeField] private Transform optionsParent;
    [SerializeField] private FrontlineButton optionPrefab;
    /// <summary>
    /// Combined with orientation in OnVerticalView: when true the viewer is active only outside
    /// portrait, and when false only in portrait.
    /// </summary>
    public bool areOptionsVertical = false;

    [Header("UI Elements")] [SerializeField]
    private ScriptableVariable<Node> activeProcedureNode;

    [SerializeField] private ScriptableVariable<ProcedureSettingsData> activeProcedureSettings;
    [SerializeField] private ScriptableVariable<bool> isProcedureNodePopupOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureSummaryVisible;

    [Header("Scriptable Events")] [SerializeField]
    private ScriptableEventInvoker<string> nextProcedureNodeSelectedEvent;

    [SerializeField] private ScriptableEventListener closeProcedureEvent;
    private List<FrontlineButton> options = new List<FrontlineButton>();
    private ToggleGroup toggleGroup;
    
    /// <summary>
    /// Starts at creation time, so no toast is shown during the first 10 seconds.
    /// </summary>
    private DateTime lastToastTime = DateTime.Now;

    private void Awake()
    {
        InitEvents();
        // With switch-off disabled, once a toggle is on, one toggle in the group stays on.
        toggleGroup = optionsParent.gameObject.GetOrAddComponent<ToggleGroup>();
        if (toggleGroup)
            toggleGroup.allowSwitchOff = false;
        TogglePanelVisibility(false);
    }

    private void InitEvents()
    {
        activeProcedureNode.Connect(this, DrawOptions);
        closeProcedureEvent.Connect(this, ClearOptions);
        isProcedureNodePopupOpen.Connect(this, OnPopupStateChanged);
        isProcedureOpen.Connect(this, OnProcedureOpenChanged);
        SingletonMonoBehavior<ScreenSizeManager>.Instance.onOrientationChanged += OnVerticalView;
        isProcedureSummaryVisible.Connect(this, ResetAndClosePanel);
    }

    private void OnVerticalView()
    {
        var isPortrait = SingletonMonoBehavior<ScreenSizeManager>.Instance.IsPortrait();
        // Acts as an exclusive-or. For example, areOptionsVertical true in portrait gives false,
        // and the whole object is deactivated.
        var shouldEnable = (areOptionsVertical && !isPortrait) || (!areOptionsVertical && isPortrait);
        gameObject.SetActive(shouldEnable);
    }

    private void OnDestroy()
    {
        ClearOptions();
        SingletonMonoBehavior<ScreenSizeManager>.Instance.onOrientationChanged -= OnVerticalView;
    }

    private void ClearOptions()
    {
        // Detaching each option from the group and clearing its events keeps stale handlers from
        // firing before the destroy takes effect.
        foreach (var option in options)
        {
            option.group = null;
            option.ResetEvents();
        }

        options.Clear();

        // Destroys every child of optionsParent, not only those held in the options list.
        foreach (Transform option in optionsParent) Destroy(option.gameObject);
    }

    /// <summary>
    /// An End node shows the panel with even one option, while any other node needs at least two.
    /// </summary>
    private int MinimumOptionsToShow =>
        activeProcedureNode.Value.NodeType == (int)Node.Type.End ? 0 : 1;

    private void OnPopupStateChanged(bool isPopupOpen)
    {
        // For example, a non-End node with one option gives 1 > 1, which is false, so the panel
        // stays hidden.
        TogglePanelVisibility(isProcedureOpen.Value && !isPopupOpen && options.Count > MinimumOptionsToShow);
    }

    private void OnProcedureOpenChanged(bool isOpen)
    {
        if (!isOpen) TogglePanelVisibility(false);
    }

    private void DrawOptions(Node data)
    {
        if (data == null) return;

        ClearOptions();
        var connectionOptions = data.ConnectionsData.Count;

        // InitOption indexes options[i] by connection index, which holds only because ClearOptions
        // emptied the list first.
        for (var i = 0; i < connectionOptions; i++) InstantiateOption(data, i);

        TogglePanelVisibility(connectionOptions > MinimumOptionsToShow && !isProcedureNodePopupOpen.Value);
    }

    private void ResetAndClosePanel(bool a)
    {
        ClearOptions();
        ClosePanel();
    }

    private void ClosePanel()
    {
        TogglePanelVisibility(false);
    }

    private void TogglePanelVisibility(bool open)
    {
        contentHolder.SetActive(open);
        // Every visibility change also reapplies the orientation check.
        OnVerticalView();
    }

    private void InstantiateOption(Node data, int i)
    {
        var newOption = Instantiate(optionPrefab, optionsParent);
        options.Add(newOption);
        if (!activeProcedureSettings.Value.ClickToSelect)
        {
            newOption.group = toggleGroup;
            newOption.SetToggle();
        } else newOption.SetButton();

        InitOption(data, i);
    }

    private void InitOption(Node data, int i)
    {
        options[i].gameObject.SetActive(true);
        options[i].textRef.text = data.ConnectionsData[i].ConnectionName;
        options[i].ResetEvents();

        InitOptionEvents(data, i);

        if (options[i].isToggle)
        {
            // Set without notify, so marking the default option does not send a selection event.
            options[i].SetIsOnWithoutNotify(data.ConnectionsData[i].IsDefault);
            options[i].onStyle.BackgroundColor = ColorPalette.Type.Transparent;
        }

        // The end-node flag belongs to the node, so every option gets the checkmark and tooltip
        // together.
        options[i].iconRef.Icon = data.isEndNode ? AppIcons.Type.CheckMark : AppIcons.Type.None;

        options[i].ApplyStyle();
        options[i].SetTooltipOnAndOff(data.isEndNode ? "This leads to the end of the procedure" : "");
    }

    private void AnimateOptionPopping(int i)
    {
        options[i].transform.localScale = Vector3.zero;
        // Scales each option from zero over 0.2s, staggered 0.1s per index. For example, i = 2
        // starts after 0.2s.
        options[i].transform.DOScale(Vector3.one, 0.2f).From(0).SetDelay(i * 0.1f).SetEase(Ease.OutQuad);
    }

    private void InitOptionEvents(Node data, int i)
    {
        // i is a parameter of this call, so each handler stays bound to its own connection.
        if (activeProcedureSettings.Value.ClickToSelect)
            options[i].clicked += RequestNextNodeActivation(data.ConnectionsData[i].ConnectedTo);
        else
            options[i].onValueChanged += val =>
            {
                SetNextNodeId(data.ConnectionsData[i].ConnectedTo, val);
                // Reapplies the value without notify and restyles so the visual state matches.
                options[i].SetIsOnWithoutNotify(val);
                options[i].ApplyStyle();

                if ((DateTime.Now - lastToastTime).TotalSeconds >= 10) // Show toast at most once every 10 seconds
                {
                    ToastManager.ShowInstantly("Option selected, press next to continue", 2.0f);
                    lastToastTime = DateTime.Now;
                }
            };
    }

    private Action RequestNextNodeActivation(string nextNodeId)
    {
        // The target id is captured when the option is built.
        return () => { nextProcedureNodeSelectedEvent.Invoke(nextNodeId); };
    }

    private void SetNextNodeId(string nextNodeId, bool isOn)
    {
        // Switching a toggle off sends nothing.
        if (isOn) nextProcedureNodeSelectedEvent.Invoke(nextNodeId);
    }
}
