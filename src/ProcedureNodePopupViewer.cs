/*
 * Popup variant of the node viewer. It draws the node held in activeProcedureNodePopup, and its
 * visibility follows isProcedureNodePopupOpen. The confirm button raises confirmActivePopupEvent
 * and is labelled with the node's confirmation text, cut to 50 characters, or "OK". Clicking the
 * dark background closes the popup unless the node requires confirmation. Closing the procedure
 * clears the popup flag.
 */
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.Tools;
using UnityEngine;

public class ProcedureNodePopupViewer : BaseProcedureNodeViewer
{
    [Header("Popup UI")] 
    [SerializeField] private GameObject contentHolder;
    [SerializeField] private FrontlineButton confirmButton;
    [SerializeField] private FrontlineButton darkBackground;
    
    [Header("Popup Scriptable Variables")]
    [SerializeField] private ScriptableVariable<Node> activeProcedureNodePopup;
    [SerializeField] private ScriptableVariable<bool> isProcedureNodePopupOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    
    [Header("Popup Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker confirmActivePopupEvent;
    
    protected override void InitEvents()
    {
        base.InitEvents();
        isProcedureNodePopupOpen.Connect(this, SetPopupVisibility);
        isProcedureOpen.Connect(this, OnProcedureOpenChanged);
    }

    private void OnProcedureOpenChanged(bool state)
    {
        if (!state) isProcedureNodePopupOpen.Value = false;
    }

    protected override void InitButtons()
    {
        base.InitButtons();
        confirmButton.clicked += OnConfirmButtonOnClicked;
    }
    
    private void OnConfirmButtonOnClicked()
    {
        confirmActivePopupEvent.Invoke();
    }
    
    protected override void DrawHeader(string header)
    {
        //skip
    }

    protected override void DrawNode(Node data)
    {
        if (data == null) return;
        base.DrawNode(data);
        DrawConfirmationText(data);
        // The media button is always hidden in the popup.
        mediaButton.gameObject.SetActive(false);
        // Clearing first keeps handlers from earlier nodes from piling up, and leaves a
        // confirmation-required node with no close handler.
        darkBackground.ResetEvents();
        SetBorderColor(data);
        if (!data.RequireConformation)
        {
            darkBackground.clicked += () => { isProcedureNodePopupOpen.Value = false; };
        }
        SetMobileView();
    }
    
    private void SetBorderColor(Node data)
    {
        // The panel colour is deferred through Functions.instance rather than set at once; the
        // delay is set by In(2f).Frames().
        Functions.instance.In(2f).Frames().Call(() => SetPanelColor(data));
    }

    private void DrawConfirmationText(Node data)
    {
        var output = data.ConfirmationText;
        // For example, 60 characters keep the first 50, and an empty text labels the button "OK".
        if (output.Length > 50) output = output.Substring(0, 50);
        confirmButton.textRef.text = output.Length > 0 ? output : "OK";
    }

    protected override ScriptableVariable<Node> GetNodeVariable()
    {
        return activeProcedureNodePopup;
    }

    private void SetPopupVisibility(bool isOpen)
    {
        var canvasGroup = contentHolder.AddOrGetComponent<CanvasGroup>();
        // Stopping running tweens means a reopen always restarts the fade and scale from zero.
        canvasGroup.DOKill();
        if (isOpen)
        {
            canvasGroup.alpha = 0;
            canvasGroup.transform.localScale = Vector3.zero;
            canvasGroup.DOFade(1, 0.5f);
            canvasGroup.transform.DOScale(1, 0.5f).From(0).SetEase(Ease.OutBack);
        }

        // Closing hides at once, with no fade out.
        contentHolder.SetActive(isOpen);
        darkBackground.gameObject.SetActive(isOpen);
    }

    private void SetMobileView()
    {
        Functions.SetMobileFullscreen(contentHolder.GetRectTransform());
    }
}
