/*
 * Shows an AR action menu next to whichever UI element is passed through openArPanelEvent. The
 * three menu entries are built once in Awake, but their labels, visibility and callbacks are
 * lambdas that read the shared boolean variables each time they are called, so the one array keeps
 * matching the current AR, placement and model-hiding state. The subscription added in Awake is
 * removed in OnDestroy.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.RuntimeManagment.VR;
using UnityEngine;

/// <summary>
/// Controls and opens the action buttons panel for when is already in AR.
/// </summary>
public class ArPanelController : MonoBehaviour {
    #region Variables

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventListener<RectTransform> openArPanelEvent;
    [SerializeField] private ScriptableEventInvoker stopAllNodeActivitiesEvent;
    
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isHidingMesh;
    [SerializeField] private ScriptableVariable<bool> isPlacingAr;
    [SerializeField] private ScriptableVariable<bool> isArOpen;
    
    private ContextMenuItemData[] contextMenuItems;

    private void InitContextMenuItems() {
        // Each callback flips the current value: the AR entry writes isArOpen directly, while the
        // model and placement entries pass the negated flag to the XR manager. The model entry is
        // hidden during placement, and both it and the placement entry are hidden while AR is
        // closed.
        contextMenuItems = new[] {
            new ContextMenuItemData() {
                Text = () => isArOpen.Value ? "Close AR" : "Open AR",
                Icon = AppIcons.Type.VisibleOff,
                Callback = () => isArOpen.Value = !isArOpen.Value
            },
            new ContextMenuItemData() {
                Text = () => isHidingMesh.Value ? "Show Model" : "Hide Model",
                Icon = AppIcons.Type.Hide,
                Callback = () => ToggleMixedRealityState(!isHidingMesh.Value),
                IsVisible = () => isArOpen.Value && !isPlacingAr.Value
            },
            new ContextMenuItemData() {
                Text = () => isPlacingAr.Value ? "Cancel placement" : "Place AR",
                Icon = AppIcons.Type.Ar_stage_place,
                Callback = () => OnPlaceArToggle(!isPlacingAr.Value),
                IsVisible = () => isArOpen.Value
            }
        };
    }

    #endregion

    private void Awake() {
        InitContextMenuItems();
        openArPanelEvent += OpenArPanel;
    }
    
    private void OnDestroy() {
        openArPanelEvent -= OpenArPanel;
    }
    
    private void OpenArPanel(RectTransform clickedUiElement) {
        SELVEVIK.ContextMenu.FrontlineContextMenuManager.OpenContextMenu(null, false, clickedUiElement, false, contextMenuItems);
    }

    private void OnPlaceArToggle(bool state) {
        // Node activities are stopped before placement changes in either direction, as
        // ProcedurePlayerViewer also does before it opens AR.
        stopAllNodeActivitiesEvent.Invoke();
        RuntimeXrManager.Instance.SetARPlacment(state);
    }

    private void ToggleMixedRealityState(bool state) {
        RuntimeXrManager.Instance.SetMixedRealityState(state);
    }
}
