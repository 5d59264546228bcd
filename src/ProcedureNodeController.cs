/*
 * Adds handlers to the next-node and previous-node request listeners in Awake and removes the same
 * handlers in OnDestroy. The subscriptions therefore last as long as the component does.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;

public class ProcedureNodeController : MonoBehaviour {
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventListener requestNextProcedureNode;
    [SerializeField] private ScriptableEventListener requestPreviousProcedureNode;

    private void Awake() {
        InitEvents();
    }

    private void InitEvents() {
        requestNextProcedureNode += OnRequestNextProcedureNode;
        requestPreviousProcedureNode += OnRequestPreviousProcedureNode;
    }

    /// <summary>
    /// Removes exactly the delegates added in InitEvents, so the listener assets no longer call
    /// into this component once it is destroyed.
    /// </summary>
    private void OnDestroy() {
        requestNextProcedureNode -= OnRequestNextProcedureNode;
        requestPreviousProcedureNode -= OnRequestPreviousProcedureNode;
    }

    private void OnRequestNextProcedureNode() {
    }

    private void OnRequestPreviousProcedureNode() {
    }
}
