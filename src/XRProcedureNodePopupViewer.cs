/*
 * Shows a procedure node as an animated popup and lets the user confirm it. The popup's visibility
 * follows isProcedureNodePopupOpen, fading and scaling in or out over half a second. Closing the
 * procedure hides the popup and clears the active popup node. Drawing a node sets the header, a
 * deferred panel colour and the confirm button label; confirming sets the open flag to false and
 * raises confirmActivePopupEvent.
 */
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;

/// <summary>
///     Extended base node viewer.
///     Implements popup node querying, animation, and warning severity level color setter.
/// </summary>
/// <seealso cref="BaseProcedureNodeViewer"/>
public sealed class XRProcedureNodePopupViewer : BaseProcedureNodeViewer
{
    [Header("Popup UI")]
    [SerializeField] private GameObject             contentHolder;
    [SerializeField] private FrontlineImage         popupBackground;
    [SerializeField] private FrontlineButton        confirmButton;
    
    [Header("Popup Scriptable Variables")]
    [SerializeField] private ScriptableVariable<Node>    activeProcedureNodePopup;
    [SerializeField] private ScriptableVariable<bool>    isProcedureNodePopupOpen;
    [SerializeField] private ScriptableVariable<bool>    isProcedureOpen;
    
    [Header("Popup Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker    confirmActivePopupEvent;
    
    protected override void InitEvents()
    {
        base.InitEvents();
        isProcedureNodePopupOpen.Connect(this, SetPopupVisibility);
        isProcedureOpen.Connect(this, TurnOffPopupVisibility);
        // Applies the current flag once so the popup starts in the matching state instead of
        // waiting for the next change.
        SetPopupVisibility(isProcedureNodePopupOpen.Value);
    }
    

    private void TurnOffPopupVisibility(bool procedureOpen)
    {
        // Only a closing procedure matters; opening one leaves the popup as it is.
        if (procedureOpen) return;
        SetPopupVisibility(false);
        activeProcedureNodePopup.Value = null;
    }


    protected override void InitButtons()
    {
        base.InitButtons();
        confirmButton.clicked += OnConfirmButtonOnClicked;
    }

    private void OnConfirmButtonOnClicked()
    {
        // Clears the open flag, which the connection made in InitEvents routes to
        // SetPopupVisibility, and then raises the confirm event.
        isProcedureNodePopupOpen.Value = false;
        confirmActivePopupEvent.Invoke();
    }

    protected override void DrawHeader(string header)
    {
        headerText.SetText(header);
    }

    protected override void DrawNode(Node data)
    {
        if (data is null) return;
        base.DrawNode(data);
        
        // A node without a step header is titled "Warning".
        var popupHeader = string.IsNullOrEmpty(data.StepHeader) ? "Warning" : data.StepHeader;
        DrawHeader(popupHeader);
        SetBorderColor(data);
        DrawConfirmationText(data);
    }

    private void SetBorderColor(Node data)
    {
        // SetPanelColor is scheduled through the In(2f).Frames() chain rather than called directly
        // while drawing.
        this.In(2f).Frames().Call(() =>
        {
            SetPanelColor(data);
        });
    }

    private void DrawConfirmationText(Node data)
    {// Cap confirmation text length at 50 characters but preserve default value
        var confirmationText = data.ConfirmationText ?? string.Empty;
        if (confirmationText.Length > 50)
            confirmationText = confirmationText.Substring(0, 50);
        
        // Example: a null text becomes empty and the label reads "OK", while a 60-character text
        // keeps its first 50 characters.
        confirmButton.textRef.text = confirmationText.Length > 0 ? confirmationText : "OK";   
    }

    protected override ScriptableVariable<Node> GetNodeVariable()
    {
        return activeProcedureNodePopup;
    }


    /// <summary>
    /// Open animation tween for content holder.
    /// </summary>
    /// <param name="isOpen"></param>
    private void SetPopupVisibility(bool isOpen)
    {
        var cg = contentHolder.AddOrGetComponent<CanvasGroup>();

        // Opening resets alpha and scale to zero and kills running tweens, so a close animation
        // still in progress cannot deactivate the holder afterwards.
        if (isOpen)
        {
            contentHolder.SetActive(true);
            cg.alpha = 0;
            cg.transform.localScale = Vector3.zero;
        
            cg.DOKill();
            cg.DOFade(1f, 0.5f);
            cg.transform.DOKill();
            cg.transform.DOScale(1, 0.5f).From(0).SetEase(Ease.OutBack);  
        }
        else
        {
            cg.DOFade(0f, 0.5f);
            // The holder is deactivated only when the scale-down completes, so the content stays
            // visible during the 0.5 second fade.
            cg.transform.DOScale(0, 0.5f).SetEase(Ease.InBack).From(1).OnComplete(() => { contentHolder.SetActive(false); }); 
        }
    }
}
