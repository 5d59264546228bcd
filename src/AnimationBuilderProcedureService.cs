/*
 * Keeps a procedure's custom animation data in step with the server while the animation builder
 * edits it, and rebuilds the procedure view when the builder is left. ConnectAnimationToProcedure
 * stores the interaction data on the active digital twin. It then fetches the unpublished
 * procedure and updates the active node's custom interactions. When that update yields a list, the
 * list is sent to the server and the procedure is fetched again. The result is written into the
 * shared scriptable variables before the stored completion callback runs. ResetUpdatedProcedure
 * snapshots history, node, procedure and nested stack, raises a restart, and replays the snapshot
 * once the restart-finished event fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BestHTTP;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.NetworkManager;
using SELVEVIK.Procedure;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using Debug = UnityEngine.Debug;

[CreateAssetMenu(menuName = "Scriptable Services/Procedure To Animation Service")]
public class AnimationBuilderProcedureService : ScriptableObject
{
    [Header("Variables")]
    [SerializeField] private ScriptableVariable<List<InteractiveIOUI>> activeSceneInteractiveIouis;
    [SerializeField] private ScriptableVariable<Dictionary<string, Procedure>> activeProjectItems;
    [SerializeField] private ScriptableVariable<Stack<NodeHistoryData>> activeProcedureHistory;
    [SerializeField] private ScriptableVariable<bool> isEditingProcedureAnimation;
    [SerializeField] private ScriptableVariable<bool> isCreatingNewAnimation;
    [SerializeField] private ScriptableVariable<Procedure> activeDigitalTwin;
    [SerializeField] private ScriptableVariable<Procedure> activeProcedure;
    [SerializeField] private ScriptableVariable<Workspace> activeWorkspace;
    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
    [SerializeField] private ScriptableVariable<Stack<NestedProcedureData>> nestedProcedureStack;
    
    [Header("Events listeners")]
    [SerializeField] private ScriptableEventListener restartProcedureFinishedEvent;
    
    [Header("Events Invokers")]
    [SerializeField] private ScriptableEventInvoker<RestoreProcedureData> restoreProcedureEvent;
    [SerializeField] private ScriptableEventInvoker openAnimationBuilderEvent;
    [SerializeField] private ScriptableEventInvoker restartProcedureEvent;

    /// <summary>
    /// Completion callback for the pending update. It is held in a single field, so a second
    /// ConnectAnimationToProcedure call replaces the first one's callback. Only UpdateRuntimeData
    /// clears it.
    /// </summary>
    private Action updateDoneCallback;
    private Action animationSavedCallback;

    /// <summary>
    /// Set to true by AnimationBuilderToProcedureController when the user picks Save in its return
    /// prompt.
    /// </summary>
    public bool SavedByPrompt { get; set; }

    public void ConnectAnimationToProcedure(CustomInteractionData data, Action onUpdatingDone)
    {
        // Outside animation editing there is nothing to sync, so the caller is released at once
        // and no request is made.
        if (!isEditingProcedureAnimation.Value)
        {
            onUpdatingDone?.Invoke();
            return;
        }

        updateDoneCallback = onUpdatingDone;

        var procedure = activeDigitalTwin.Value;

        // The dictionary is created on first use. Data for an InteractiveStepID that is already
        // present replaces the earlier entry.
        procedure.customInteractionsData ??= new Dictionary<string, CustomInteractionData>();
        activeDigitalTwin.Value.customInteractionsData[data.InteractiveStepID] = data;
        GetProcedureAndUpdateAnimation(data.InteractiveStepID);
    }

    private void GetProcedureAndUpdateAnimation(string animationId)
    {
        // Works on a freshly fetched unpublished copy and locates the node in it by the active
        // node's identifier.
        NetworkManager.GetUnpublishedProcedureById(activeProcedure.Value.ProcedureIdentifier)
            .Then(procedure => UpdateNodeCustomAnimations(animationId, activeProcedureNode.Value.Identifier, procedure))
            .Fail(res => ShowError("Failed to get Procedure", res));
    }

    private void UpdateNodeCustomAnimations(string animationId, string nodeId, Procedure procedure)
    {
        procedure.GetNodeById(nodeId).Do(node =>
        {
            // With a list, the interactions are sent to the server. Without one, the fetched
            // procedure is applied locally with the current active node and no update request is
            // made.
            node.UpdateCustomInteractionData(animationId).Match(
                data => SendInteractionToServer(procedure.ProcedureIdentifier, node, activeWorkspace.Value, data),
                () => UpdateRuntimeData(procedure, activeProcedureNode.Value));
        });
    }

    private void SendInteractionToServer(string procedureId, Node node, Workspace workspace, List<InteractionItem> data) =>
        NetworkManager.UpdateNodeInteractions(procedureId, node, workspace, data)
            .Then(_ => FetchUpdatedProcedure(node.Identifier))
            .Fail(err => ShowError("Failed to update Node interactions", err));

    /// <summary>
    /// The procedure is fetched again after the update so that runtime state matches what the
    /// server now holds.
    /// </summary>
    private void FetchUpdatedProcedure(string nodeId)
    {
        NetworkManager.GetUnpublishedProcedureById(activeProcedure.Value.ProcedureIdentifier)
            .Then(p => p.GetNodeById(nodeId).Do(n => UpdateRuntimeData(p, n)))
            .Fail(res => ShowError("Failed to get Procedure", res));
    }

    private void UpdateRuntimeData(Procedure procedure, Node node)
    {
        // The setters that skip notification keep listeners quiet until activeProjectItems.Notify
        // fires once, after every value is consistent.
        activeProjectItems.Value[procedure.ProcedureIdentifier] = procedure;
        activeProcedure.SetWithoutNotify(procedure);
        activeProcedureNode.SetWithoutNotify(node);
        activeProcedureNode.Value.ProcessNodeData();
        
        // History entries keep their own procedure reference. Entries with the same identifier are
        // repointed to the new object, so going back shows the updated animations.
        foreach (var historyData in activeProcedureHistory.Value.Where(historyData => 
                     historyData.procedure.ProcedureIdentifier == procedure.ProcedureIdentifier))
        {
            historyData.procedure = procedure;
        }
        
        activeProjectItems.Notify();

        updateDoneCallback?.Invoke();
        updateDoneCallback = null;
    }

    /// <summary>
    /// The response is cast to HTTPResponse for its status code. The callback is still invoked, so
    /// the caller is not left waiting after a failure.
    /// </summary>
    private void ShowError(string message, object res)
    {
        Debug.LogWarning(string.Format("{0}; error code: {1}", message, ((HTTPResponse)res).StatusCode), this);
        updateDoneCallback?.Invoke();
    }

    public bool NodeHaveCustomAnimation()
    {
        // True only for a non-null, non-empty list.
        List<CustomInteractionData> interactionData = activeProcedureNode.Value.GetCustomInteractionsData();
        return interactionData != null && interactionData.Count > 0;
    }
    
    public bool NodeHaveSDKAnimation() => activeProcedureNode.Value.NodeHaveSDKAnimation();

    public bool NodeHaveAnimations() => NodeHaveCustomAnimation() || NodeHaveSDKAnimation();


    /// <summary>
    /// ConnectAnimationToProcedure acts only while isEditingProcedureAnimation is true.
    /// </summary>
    public void ToggleAnimationBuilderVariables(bool state)
    {
        CustomInteractionEditor.IsAnimationBuilderRunning = state;
        ApplicationConfig.interactionEditMode = state;
        isEditingProcedureAnimation.Value = state;
    }

    public void ResetInteractionEditData()
    {
        ApplicationConfig.interactionEditData = null;
    }

    public void ResetUpdatedProcedure()
    {
        // Copies are taken before the restart is raised, so the restart cannot alter the data
        // replayed afterwards.
        Stack<NodeHistoryData> nodeHistory = new Stack<NodeHistoryData>(activeProcedureHistory.Value);
        Node node = activeProcedureNode.Value;
        Procedure procedure = activeProcedure.Value;

        Stack<NestedProcedureData> originalStack = new Stack<NestedProcedureData>(nestedProcedureStack.Value);

        // The handler subscribes before the restart is invoked, so a finished event raised
        // synchronously is still caught. The handler removes itself, so it runs once.
        restartProcedureFinishedEvent += RestartOriginalProedure;
        restartProcedureEvent.Invoke();


        void RestartOriginalProedure()
        {
            // Once the restore completes, OnRestoreDone reopens the animation builder.
            var restoreData = new RestoreProcedureData
            {
                HistoryData = nodeHistory,
                LastNode = node,
                LastProcedure = procedure,
                NestedProcedureStack = originalStack,
                OnRestoreDone = openAnimationBuilderEvent.Invoke
            };

            restoreProcedureEvent.Invoke(restoreData);
            restartProcedureFinishedEvent -= RestartOriginalProedure;
        }
    }
}
