/*
 * Shows the procedure media panel only when the current step has media files. Changes to the
 * active node or the popup node recompute the panel-open flag, and a change of that flag toggles
 * the content holder. The close button and the settings panel also write the same flag.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.Serialization;

public class XRProcedureMediaPanelViewer : MonoBehaviour {
    [Header("UI Elements")]
    [SerializeField] private GameObject contentHolder;
    [SerializeField] private FrontlineButton closeButton;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isProcedureMediaPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isSettingsPanelOpenVariable;
    [SerializeField] private ScriptableVariable<Node> activeProcedurePopupNode;
    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;

    private void Awake() {
        InitButtons();
        InitEvents();
        CheckIfHadMedia();
    }

    /// <summary>
    /// The unused node parameter lets this method be connected directly to the node variables'
    /// change callbacks.
    /// </summary>
    private void CheckIfHadMedia(Node _ = null) {
        isProcedureMediaPanelOpen.Value = DoesCurrentNodeHaveMedia();
    }

    private bool DoesCurrentNodeHaveMedia() {
        var node = activeProcedureNode.Value;
        // The active node is checked first. Only when it is null or has no media refs does the
        // popup node decide, so an active node with media wins even while a popup is open.
        if(node == null || node.NodeMediaFilesRefs == null || node.NodeMediaFilesRefs.Count == 0) {
            node = activeProcedurePopupNode.Value;
            if(node == null || node.NodeMediaFilesRefs == null) {
                return false;
            }

            return node.NodeMediaFilesRefs.Count > 0;
        }

        return true;
    }

    private void InitButtons() {
        closeButton.clicked += () => isProcedureMediaPanelOpen.Value = false;
    }

    private void InitEvents() {
        isProcedureMediaPanelOpen.Connect(this, SetMediaPanelVisibility);
        isSettingsPanelOpenVariable.Connect(this, OnSettingsPanelOpenChanged);
        activeProcedurePopupNode.Connect(this, CheckIfHadMedia);
        activeProcedureNode.Connect(this, CheckIfHadMedia);
    }

    private void OnSettingsPanelOpenChanged(bool state) {
        // Closing settings reopens the panel only when the node has media.
        isProcedureMediaPanelOpen.Value = !state && DoesCurrentNodeHaveMedia();
    }

    private void SetMediaPanelVisibility(bool state) {
        contentHolder.SetActive(state);
    }
}
