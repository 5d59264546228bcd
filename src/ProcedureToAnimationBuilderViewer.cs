/*
 * Shows desktop-only buttons for opening the animation builder on the active procedure step. Both
 * buttons start hidden, and on other platforms Awake stops right there, so they stay hidden and
 * have no click handlers. On desktop, each change of active node shows Edit when the node has
 * animations and Add when it has none. Both buttons are shown only to users who may edit the
 * procedure and are viewing unpublished data, and their clicks raise the matching events.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine;

public class ProcedureToAnimationBuilderViewer : MonoBehaviour {
    #region UI Elements

    [Header("UI Elements")]
    [SerializeField] private FrontlineButton editAnimationButton;
    [SerializeField] private FrontlineButton addAnimationButton;

    #endregion

    #region Variables
    
    [Header("Variables")]
    [SerializeField] private ScriptableVariable<bool> viewUnpublishedData;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
    
    #endregion
    
    #region Events Invokers

    [Header("Events Invokers")]
    [SerializeField] private ScriptableEventInvoker editProcedureAnimationEvent;
    [SerializeField] private ScriptableEventInvoker addProcedureAnimationEvent;

    #endregion
    
    #region Services

    [Header("Services")] 
    [SerializeField] private AnimationBuilderProcedureService animationBuilderProcedureService;

    #endregion
    
    private void Awake() {
        ResetButtonsVisibility();
        
        if (!ApplicationConfig.IsDesktop()) return;
        
        InitEvents();
        InitButtons();
    }
    
    private void ResetButtonsVisibility() {
        editAnimationButton.gameObject.SetActive(false);
        addAnimationButton.gameObject.SetActive(false);
    }
    
    private void InitEvents() {
        activeProcedureNode.Connect(this, OnActiveNodeChanged);
        isProcedureOpen.Connect(this, OnProcedureOpenChanged);
    }
    
    /// <summary>
    /// Closing a procedure hides both buttons; opening one changes nothing until the next change of
    /// active node sets their visibility.
    /// </summary>
    private void OnProcedureOpenChanged(bool state) {
        if (!state) ResetButtonsVisibility();
    }

    private void OnActiveNodeChanged(Node node) {
        SetEditAnimationButtonVisibility();
        SetAddAnimationButtonVisibility();
        SetEditAnimationButtonInteractable();
    }
    
    private void InitButtons() {
        // Invoke is bound as a method group, so each click simply raises the event.
        editAnimationButton.clicked += editProcedureAnimationEvent.Invoke;
        addAnimationButton.clicked += addProcedureAnimationEvent.Invoke;
    }
    
    private void SetEditAnimationButtonVisibility() {
        editAnimationButton.gameObject.SetActive(CanOpenAnimationBuilder() && CurrentNodeHaveAnimations());
    }
    
    private void SetAddAnimationButtonVisibility() {
        addAnimationButton.gameObject.SetActive(CanOpenAnimationBuilder() && !CurrentNodeHaveAnimations());
    }
    
    private bool CurrentNodeHaveAnimations() {
        return animationBuilderProcedureService.NodeHaveAnimations();
    }
    
    /// <summary>
    /// Both conditions must hold, so an editor who is not viewing unpublished data sees neither
    /// button.
    /// </summary>
    private bool CanOpenAnimationBuilder() {
        return PermissionsManager.CanEditProcedure() && viewUnpublishedData.Value;
    }
    
    /// <summary>
    /// Edit is clickable only when the node has a custom animation and no SDK animation; a node
    /// with both leaves Edit disabled.
    /// </summary>
    private void SetEditAnimationButtonInteractable() {
        editAnimationButton.interactable = !animationBuilderProcedureService.NodeHaveSDKAnimation() && animationBuilderProcedureService.NodeHaveCustomAnimation();
    }
}
