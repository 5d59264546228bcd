/*
 * Drives the procedure navigation buttons. Whenever the active node changes, Draw shows the repeat
 * button only inside the digital twin and the previous button only when the history holds more
 * than one entry. It also labels the next button "Next Step" or "End" from the node's connection
 * count. Clicks only raise the request events; moving between nodes happens in their listeners.
 * The whole bar hides while the procedure summary is visible.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELVEVIK.RuntimeManagment;

public class XRProcedureNavigationViewer : MonoBehaviour {
    [Header("UI Elements")]
    [SerializeField] private FrontlineButton previousButton;
    [SerializeField] private FrontlineButton nextButton;
    [SerializeField] private FrontlineButton repeatButton;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
    [SerializeField] private ScriptableVariable<Stack<NodeHistoryData>> activeProcedureHistory;
    [SerializeField] private ScriptableVariable<Node> activeProcedureNextNode;
    [SerializeField] private ScriptableVariable<bool> isProcedureSummaryVisible;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker requestNextProcedureNodeEvent;
    [SerializeField] private ScriptableEventInvoker requestPreviousProcedureNodeEvent;
    [SerializeField] private ScriptableEventInvoker repeatStepEvent;

    private void Awake() {
        InitButtons();
        InitEvents();
    }

    private void InitEvents() {
        // Subscribed with += rather than Connect, so it must be removed by hand in OnDestroy.
        activeProcedureNode.OnValueChanged += Draw;
        isProcedureSummaryVisible.Connect(this, OnSummaryVisibilityChanged);
    }

    private void OnSummaryVisibilityChanged(bool obj) {
        // Hides the navigation bar while the summary is visible and shows it otherwise.
        gameObject.SetActive(!isProcedureSummaryVisible.Value);
    }

    private void OnDestroy() {
        activeProcedureNode.OnValueChanged -= Draw;
    }

    private void InitButtons() {
        nextButton.clicked += OnNextButtonClicked;
        previousButton.clicked += OnPreviousButtonClicked;
        repeatButton.clicked += OnRepeatButtonClicked;
    }

    private void Draw(Node data) {
        if(data == null) {
            return;
        }

        repeatButton.gameObject.SetActive(isDigitalTwinOpen.Value);
        // With one history entry the button is hidden; with two or more it is shown.
        previousButton.gameObject.SetActive(activeProcedureHistory.Value.Count > 1);

        SetNextEndNodeButton(data);
    }

    private void SetNextEndNodeButton(Node data) {
        if(data == null) {
            return;
        }

        // A null ConnectionsData gives a null count, which fails the pattern, so a node without
        // connections gets "End" with a check mark; one or more connections give "Next Step".
        nextButton.textRef.text = data.ConnectionsData?.Count is > 0 ? "Next Step" : "End";
        nextButton.iconRef.Icon = data.ConnectionsData?.Count is > 0 ? AppIcons.Type.NextStep : AppIcons.Type.CheckMark;
        var nodeState = DetermineNodeState();
        switch(nodeState) {
            case NodeState.EndNode:
                break;
            case NodeState.NotActiveOrNotAllowed:
                break;
            case NodeState.MultipleConnections:
                break;
            case NodeState.HasNextNode:
                break;
            case NodeState.Default:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void OnNextButtonClicked() {
        requestNextProcedureNodeEvent.Invoke();
    }

    private void OnPreviousButtonClicked() {
        requestPreviousProcedureNodeEvent.Invoke();
    }

    private void OnRepeatButtonClicked() {
        repeatStepEvent.Invoke();
    }

    /// <summary>
    /// Checks in this order: next node marked as end, skip feature turned off, more than one
    /// connection, exactly one, and finally Default for zero or null connections.
    /// </summary>
    private NodeState DetermineNodeState() {
        var nextNode = activeProcedureNextNode.Value;
        if(nextNode is { isEndNode: true }) {
            return NodeState.EndNode;
        }

        // With ALLOW_NEXT_SKIP off, the result is NotActiveOrNotAllowed whatever the connection
        // count.
        if(!ProcedureModsManager.ActiveMod.Features.ALLOW_NEXT_SKIP) {
            return NodeState.NotActiveOrNotAllowed;
        }

        // A null connection list compares false here and in the next check, so it reaches Default.
        if(activeProcedureNode.Value.ConnectionsData?.Count > 1) {
            return NodeState.MultipleConnections;
        }

        if(activeProcedureNode.Value.ConnectionsData?.Count is > 0) {
            return NodeState.HasNextNode;
        }

        return NodeState.Default;
    }
}
